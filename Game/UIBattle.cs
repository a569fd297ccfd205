/*
 * Drives the battle HUD. It binds the player and enemy characters to skill buttons, life gauges,
 * names, icons and element badges. Each frame it updates the low-life warning, the just-evade
 * alerts, the timed combo and evade popups, and a screen shake. Battle code reports events through
 * AttackHit, JustEvade, Shake, SetStep and SetTimer, and the tutorial helpers create their prefabs
 * once and then reuse them. The player setter must run before Update or AttackHit rely on _player
 * and playerController, and the scene setter must run before pause is used; the option window's
 * close callback either resumes or retires the battle.
 */
using UnityEngine;

public class UIBattle : MonoBehaviour
{

	public SkillStateChecker skillButton1;
	public SkillStateChecker skillButton2;
	public SkillStateChecker skillButton3;
	public SkillStateChecker skillButton4;
	public SuperSkillStateChecker superSkillButton;
	public UIButtonMessage pauseButton;
	public ToggleLabel attackModeButton;
	public GaugeController playerLifeGauge;
	public GaugeController enemyLifeGauge;
	public GameObject comboDisplay;
	public Animation comboAnimation;
	public UILabel comboLabel;
	public GameObject justEvadeDisplay;
	public UILabel justEvadeLabel;
	public UILabel battleTimerLabel;
	public UILabel battleTimer;
	public UILabel playerName;
	public UILabel enemyName;
	public GameObject skillSelectMarker;
	public Camera uiCamera;
	public UIPanel dangerDisplay;
	public UISprite justEvadeAlert1;
	public UISprite justEvadeAlert2;

	public UITexture playerIcon;
	public UITexture enemyIcon;

	public GameObject playModeBase;
	public GameObject playModeManual;
	public GameObject playModeAuto;
	public GameObject[] playerBuffIcons;
	public GameObject[] enemyBuffIcons;
	public GameObject[] shakeTarget;
	public GameObject tutorialTipsTarget;
	public UIPanel EvadeDashFrame;
	public GameObject prefabWindStep;

	/// <summary>
	/// Seconds each popup stays up, measured against Time.time from the moment it was last shown.
	/// </summary>
	public float comboDisplayDuration = 1.8f;
	public float justEvadeDisplayDuration = 1.8f;
	public float EvadeDashDisplayDuration = 1.8f;
	
	public float comboDisplayTime;
	public float justEvadeDisplayTime;
	
	const float SHAKE_DURATION = 0.2f;
    const float SHAKE_RADIUS = 12.0f;
	
	private PainSys _scene;
	
	private BattleCharacterCore _player;
	
	private BattleCharacterControllerPlayer playerController;
	
	
	/// <summary>
	/// Resting world positions of shakeTarget, matched by index; non-null only while a shake is
	/// running or waiting to be undone.
	/// </summary>
	private Vector3[] shakeTargetOrigin;
	
	private int comboCount;
	private bool _shakeEnable = true;
	/// <summary>
	/// False from Shake until Update has put the targets back.
	/// </summary>
	private bool shakeEnd = true;
	
	private float shakeStartTime;
	
	private GameObject tutorialObject;
	private UILabel tutorialTips;
	private GameObject tutorialArrow;
	
	
	private PainBattleOption m_OptionWindow;
	
	
	private float DashFrameTime = 0f;

	/// <summary>
	/// The getter reflects only battleTimer; the separate timer caption is optional and follows it
	/// when present.
	/// </summary>
	public bool timerEnable
	{
		get
		{
			return battleTimer.enabled;
		}
		set
		{
			battleTimer.enabled = value;
			if(battleTimerLabel!=null)
				battleTimerLabel.enabled = value;
		}
	}
	
	public bool pauseButtonEnable
	{
		get
		{
			return pauseButton.gameObject.activeSelf;
		}
		set
		{
			pauseButton.gameObject.SetActive(value);
			playModeBase.SetActive(value);
		}
	}
	
	/// <summary>
	/// Write-only; shows exactly one of the auto and manual markers.
	/// </summary>
	public bool isAutoPlayMode
	{
		set
		{
			playModeAuto.SetActive(value);
			playModeManual.SetActive(!value);
		}
	}
	
