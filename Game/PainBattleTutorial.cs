/*
 * Drives the battle tutorial as a linear state machine. Update advances the state by one each time
 * its condition holds, alternating explanation steps that wait for the tips window to be clicked
 * with training steps that run on a 15-second real-time timer. ShowTutorialWindow locks player
 * input, pauses the scene and clears the click flag, and OnTipsWindowClick undoes this once the
 * window has been up for 0.8 seconds. The owning scene must set parentScene, battleUI, player,
 * playerController, enemy and enemyController before Update runs, and it reads tutorialFinished to
 * learn that the last window was closed.
 */
using UnityEngine;

public class PainBattleTutorial : MonoBehaviour {

	/// <summary>
	/// Minimum seconds a tips window stays up before a click can close it, measured from
	/// stateChangeTime.
	/// </summary>
	private const float WINDOW_WAIT = 0.8f;
	/// <summary>
	/// Length in seconds of each timed training step.
	/// </summary>
	private const float TRAINING_WAIT = 15f;

	//てゅとりあるの状態
	enum TutorialState {
		BEGIN,				//最初
		MOVE_EXPLAIN,		//移動説明
		MOVE_TRAINING,		//移動訓練
		ATTACK_EXPLAIN,		//攻撃説明
		ATTACK_TRAINING,	//攻撃訓練
		SKILL_EXPLAIN,		//スキル説明
		SKILL_TRAINING,		//スキル訓練
		JUSTEVADE_EXPLAIN,	//ジャストイベント説明
		JUSTEVADE_TRAINING,	//ジャストイベント訓練
		SUPERSKILL_EXPLAIN,	//超スキル説明
		SUPERSKILL_TRAINING,//超スキル訓練
		BATTLE_EXPLAIN,		//バトル説明
		BATTLE_TRAINING,	//バトル戦闘
		BATTLE_END,			//終了
		BATTLE_END_WINDOW_CLOSE,	//説明窓を閉じた
		END,				//完了
	}
	private TutorialState 	state;		//状態
	/// <summary>
	/// Real-time stamp of the last state change, used by both the training timers and the click
	/// delay.
	/// </summary>
	private float			stateChangeTime = 0;//状態が変わった時間
	private bool			tipsWindowClicked = false;

	/// <summary>
	/// Enemy agent settings applied only during just-evade training and reverted afterwards; Start
	/// fills them in.
	/// </summary>
	private AgentParameterData	tutorialEnemyAgentParameter;

	static readonly Vector3 TUTORIAL_ARROW_POSITION_ATTACK = new Vector3(-234.0f, 292.0f, -50);
	static readonly Vector3 TUTORIAL_ARROW_POSITION_SUPERSKILL = new Vector3(0.0f, 320.0f, -50);

	bool _tutorialFinished = false;
	public bool tutorialFinished {
		get {
			return _tutorialFinished;
		}
	}

	//メンバ変数.
	BattleScene _parentScene = null;
	public BattleScene parentScene {
		set {
			_parentScene = value;
		}
	}

	UIBattle _battleUI = null;
	public UIBattle battleUI {
		get {
			return _battleUI;
		}
		set {
			_battleUI = value;
		}
	}

	BattleCharacterCore _player = null;
	public BattleCharacterCore player {
		get {
			return _player;
		}
		set {
			_player = value;
		}
	}

	BattleCharacterControllerPlayer _playerController = null;
	public BattleCharacterControllerPlayer playerController {
		get {
			return _playerController;
		}
		set {
			_playerController = value;
		}
	}

	BattleCharacterCore _enemy = null;
	public BattleCharacterCore enemy {
		get {
			return _enemy;
		}
		set {
			_enemy = value;
		}
	}

	BattleCharacterControllerComputer _enemyController = null;
	public BattleCharacterControllerComputer enemyController {
		get {
			return _enemyController;
		}
		set {
			_enemyController = value;
		}
	}

