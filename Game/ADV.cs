/*
 * Runs a scripted visual-novel scene. Start takes the script file, player name and return scene
 * from a persistent "Singleton" object, or uses built-in debug values when that object is absent,
 * and yieldStart then loads the text and calls parseScript. parseScript walks m_Script through the
 * shared cursor m_StringReaded: getNextLine reads one line, lineReplace substitutes the name,
 * lines starting with "#" go to scene objects by name through SendMessage, and plain lines are
 * gathered into a text block and the backlog. A call stops at a "///" line or after "#wait", and
 * the next call, for example from SkipUpdate, resumes on the line after it. The static mode flags
 * and the three checkbox handlers keep auto, skip and backlog mode from staying on together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ADV : PainSys
{
	private const int LINES = 3;
	private const int COLUMNS = 12;
	private const string AUDIO_SOURCE_MUSIC = "UI Root (2D)";
	private const string AUDIO_SOURCE_SE = "ADV";

	public GameObject	m_BackLogObject;
	public GameObject	m_BackLogTexture;
	public GameObject	m_NameLabelObject;
	public GameObject	m_LogButtonObject;
	public GameObject	m_AutoButtonObject;
	public GameObject	m_SkipButtonObject;
	public UILabel		m_BackLogLabel;
	public GraphicLayer[] m_GraphicLayerArray;

	/// <summary>
	/// Static, so these flags outlive a scene load; Start clears all three each time the scene
	/// begins.
	/// </summary>
	public static bool	m_IsSkipMode;
	public static bool	m_IsAutoMode = false;
	public static bool	m_IsBackLogMode;

	private string		m_Script;
	/// <summary>
	/// Character index into m_Script, advanced by both getNextLine and parseScript and never reset
	/// between parseScript calls, which is how each call continues where the previous one stopped.
	/// </summary>
	private int			m_StringReaded;
	private string		m_Name;
	private string      m_ReturnScene;
	private NovelMode	m_NovelMode;

	private UILabel		m_NameLabel;
	private UICheckbox	m_LogButton;
	private UICheckbox	m_AutoButton;
	private UICheckbox	m_SkipButton;

	/// <summary>
	/// Holds every shown text line, "[name]" speaker entries and page separators in script order;
	/// OnBackLogActivate displays only the newest 50.
	/// </summary>
	private List<string> m_BackLog = new List<string>();

	/// <summary>
	/// This registration runs in Awake so that FadeInOut.Start can already fetch this object
	/// through CommonSys.GetSystem.
	/// </summary>
	public override void Awake()
	{
		CreateFade();
		CommonSys.SetSystem( this );
		SetActiveMenu( false, true );

		// Each button object is optional; a missing one leaves its component field null, and the
		// handlers check these fields before unchecking other buttons.
		if( m_NameLabelObject != null ){
			m_NameLabel = m_NameLabelObject.GetComponent<UILabel>();
		}
		if( m_LogButtonObject != null ){
			m_LogButton = m_LogButtonObject.GetComponent<UICheckbox>();
		}
		if( m_AutoButtonObject != null ){
			m_AutoButton = m_AutoButtonObject.GetComponent<UICheckbox>();
		}
		if( m_SkipButtonObject != null ){
			m_SkipButton = m_SkipButtonObject.GetComponent<UICheckbox>();
		}
	}

	private void Start()
	{
		BeforeStart();

		string filename;
		GameObject singleton = GameObject.Find( "Singleton" );
		if( singleton == null ){

			//Debug
			filename = "ADV/script_ADV_0_1";
			m_Name = "Nanashi";
			m_ReturnScene = "ScriptSelector";

		}else{

			//ScriptSelector等から起動された時
			ADVModeSingleton adv_singleton = singleton.GetComponent( "ADVModeSingleton" ) as ADVModeSingleton;
			filename = adv_singleton.Filename;
			m_Name = adv_singleton.Playername;
			m_ReturnScene = adv_singleton.ReturnScene;
			// Runs before any parsing because lineReplace pastes m_Name into script lines, where a
			// name equal to "///" or starting with "#" could be read as a page break or a command.
			checkWrongName();
			GameObject.Find( "Image Button_skip" ).SetActive( adv_singleton.IsSkipEnable );

		}

		if( m_BackLogObject != null ){
			m_BackLogObject.SetActive( false );
		}

		m_IsAutoMode = false;
		m_IsSkipMode = false;
		m_IsBackLogMode = false;

		//Resourcesフォルダには置かない。各テーブルからロード必要。
		StartCoroutine( yieldStart( filename ) );
	}

	private IEnumerator yieldStart( string aFilename )
	{
		// Waits for the loader coroutine to finish, then reads the loaded asset back through
		// CommonResources.GetObject.
		yield return StartCoroutine( CommonResources.yieldLoad( this, aFilename, typeof( TextAsset ) ) );
		TextAsset txt = CommonResources.GetObject() as TextAsset;
		m_Script = txt.text;

		// Fills in the first page while the screen is still faded; the yield of one frame lets
		// that text be applied before the fade is lifted.
		parseScript();

		yield return 0;

		SetFadeOff();

		StartCoroutine( AfterStart() );
	}

	/// <summary>
	/// Copies characters one by one; a "%" opens a token and the next "%" closes it, and only the
	/// token "name" is recognised, so "Hi %name%!" with m_Name "Nanashi" becomes "Hi Nanashi!".
	/// </summary>
	private string lineReplace( string line )
	{
		string resultLine = string.Empty;
		string token = string.Empty;
		bool replace = false;

		for( int i = 0; i < line.Length; i++ ){
			string currentCharacter = line.Substring( i, 1 );

			if( replace ){
				if( currentCharacter.Equals( "%" ) ){
					switch( token ){
						case "name":
							resultLine += m_Name;
							replace = false;
							break;
					}
				}else{
					token += currentCharacter;
				}
			}else{

				if( currentCharacter.Equals( "%" ) ){
					replace = true;
					token = string.Empty;
				}else{
					resultLine += currentCharacter;
				}
			}
		}

		return resultLine;
	}

	enum NovelMode
	{
		Normal,
		NovelMode
	}

	/// <summary>
	/// The loop uses &gt;= so that the last line is still read when the script has no trailing
	/// newline. getNextLine leaves the cursor on the newline, and the increment at the bottom of
	/// the loop steps over it.
	/// </summary>
	private void parseScript()
	{
		string resultText = string.Empty;
		while( m_Script.Length >= m_StringReaded ){
			bool stop = false;
			
			string line = getNextLine();
			line = lineReplace( line );

			// Page break: the collected text is sent to the "Label" object, and the backlog gets a
			// blank entry and a "[ffffff]" tag. The cursor skips the newline before returning, so
			// the next call starts on the following line.
			if( line.Equals( "///" ) ){
				GameObject.Find( "Label" ).SendMessage( "SetText", resultText );
				m_BackLog.Add( string.Empty );
				m_BackLog.Add( "[ffffff]");
				m_StringReaded++;
				break;
			}

			if( line.Length > 0 && line.Substring( 0, 1 ).Equals( "#" ) ){

				// Arguments are positional and space separated; numeric ones go through int.Parse.
				// For example, "#graphmove 2 100 0 30" sends {100, 0, 30} to the object "Sprite2".
				string[] words = line.Split( new char[]{ ' ', '\n' } );
				switch( words[0] ){
					case "#graph":
						GameObject.Find( "Sprite" + words[1]).SendMessage( "SetGraph", new string[]{ AvoidADVFolder( words[2] ) } );
						break;
					case "#graphmove":
						GameObject.Find( "Sprite" + words[1]).SendMessage( "SetMove", new int[]{ int.Parse( words[2] ), int.Parse( words[3] ), int.Parse( words[4] ) } );
						break;
					case "#name":
						m_NameLabelObject.SetActive( true );
						m_NameLabel.text = words[1];
						m_BackLog.Add( "[" + words[1] + "]" );
						break;
					case "#music":
						// "#music" with no argument stops the background music; otherwise the clip
						// is loaded and played through CommonSys.PlayBGM.
						if( words.Length < 2 ){
							CommonSys.StopBGM();
						}else{
							AudioClip d = CommonResources.Load( AvoidADVFolder( words[1] ), typeof( AudioClip ) ) as AudioClip;
							CommonSys.PlayBGM( d, 1f, 0f, true );
						}
						break;
					case "#se":
						break;
					case "#fadein":
						// "#fadein", "#fadeout", "#sepia" and "#flash" all target the
						// "Sprite(Light)" overlay, which FadeInOut handles, and pass the first
						// argument as a one-element array.
						GameObject light = GameObject.Find( "Sprite(Light)" );
						light.SendMessage( "FadeIn", new int[]{ int.Parse( words[1] ) } );
						break;
					case "#fadeout":
						GameObject light2 = GameObject.Find( "Sprite(Light)" );
						light2.SendMessage( "FadeOut", new int[]{ int.Parse( words[1] ) } );
						break;
					case "#sepia":
						GameObject sepia = GameObject.Find( "Sprite(Light)" );
						sepia.SendMessage( "Sepia", new int[]{ int.Parse( words[1] ) } );
						break;
					case "#flash":
						GameObject flash = GameObject.Find( "Sprite(Light)" );
						flash.SendMessage( "Flash", new int[]{ int.Parse( words[1] ) } );
						break;
					case "#graphzoom":
						GameObject.Find( "Sprite" + words[1]).SendMessage( "SetZoom", new int[]{ int.Parse( words[2] ), int.Parse( words[3] ), int.Parse( words[4] ), int.Parse( words[5] ) } );
						break;
					case "#vibrate":
						int layerVibrate = int.Parse( words[1] );
						if( layerVibrate == 0 ){
							// Layer number 0 applies the vibration to each of "Sprite1" through
							// "Sprite6"; any other number targets that single layer.
							for( int i = 1; i <= 6; i++ ){
								GameObject.Find( "Sprite" + i).SendMessage( "SetVibrate", new int[]{ int.Parse( words[2] ), int.Parse( words[3] ), int.Parse( words[4] ) } );
							}
						}else{
							GameObject.Find( "Sprite" + words[1]).SendMessage( "SetVibrate", new int[]{ int.Parse( words[2] ), int.Parse( words[3] ), int.Parse( words[4] ) } );
						}
						break;
					case "#graphjump":
						GameObject.Find( "Sprite" + words[1]).SendMessage( "Jump", new int[]{ int.Parse( words[2] ) } );
						break;
					case "#title":
						UILabel label = GameObject.Find( "Label(ScriptName)" ).GetComponent( "UILabel" ) as UILabel;
						label.text = words[1];
						break;
					case "#lightness":
						GameObject.Find( "Sprite" + words[1] ).SendMessage( "SetLightness", new int[]{ int.Parse( words[2] ) } );
						break;
					case "#novelmode":
						GameObject back = GameObject.Find( "Background(Label)" );
						GameObject NameLabel = GameObject.Find( "Label" );
						UISprite sprite = back.GetComponent( "UISprite" ) as UISprite;
						GameObject fo2 = GameObject.Find( "Sprite (Light2)" );
						FadeOut2 fade = fo2.GetComponent( "FadeOut2" ) as FadeOut2;
						// Both modes first clear the text label. Mode 0 puts the label back at its
						// lower position with a clear backing, and mode 1 moves it up to y 270
						// over a half-transparent black backing and hides the speaker name label.
						switch( int.Parse( words[1] ) ){
							case 0:
								(NameLabel.GetComponent( "LabelLayer" ) as LabelLayer).SendMessage( "SetText", "\n" );
								(NameLabel.GetComponent( "UILabel" ) as UILabel).text = string.Empty;
								m_NovelMode = NovelMode.Normal;
								NameLabel.transform.localPosition = new Vector3( -275, -86.49019f, 5 );
								sprite.color = new Color( 0f, 0f, 0f, 0f );
								fade.SendMessage( "None" );
								break;
							case 1:
								(NameLabel.GetComponent( "LabelLayer" ) as LabelLayer).SendMessage( "SetText", "\n" );
								(NameLabel.GetComponent( "UILabel" ) as UILabel).text = string.Empty;
								m_NovelMode = NovelMode.NovelMode;
								NameLabel.transform.localPosition = new Vector3( -275, 270, 5 );
								sprite.color = new Color( 0f, 0f, 0f, 0.5f );
								m_NameLabelObject.SetActive( false );
								fade.SendMessage( "Half" );
								break;
						}
						break;
					case "#wait":
						GameObject label2 = CommonUtil.SearchGroupChild( "Label", this.transform, 0 );
						label2.SendMessage( "FrameWait", new int[]{ int.Parse( words[1] ) } );
						// The wait is handed to the "Label" child found under this object, and the
						// loop ends once the cursor has stepped past this line.
						stop = true;
						break;
					case "#setalpha":
						GameObject.Find( "Sprite" + words[1]).SendMessage( "SetAlpha", new int[]{ int.Parse( words[2] ), int.Parse( words[3] ) } );
						break;
				}
				
			}else{

				// The cursor has reached the end of the script, so this plain line is the last one
				// and the scene switches to m_ReturnScene; the line is still added to the text and
				// the backlog.
				if( m_Script.Length <= m_StringReaded ){
					PainSys.SetActiveSceneName( m_ReturnScene );
					ChangeScene( m_ReturnScene, true );
				}
				resultText = resultText + line + "\n";

				m_BackLog.Add( line );
			}
			m_StringReaded++;
			if( stop ){
				break;
			}
		}
	}

	/// <summary>
	/// A leading "/" marks a path that is used as given without the slash ("/BGM/a" becomes
	/// "BGM/a"). Any other name gets the inherited COMMON_ADV_PATH prefix, and a string of one
	/// character or fewer yields an empty string.
	/// </summary>
	public static string AvoidADVFolder( string aString )
	{
		if( aString.Length <= 1 ){
			return string.Empty;
		}

		if( aString.Substring( 0, 1 ) == "/" ){

			return aString.Substring( 1 );
		}else{
			return COMMON_ADV_PATH + aString;
		}
	}

	/// <summary>
	/// Stops at the newline without consuming it; parseScript performs that step. At the end of the
	/// script it returns an empty string.
	/// </summary>
	private string getNextLine()
	{
		string resultText = string.Empty;
		while( m_Script.Length > m_StringReaded ){
			
			if( m_Script.Substring( m_StringReaded, 1 ).Equals( "\n" ) ){
				break;
			}
			
			resultText = resultText + m_Script.Substring( m_StringReaded, 1 );
			
			m_StringReaded++;
		}
		return resultText;
	}

	/// <summary>
	/// An empty name is left as it is. "///" becomes "///_", and a name beginning with "#" gets "_"
	/// appended, so neither can match the parser's checks.
	/// </summary>
	private void checkWrongName()
	{
		if( m_Name == string.Empty ){
			return;
		}

		if( m_Name.Equals( "///" ) ){
			m_Name = "///_";
		}

		if( m_Name.Substring( 0, 1 ).Equals( "#" ) ){
			m_Name = m_Name + "_";
		}

	}

	/// <summary>
	/// Null or empty input comes back as a single space; every other string is returned unchanged.
	/// </summary>
	public static string CheckWrongString( string aString )
	{
		if( string.IsNullOrEmpty( aString ) || aString.Length <= 0 ){
			return " ";
		}else{
			return aString;
		}
	}

	/// <summary>
	/// Each layer first snaps its running move, fade, jump or vibration to the end state, and then
	/// the next page is parsed.
	/// </summary>
	public void SkipUpdate()
	{
		if( m_GraphicLayerArray != null ){
			int max = m_GraphicLayerArray.Length;
			for( int i = 0; i < max; i++ ){
				m_GraphicLayerArray[i].CanselDirection( null );
			}
		}
		parseScript();
	}

	/// <summary>
	/// While the backlog is open, auto mode cannot be switched on and its checkbox is unchecked
	/// again; switching auto on unchecks skip and log.
	/// </summary>
	public void OnAutoActivate()
	{
		if( !m_IsBackLogMode ){
			m_IsAutoMode = m_AutoButton.isChecked;
		}else{
			m_IsAutoMode = false;
			m_AutoButton.isChecked = false;
		}

		if( m_IsAutoMode ){
			if( m_SkipButton != null ){
				m_SkipButton.isChecked = false;
			}
			if( m_LogButton != null ){
				m_LogButton.isChecked = false;
			}
		}
	}

	public void OnSkipActivate()
	{
		if( !m_IsBackLogMode ){
			m_IsSkipMode = m_SkipButton.isChecked;
		}else{
			m_IsSkipMode = false;
			m_SkipButton.isChecked = false;
		}

		if( m_IsSkipMode ){
			if( m_AutoButton != null ){
				m_AutoButton.isChecked = false;
			}
			if( m_LogButton != null ){
				m_LogButton.isChecked = false;
			}
		}

	}

	/// <summary>
	/// The newest 50 entries are joined with newlines; with 120 entries GetRange(70, 50) is used,
	/// and with 10 entries GetRange(0, 10).
	/// </summary>
	public void OnBackLogActivate()
	{
		m_IsBackLogMode = m_LogButton.isChecked;

		if( m_IsBackLogMode ){

			m_BackLogObject.SetActive( true );

			int max = m_BackLog.Count;
			List<string> log = m_BackLog.GetRange( Mathf.Max( 0, max - 50 ), Mathf.Min( 50, max ) );
			if( m_BackLogLabel != null ){

				m_BackLogLabel.text = string.Join( "\n", log.ToArray() );

			}
			if( m_BackLogTexture != null ){
				m_BackLogTexture.SetActive( true );
			}
			
		}else if( m_BackLogObject != null ){
			m_BackLogObject.SetActive( false );
			if( m_BackLogTexture != null ){
				m_BackLogTexture.SetActive( false );
			}
		}

		// Opening the backlog unchecks the auto and skip buttons.
		if( m_IsBackLogMode ){
			if( m_AutoButton != null ){
				m_AutoButton.isChecked = false;
			}
			if( m_SkipButton != null ){
				m_SkipButton.isChecked = false;
			}
		}

	}

}