	public PainSys scene
	{
		set{ _scene = value; }
	}
	
	
	public BattleCharacterCore player
	{
		set
		{
			_player = value;
			skillButton1.target = value;
			skillButton2.target = value;
			skillButton3.target = value;
			skillButton4.target = value;
			superSkillButton.target = value;
			playerLifeGauge.target = value;
			if(playerName!=null)
			{
				
				// Drops everything up to and including the first 】, so a name like 【A】Hero shows
				// as Hero; names without it are used whole.
				if( value.name.IndexOf("】") >= 0 )
				{
					string tmp_name = value.name;
					playerName.text = tmp_name.Remove(0, value.name.IndexOf("】") + 1 );
				}else {
					playerName.text = value.name;   
				}
				
				
			}
			// Icon and element textures are loaded by paths built from the character's
			// resourceName and element values.
			playerIcon.mainTexture = (Texture)CommonResources.Load("Textures/common/cmn_thumbicon_character/"+value.resourceName+"_icon",typeof(Texture));
			
			UITexture tmp = null;
			tmp = GetTextureElements("icon_player","AttrTexture01") ;
			
			

			if( tmp != null )
			{
				tmp.mainTexture = (Texture)CommonResources.Load(string.Format("Textures/Battle/btl_btn_element/ui_btl_btn_element_{0:00}",value.element) ,typeof(Texture));
				
				
				// The second badge is hidden first and shown only for an element2 that is neither
				// NULL nor NEUTRAL; both steps are skipped when the first badge is missing.
				tmp = GetTextureElements("icon_player","AttrTexture02") ;
				
				if( tmp != null )
				{
					tmp.gameObject.SetActive(false);
				}				
				
				if( tmp != null && value.element2 != eELEMENT.eELEMENT_NULL && value.element2 != eELEMENT.eELEMENT_NEUTRAL )
				{
					tmp.gameObject.SetActive(true);
					tmp.mainTexture = (Texture)CommonResources.Load(string.Format("Textures/Battle/btl_btn_element/ui_btl_btn_element_{0:00}",value.element2) ,typeof(Texture));
				}
			}
			
			// Update reads this controller's alertLevel every frame while _player is set.
			playerController = value.GetComponent<BattleCharacterControllerPlayer>(); // キャラクター制御
			if (attackModeButton) {
				attackModeButton.controller = playerController;
			}
		}
	}
	
