// The program's start: the host's part (the Unity player's), and no more. It builds the first
// scene, Install, as the scene would, tells the engine stand-in which system class each scene's
// prefab carries at its root, runs the frame loop, loads a level when the game asks, and
// delivers the player's input read from standard input (an object is a name or a /path, spaces allowed):
//   <object> <message>   sends the message a button there would send (UIButtonMessage's functionName)
//   click <object>       a touch on the object: OnClick, as NGUI's camera sends it
//   type <object> = <text>  text typed into the object's UIInput, then the keyboard's Done
//   slide <object> = <value>  the object's UISlider dragged to the value (0 to 1)
//   touch <x> <y>        a tap on the screen at the point (pixels from the bottom left), where no button is
//   flick <x1> <y1> <x2> <y2>  a finger put down at the first point, slid to the second and lifted
//   look <object>        logs the text of each label shown under the object (what the player reads); on an
//                        object with no label (a mark), whether it is shown and the sprite it draws; and each
//                        gauge (a sprite shown part filled) with how full it is
//   wait <seconds>       lets frames pass
//   gui                  logs the texts the last frame's OnGUI drew (a debug build's overlay)
//   quit
// The game's fixed hosts are reached through the HTTP proxy setting (HTTP_PROXY), by default the
// game server stand-in on 127.0.0.1:8091.
// Usage: dotnet run --project Start < Start/runs/new-user/taps.txt
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public static class GameStart
{
	/// <summary>Scene name (PainSys.SCENE_* and the names ChangeScene is called with) to the system at its prefab's root.</summary>
	public static readonly Dictionary<string, Type> SceneSystems = new Dictionary<string, Type>
	{
		{ PainSys.SCENE_ADV, typeof(ADV) },
		{ PainSys.SCENE_AUTOMATON, typeof(PainMainAutomaton) },
		{ PainSys.SCENE_BATTLE_MAIN, typeof(BattleScene) },
		{ PainSys.SCENE_FRIEND, typeof(PainFriend) },
		{ PainSys.SCENE_FRIEND_LIST, typeof(PainFormationAndFriendSelect) },
		{ PainSys.SCENE_OPPONENTSELECT, typeof(PainFormationAndOpponentSelect) },
		{ PainSys.SCENE_GACHA, typeof(PainMainGacha) },
		{ PainSys.SCENE_INPUT_NAME, typeof(PainInputName) },
		{ PainSys.SCENE_ITEM_LIST, typeof(PainItemList) },
		{ PainSys.SCENE_PRESENTBOX, typeof(PainPresentbox) },
		{ PainSys.SCENE_MYPAGE, typeof(PainMypage) },
		{ PainSys.SCENE_SHOP, typeof(PainShop) },
		{ PainSys.SCENE_STAGE_SELECT, typeof(PainMainStageSelect) },
		{ PainSys.SCENE_EVENT, typeof(PainMainEvent) },
		{ PainSys.SCENE_EVENT_RANKING, typeof(PainMainEvent) },
		{ PainSys.SCENE_CURRICULUM, typeof(PainMainCurriculum) },
		{ "History", typeof(PainMainHistory) },
		{ "PictureBook", typeof(PainMainPictureBook) },
	};

	/// <summary>Registers the scene table and opens the first scene.</summary>
	public static void Boot()
	{
		foreach (KeyValuePair<string, Type> scene in SceneSystems)
		{
			Resources.prefabRoots[scene.Key] = scene.Value;
		}
		// The project's layer collision matrix: a side's attacks (LayerDefine's projectile layers) meet the other side's characters only.
		for (int layer = 0; layer < 32; layer++)
		{
			Physics.IgnoreLayerCollision(LayerDefine.INDEX_PLAYER_PROJECTILE, layer, layer != LayerDefine.INDEX_ENEMY);
			Physics.IgnoreLayerCollision(LayerDefine.INDEX_ENEMY_PROJECTILE, layer, layer != LayerDefine.INDEX_PLAYER);
		}
		LoadLevel(PainSys.SCENE_TOP);
	}

	/// <summary>Opens a level as the player would: Install is the only scene written; a level added (a battle's map) is its blank root.</summary>
	static void LoadLevel(string name, bool additive = false)
	{
		EngineHost.LoadLevel(name, additive);
		if (additive)
		{
			new GameObject(name);
			return;
		}
		if (name != PainSys.SCENE_INSTALL)
		{
			Debug.LogWarning("GameStart: no scene named " + name);
			return;
		}
		// Install: a root holding CoreSystem, with the children PainMainInstall (its UI under
		// "UI Root (2D)", whose cameras the code looks up) and painCamera. Built inactive so that every Awake sees it whole.
		GameObject root = new GameObject("Install");
		root.SetActive(false);
		root.AddComponent<CoreSystem>();
		// The scene's device services: the purchase restore and push registration, with NoticeManager
		// beside it (the device's push service answering it).
		Child(root, "AndroidPurchaseInitialize").AddComponent<AndroidPurchaseInitialize>();
		GameObject notice = Child(root, "NoticeManager");
		notice.AddComponent<NoticeManager>();
		notice.AddComponent<PushService>();
		// A debug build's overlay.
		if (Debug.isDebugBuild) Child(root, "DebugDisp").AddComponent<painDebugDisp>();
		GameObject install = Child(root, "PainMainInstall");
		GameObject ui = Child(install, "UI Root (2D)");
		Child(Child(ui, "UICamera"), "Anchor");
		Child(ui, "TopCamera");
		Child(root, "painCamera").AddComponent<Camera>();
		install.AddComponent<PainMainInstall>();
		root.SetActive(true);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>Runs one frame (of the given length, else of the real time passed), then a level the game asked for.</summary>
	public static void Frame(float deltaTime = 0f)
	{
		if (deltaTime > 0f) EngineHost.Frame(deltaTime); else EngineHost.Frame();
		string level = EngineHost.pendingLevel;
		if (level != null)
		{
			LoadLevel(level, EngineHost.pendingAdditive);
		}
	}

	/// <summary>Delivers a tap: the message that a button on the named object (a name or a /path) would send.</summary>
	public static bool Tap(string objectName, string message)
	{
		GameObject target = Named(objectName);
		if (target == null) return false;
		Debug.Log("GameStart: tap " + objectName + " " + message);
		target.SendMessage(message, target, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>A touch on the named object's collider: NGUI's camera sends it OnClick.</summary>
	public static bool Click(string objectName)
	{
		GameObject target = Named(objectName);
		if (target == null) return false;
		UIButton[] button = target.GetComponentsInChildren<UIButton>(true);
		Debug.Log("GameStart: click " + objectName + (button.Length > 0 && !button[0].isEnabled ? " (the button is off)" : ""));
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>Text typed on the device's keyboard into the named UIInput, then its Done key (which submits).</summary>
	public static bool TypeText(string objectName, string text)
	{
		GameObject target = Named(objectName);
		if (target == null) return false;
		Debug.Log("GameStart: type " + objectName + " = " + text);
		target.SendMessage("OnInput", text + "\n", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>The named object's UISlider dragged to a value: its thumb moves and it reports the change.</summary>
	public static bool Slide(string objectName, float value)
	{
		GameObject target = Named(objectName);
		if (target == null) return false;
		Debug.Log("GameStart: slide " + objectName + " = " + value);
		target.GetComponent<UISlider>().sliderValue = value;
		return true;
	}

	/// <summary>A finger on the screen: down at the first point, slid through the others, lifted, a frame (1/60 s) at each.</summary>
	public static void Touch(params float[] points)
	{
		Debug.Log("GameStart: " + (points.Length > 2 ? "flick " : "touch ") + string.Join(" ", points));
		Input.Press(new Vector3(points[0], points[1], 0f));
		for (int i = 0; i < points.Length; i += 2)
		{
			Input.mousePosition = new Vector3(points[i], points[i + 1], 0f);
			Frame(1f / 60f);
		}
		Input.Release();
		Frame(1f / 60f);
	}

	/// <summary>What the player reads on the named object: the text of each label shown under it, logged; on an object
	/// with no label (a mark), whether it is shown and the sprite it draws; and how full each part filled gauge is.</summary>
	public static bool Look(string objectName)
	{
		GameObject target = GameObject.Find(objectName);
		if (target == null)
		{
			// a hidden object under a shown one: the player sees nothing there
			int slash = objectName.LastIndexOf('/');
			GameObject parent = slash > 0 ? GameObject.Find(objectName.Substring(0, slash)) : null;
			if (parent == null || parent.transform.Find(objectName.Substring(slash + 1)) == null) return Named(objectName) != null;
			Debug.Log("GameStart: look " + objectName.Substring(slash + 1) + ": not shown");
			return true;
		}
		UILabel[] labels = target.GetComponentsInChildren<UILabel>();
		UISprite[] sprites = target.GetComponentsInChildren<UISprite>();
		foreach (UILabel label in labels)
			Debug.Log("GameStart: look " + label.name + ": " + label.text);
		if (labels.Length == 0)
		{
			UISprite sprite = Array.Find(sprites, s => s.gameObject == target);
			Debug.Log("GameStart: look " + target.name + ": shown" + (sprite != null && !string.IsNullOrEmpty(sprite.spriteName) ? ", sprite " + sprite.spriteName : ""));
		}
		foreach (UISprite gauge in sprites)
			if (gauge.fillAmount < 1f) Debug.Log("GameStart: look " + gauge.name + ": filled " + gauge.fillAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
		return true;
	}

	static GameObject Named(string objectName)
	{
		GameObject target = GameObject.Find(objectName);
		if (target == null) Debug.LogWarning("GameStart: no object " + objectName);
		return target;
	}

	/// <summary>One line of the player's input (see the top of this file).</summary>
	public static void Line(string line)
	{
		line = line.Trim();
		int space = line.IndexOf(' '), last = line.LastIndexOf(' ');
		string first = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		// "<object> = <value>" of the type and slide lines
		int eq = rest.IndexOf(" =");
		string target = eq < 0 ? rest : rest.Substring(0, eq), value = eq < 0 ? null : rest.Substring(eq + 2).Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		if (line == "gui") Debug.Log("GameStart: gui drew\n" + string.Join("\n", GUI.drawn));
		else if (first == "wait") Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
		else if (first == "click") { Click(rest); Wait(0.1f); }
		else if (first == "slide" && value != null) { Slide(target, float.Parse(value, System.Globalization.CultureInfo.InvariantCulture)); Wait(0.1f); }
		else if (first == "look") Look(rest);
		else if (first == "touch" || first == "flick") { Touch(Array.ConvertAll(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries), p => float.Parse(p, System.Globalization.CultureInfo.InvariantCulture))); Wait(0.1f); }
		else if (first == "type" && value != null) { TypeText(target, value); Wait(0.1f); }
		else if (last > 0) { Tap(line.Substring(0, last), line.Substring(last + 1)); Wait(0.1f); }
		else Debug.LogWarning("GameStart: expected '<object> <message>', 'click <object>', 'type <object> = <text>', 'look <object>' or 'wait <seconds>': " + line);
	}

	static void Wait(float seconds)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (DateTime.UtcNow < end && !EngineHost.quitRequested)
		{
			Frame();
			Thread.Sleep(1000 / 60);
		}
	}

	static void Main()
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("HTTP_PROXY")))
		{
			Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:8091");
		}
		Boot();
		Wait(1f);
		string line;
		while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Line(line);
		}
	}
}