	void Start () {
		tutorialEnemyAgentParameter = new AgentParameterData ();
		tutorialEnemyAgentParameter.attackInterval = 50;
		tutorialEnemyAgentParameter.attackRate = 100;
		tutorialEnemyAgentParameter.precisionAttackRate = 0;
	}

	// Update is called once per frame
	void Update () {
		switch (state) {
		case TutorialState.BEGIN:
			// Waits for the battle to reach RUN, then sets the immortal flag on both fighters
			// before the training steps begin.
			if (_parentScene.GetBattleMode () == BattleScene.BATTLE_MODE.RUN) {
				string header = null;
				ShowTutorialWindow (PainSys.GetText ("Tutorial", 340310, out header), header);
				player.immortal = true;
				enemy.immortal = true;

				// realtimeSinceStartup keeps running when Time.timeScale changes, so the timers
				// and the click delay are measured in wall-clock time.
				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.MOVE_EXPLAIN:
			if (tipsWindowClicked) {
				_battleUI.timerEnable = true;
				_battleUI.SetTutorialTips (PainSys.GetText ("Tutorial", 340380));

				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.MOVE_TRAINING:
			//timer.
			_battleUI.SetTimer (TRAINING_WAIT - (Time.realtimeSinceStartup - stateChangeTime));

			if (Time.realtimeSinceStartup - stateChangeTime > TRAINING_WAIT) {
				string header = null;
				ShowTutorialWindow (PainSys.GetText ("Tutorial", 340320, out header), header);

				//Timer off.
				_battleUI.timerEnable = false;
				_battleUI.HideTutorialTips ();

				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.ATTACK_EXPLAIN:
			if (tipsWindowClicked) {
				_battleUI.timerEnable = true;
				_battleUI.SetTutorialTips (PainSys.GetText ("Tutorial", 340390));

				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.ATTACK_TRAINING:
			//timer.
			_battleUI.SetTimer (TRAINING_WAIT - (Time.realtimeSinceStartup - stateChangeTime));

			if (Time.realtimeSinceStartup - stateChangeTime > TRAINING_WAIT) {
				string header = null;
				ShowTutorialWindow (PainSys.GetText ("Tutorial", 340330, out header), header);

				//Timer off.
				_battleUI.timerEnable = false;
				_battleUI.HideTutorialTips ();

				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.SKILL_EXPLAIN:
			if (tipsWindowClicked) {
				_battleUI.timerEnable = true;
				_battleUI.SetTutorialTips (PainSys.GetText ("Tutorial", 340400));
				_battleUI.SetTutorialArrow (TUTORIAL_ARROW_POSITION_ATTACK);

				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.SKILL_TRAINING:
			//timer.
			_battleUI.SetTimer (TRAINING_WAIT - (Time.realtimeSinceStartup - stateChangeTime));

			if (Time.realtimeSinceStartup - stateChangeTime > TRAINING_WAIT) {
				string[] headerArray = null;
				string[] textureArray = null;
				// This step's window has two pages, whose headers and textures are fetched
				// together by their ids.
				PainSys.GetText (out headerArray, out textureArray, "Tutorial", new int[] { 340340 , 340341});

				ShowTutorialWindow (headerArray, textureArray);

				//Timer off.
				_battleUI.timerEnable = false;
				_battleUI.HideTutorialTips ();
				_battleUI.HideTutorialArrow ();

				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.JUSTEVADE_EXPLAIN:
			if (tipsWindowClicked) {
				_battleUI.timerEnable = true;
				_battleUI.SetTutorialTips (PainSys.GetText ("Tutorial", 340410));

				// The enemy gets the tutorial attack agent and may fire only during this training.
				// JUSTEVADE_TRAINING makes it hold fire again and reverts both the agent and its
				// parameters when it ends.
				enemyController.ChangeAttackAgent ("AttackAgentTutorial");
				enemyController.ChangeAgentParameter (tutorialEnemyAgentParameter);
				enemyController.holdFire = false;

				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.JUSTEVADE_TRAINING:
			//timer.
			_battleUI.SetTimer (TRAINING_WAIT - (Time.realtimeSinceStartup - stateChangeTime));

			if (Time.realtimeSinceStartup - stateChangeTime > TRAINING_WAIT) {
				string header = null;
				ShowTutorialWindow (PainSys.GetText ("Tutorial", 340350, out header), header);

				//Timer off.
				_battleUI.timerEnable = false;
				_battleUI.HideTutorialTips ();

				enemyController.holdFire = true;
				enemyController.RevertAttackAgent ();
				enemyController.RevertAgentParameter ();

				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.SUPERSKILL_EXPLAIN:
			if (tipsWindowClicked) {
				_battleUI.timerEnable = true;
				_battleUI.SetTutorialTips (PainSys.GetText ("Tutorial", 340420));
				_battleUI.SetTutorialArrow (TUTORIAL_ARROW_POSITION_SUPERSKILL);

				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.SUPERSKILL_TRAINING:
			//timer.
			_battleUI.SetTimer (TRAINING_WAIT - (Time.realtimeSinceStartup - stateChangeTime));
			//ゲージを増やすヾ(｡｡｡)ﾉ
			player.currentEnergy += (50.0f / Time.deltaTime);

			if (Time.realtimeSinceStartup - stateChangeTime > TRAINING_WAIT) {
				string header = null;
				ShowTutorialWindow (PainSys.GetText ("Tutorial", 340360, out header), header);

				//Timer off.
				_battleUI.timerEnable = false;
				_battleUI.HideTutorialTips ();
				_battleUI.HideTutorialArrow ();

				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.BATTLE_EXPLAIN:
			if (tipsWindowClicked) {

				//無敵接触False.
				enemy.immortal = false;

				//チュートリアルバトルをする.
				enemyController.freeze = false;
				_battleUI.SetTutorialTips (PainSys.GetText ("Tutorial", 340430));

				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.BATTLE_TRAINING:
			// Moves on once the enemy's life reaches 0 or below.
			if (enemy.currentLife <= 0) {
				_battleUI.HideTutorialTips ();

				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.BATTLE_END:
			//タッチしたら終わりの画面が出ているので～
			if (_parentScene.GetBattleMode () == BattleScene.BATTLE_MODE.RESULT_WAIT) {
				string[] headerArray = null;
				string[] textureArray = null;
				PainSys.GetText (out headerArray, out textureArray, "Tutorial", new int[] { 340370 , 340371});
				ShowTutorialWindow (headerArray, textureArray);

				stateChangeTime = Time.realtimeSinceStartup;
				state += 1;
			}
			break;
		case TutorialState.BATTLE_END_WINDOW_CLOSE:
			if (tipsWindowClicked) {
				stateChangeTime = Time.realtimeSinceStartup;

				// Set only after the closing window is clicked; END then does nothing.
				_tutorialFinished = true;
				state += 1;
			}
			break;
		case TutorialState.END:
			break;
		}		
	}

	//窓を表示する.
	private void ShowTutorialWindow(string message, string iTexture = null){
		string[] buffMessage = new string[]{ message };
		string[] buffTexture = new string[]{ iTexture };
		ShowTutorialWindow (buffMessage, buffTexture);
	}

	/// <summary>
	/// Every window goes through here, so the input lock, pause and cleared click flag are always
	/// applied together. The next explanation step waits for tipsWindowClicked to become true.
	/// </summary>
	private void ShowTutorialWindow(string[] messages, string[] iTextures = null){
		_playerController.IsInputLock = true;	//キャラを動けなくしとくー

		//説明窓が閉じられた.
		tipsWindowClicked = false;

		_parentScene.CreateTutorialWindow (messages, iTextures);
		_parentScene.TogglePause (true);
	}

	//説明窓をタッチしたときに呼ばれる
	public bool OnTipsWindowClick(){
		//説明窓を出してWAITたったらタッチ終了できます。
		if (Time.realtimeSinceStartup - stateChangeTime > WINDOW_WAIT) {
			tipsWindowClicked = true;
			_parentScene.TogglePause (false);
			_playerController.IsInputLock = false;
		}
		return tipsWindowClicked;
	}
}