	public bool shakeEnable
	{
		get{ return _shakeEnable; }
		set{ _shakeEnable = value; }
	}
	
	
	public BattleCharacterCore enemy
	{
		set
		{
			enemyLifeGauge.gameObject.SetActive(true);
			enemyLifeGauge.target = value;
			enemyIcon.mainTexture = (Texture)CommonResources.Load("Textures/common/cmn_thumbicon_character/"+value.resourceName+"_icon",typeof(Texture));
			
			
			UITexture tmp = null;
			tmp = GetTextureElements("icon_enemy","AttrTexture01") ;
			if( tmp != null )
			{
				tmp.mainTexture = (Texture)CommonResources.Load(string.Format("Textures/Battle/btl_btn_element/ui_btl_btn_element_{0:00}",value.element) ,typeof(Texture));
				tmp = GetTextureElements("icon_enemy","AttrTexture02") ;
				
				if( tmp != null )
				{
					tmp.gameObject.SetActive(false);
				}				
				
				
				if( tmp != null && value.element2 != eELEMENT.eELEMENT_NULL && value.element2 != eELEMENT.eELEMENT_NEUTRAL )
				{
					tmp.gameObject.SetActive(true);
					tmp.mainTexture = (Texture)CommonResources.Load(string.Format("Textures/Battle/btl_btn_element/ui_btl_btn_element_{0:00}",value.element2) ,typeof(Texture));
				}
			}
			
			
			if( enemyName != null )
			{
				///名前に【】が入っている場合、冗長なため【】部分は弾く
				
				if( value.name.IndexOf("】") >= 0 )
				{
					string tmp_name = value.name;
					enemyName.text = tmp_name.Remove(0, value.name.IndexOf("】") + 1 );
				}else {
					enemyName.text = value.name;   
				}
			}
		}
	}
	
	
	void Awake ()
	{
		if(pauseButton!=null)
		{
			pauseButton.target = gameObject;
			pauseButton.functionName = "OnPauseButton";
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// skillSelectMarker is static, so this sets one marker shared by every SkillStateChecker.
		SkillStateChecker.skillSelectMarker = skillSelectMarker;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(_player)
		{
			if(dangerDisplay)
			{
				// The warning shows below a quarter of max life but not at zero: with maxLife 1000
				// it is on at 249, off at 250 and off at 0.
				if(_player.currentLife>0 && _player.currentLife < _player.maxLife*0.25f)
					dangerDisplay.gameObject.SetActive(true);
				else
					dangerDisplay.gameObject.SetActive(false);
			}
			
			if(justEvadeAlert1)
			{
				justEvadeAlert1.gameObject.SetActive(playerController.alertLevel==JustEvadeAlertLevel.FAR_ALERT);
			}
			
			if(justEvadeAlert2)
			{
				justEvadeAlert2.gameObject.SetActive(playerController.alertLevel==JustEvadeAlertLevel.NEAR_ALERT);
			}
			// The level is reset after reading, so an alert stays visible only on frames where the
			// controller sets it again.
			playerController.alertLevel = JustEvadeAlertLevel.NO_ALERT;
		}
		
		
		if(comboDisplay.activeSelf && Time.time > comboDisplayTime + comboDisplayDuration)
		{
			comboDisplay.SetActive(false);
		}
		
		if(justEvadeDisplay.activeSelf && Time.time > justEvadeDisplayTime + justEvadeDisplayDuration)
		{
			justEvadeDisplay.SetActive(false);
		}
		
		if( EvadeDashFrame.gameObject.activeInHierarchy &&Time.time > DashFrameTime + EvadeDashDisplayDuration)
		{
			EvadeDashFrame.gameObject.SetActive(false);
		}
		
		
		// While _shakeEnable is false, neither the offset nor the restore runs, so targets stay
		// wherever the last frame left them.
		if(_shakeEnable)
		{
			if(shakeStartTime + SHAKE_DURATION > Time.time)
			{
				// For 0.2 s after the last Shake, each frame picks a new random offset within a
				// 12-unit circle. It applies that offset in x and y to every target, starting from
				// its saved origin.
				Vector2 shake = UnityEngine.Random.insideUnitCircle*SHAKE_RADIUS;
				int count = shakeTarget.Length;
				for(int i=0;i<count;i++)
				{
					shakeTarget[i].transform.position = new Vector3(shakeTargetOrigin[i].x+shake.x,shakeTargetOrigin[i].y+shake.y,shakeTargetOrigin[i].z);
				}
			}else
			{
				// Restores the targets once and clears the saved origins, so the next Shake
				// captures fresh resting positions.
				if(!shakeEnd)
				{
					shakeEnd = true;
					int count = shakeTarget.Length;
					for(int i=0;i<count;i++)
					{
						shakeTarget[i].transform.position = shakeTargetOrigin[i];
					}
					shakeTargetOrigin = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Shows whole seconds, a colon, then hundredths rounded up. For example, 12.345 gives 12, and
	/// CeilToInt(1234.5) % 100 = 35, so the display reads 12:35; zero or negative shows 00:00.
	/// </summary>
	public void SetTimer(float tm)
	{
		if(tm>0)
		{
			string sec = Mathf.FloorToInt(tm).ToString("00");
			string min = (Mathf.CeilToInt(tm*100)%100).ToString("D2");
			battleTimer.text = sec + ":" + min;
		}else
		{
			battleTimer.text = "00:00";
		}
	}
	
	/// <summary>
	/// Only hits on the player's current target count. A knockback hit raises the combo and replays
	/// its animation; any other hit resets the count to 1 and hides it, so the next knockback hit
	/// shows 2.
	/// </summary>
	public void AttackHit(BattleCharacterCore aggressor,BattleCharacterCore victim)
	{
		if(victim==_player.targetEnemy)
		{
			if(victim.isKnockback)
			{
				comboCount++;
				comboDisplayTime = Time.time;
				comboDisplay.SetActive(true);
				
                comboAnimation.Rewind();
                comboAnimation.Play();
				
				comboLabel.text = comboCount.ToString();
			}else
			{
				comboCount = 1;
				comboDisplay.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Stamps both popup times so Update hides them after their durations; the number shown is the
	/// player's own just-evade count.
	/// </summary>
	public void JustEvade()
	{
		justEvadeDisplayTime = Time.time;
		justEvadeDisplay.SetActive(true);
		
		
        justEvadeDisplay.animation.Rewind();
        justEvadeDisplay.animation.Play();

        justEvadeLabel.text = _player.justEvadeCount.ToString();
		
		EvadeDashFrame.gameObject.SetActive(true);
		EvadeDashFrame.animation.Play();
		
		DashFrameTime = Time.time;
	}
	
	
	public int GetComboCount()
	{
		
		return comboCount;
	}
	
	//	とりあえず、回り込みエフェクト
	//@param	StepDirectin	回避方向
	public void SetStep( StepDirection iDirection )
	{
		// LEFT spawns the effect unrotated and RIGHT rotates it 180° about Z; other directions
		// spawn nothing. Each call makes a new instance under this object, at its origin.
		float tmp_angle = 0.0f;
		switch( iDirection )
		{
			case StepDirection.LEFT:
				tmp_angle = 0.0f;
				break;
			case StepDirection.RIGHT:
				tmp_angle = 180.0f;
				break;
			default:
				return;
		}
		
		
		GameObject tmpObject = CommonUtil.InstantiatePrefub( prefabWindStep, "prefabWindStep" );
		tmpObject.transform.parent = this.transform;
		tmpObject.transform.localPosition = Vector3.zero;
		tmpObject.transform.localRotation =  Quaternion.Euler( 0, 0, tmp_angle );
	}

	/// <summary>
	/// Creates the tips panel under tutorialTipsTarget on first use and only reactivates it
	/// afterwards; the text goes to the first UILabel found in it.
	/// </summary>
	public void SetTutorialTips(string displayText)
	{
		if(!tutorialTips)
		{
			GameObject tmpObject = CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_btl_tutorial","Panel_btl_tutorial",tutorialTipsTarget.transform);
			tutorialTips = tmpObject.GetComponentInChildren<UILabel>();
			tmpObject.transform.localPosition = new Vector3(0,0,0);
			tutorialObject = tmpObject;
		}else
		{
			tutorialObject.SetActive(true);
		}
		tutorialTips.text = displayText;
	}
	
	public void HideTutorialTips()
	{
		if(tutorialObject!=null)
			tutorialObject.SetActive(false);
	}
	
	public void SetTutorialArrow(Vector3 displayPosition)
	{
		if(!tutorialArrow)
		{
			tutorialArrow = CommonUtil.InstantiatePrefub("Prefabs/common/tutorial_arrow","tutorial_arrow",tutorialTipsTarget.transform);
			BoxCollider col = tutorialArrow.GetComponentInChildren<BoxCollider>();
			// With its collider off, the arrow receives no raycast hits.
			col.enabled = false;
		}else
		{
			tutorialArrow.SetActive(true);
		}
		tutorialArrow.transform.localPosition = displayPosition;
	}
	
	public void HideTutorialArrow()
	{
		if(tutorialArrow)
			tutorialArrow.SetActive(false);
	}

    /// <summary>
    /// Origins are captured only when none are saved, so calling Shake again mid-shake keeps the
    /// first resting positions and just restarts the 0.2 s window.
    /// </summary>
    public void Shake()
    {
        if(shakeTargetOrigin==null)
        {
	        int count = shakeTarget.Length;
	        shakeTargetOrigin = new Vector3[count];
	        for(int i=0;i<count;i++)
	        {
	            shakeTargetOrigin[i] = shakeTarget[i].transform.position;
	        }
        	
        }
		shakeEnd = false;
        shakeStartTime = Time.time;
    }
	
	
	/// <summary>
	/// Does nothing until scene is set. Otherwise it pauses, creates the option window once under
	/// the system's UI transform, locks player input and opens the window with CloseBattleOption as
	/// its callback.
	/// </summary>
	public void OnPauseButton()
	{
		if( _scene == null )
		{
			return;
		}
		
		_scene.TogglePause(true);	//	ポーズに入る
		
		//	ボタンを押した時、オプションウィンドウを表示する
		if(null == m_OptionWindow )
		{
			GameObject tmpOptionObj = CommonUtil.InstantiatePrefub( "Prefabs/Battle/Panel_btl_option", "Panel_btl_option", CommonSys.GetSystem().GetUIActorTransform() );
			if(tmpOptionObj!=null)
			{
				m_OptionWindow = tmpOptionObj.GetComponent<PainBattleOption>();
			}
		}
		if(m_OptionWindow!=null)
		{
			///オプション画面の際はキャラクターの入力管理をOFFに
			if(playerController)playerController.IsInputLock = true;
			
			m_OptionWindow.SetData( CloseBattleOption );
			m_OptionWindow.Open();
		}
	}
	
	/// <summary>
	/// バトルのオプション設定を閉じる
	/// </summary>
	public bool CloseBattleOption( bool isRetire )
	{
		// Retiring or applying options happens before the pause is lifted, and input is unlocked
		// last; the method returns true.
		if( isRetire )
		{
			_scene.Retire();
		} else
		{
			_scene.ApplyOptionSetting();
		}
		
		_scene.TogglePause(false);
		m_OptionWindow.Close( false );
		
		///オプション閉じたらキャラクターの入力管理をONに
		if(playerController)playerController.IsInputLock = false;
		
		return true;
	}

    public void Hide(bool isHidden)
    {
        gameObject.SetActive(!isHidden);
    }
	/// <summary>
	/// Two-level lookup by name: the group under this object, then the child under that group.
	/// Returns null if either is missing or the child has no UITexture.
	/// </summary>
	private UITexture GetTextureElements( string iFindName, string iName )
	{
		GameObject tmpGroupObject = CommonUtil.SearchGroupChild( iFindName, this.transform, 0 );
		if( tmpGroupObject == null )
			return null;
		GameObject tmpChildObject = CommonUtil.SearchGroupChild( iName, tmpGroupObject.transform, 0 );
		 
		if( tmpChildObject == null )
			return null;
		
		return tmpChildObject.GetComponent<UITexture>();
	}
}
