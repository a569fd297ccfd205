/*
 * Shows a unit's 3D model in a full-screen view, with fades around opening and closing. SetData
 * starts a fade-out, locks the main system's buttons and begins loading the character. FixedUpdate
 * then steps through MODE: once the fade ends and the character is ready, it hides the main system
 * object, shows the 3D camera, UI and character, and fades in before unlocking buttons.
 * OnClickClose reverses this through CLOSE and CLOSE2, restoring the main system and finally
 * deactivating this object. Create, run from Awake, must come before SetData, because SetData uses
 * the fade object and audio listener that Create sets up.
 */
using UnityEngine;
using System;
using System.Collections;

public class Model3DView : WindowBaseUI 
{
	private const float SCALE_LIMIT_MIN = 400.0f;
	private const float SCALE_LIMIT_MAX = 800.0f;
	/// <summary>
	/// Used as the playback speed of the fade clips, not as a duration: 3.2 plays each clip at 3.2
	/// times normal speed.
	/// </summary>
	private const float FADE_IN_TIME = 3.2f;
	
    public PainCharacterCore m_Charactor;

	private PainSys m_Base;
	private painUnitData m_UnitData;
	private GameObject m_Camera3D;
    private GameObject m_UIRoot;
    private GameObject m_ViewFade;
    private int m_DefaultViewFadeLayer;
	
	private PainPlayerControlView m_PlayerControlView = new PainPlayerControlView();
	
	public enum MODE 
	{
        FADE_OUT,
        FADE_IN,
        UPDATE,
		CLOSE,
		CLOSE2,
		DONE,
    }
    private MODE m_Mode = MODE.FADE_OUT;

	private bool m_CharacterEnable;

	private AudioListener m_AudioListener;
	
	private Func<bool> m_CloseFunc;

    public override void Awake()
    {
		base.Awake();
		Create();
	}

	public void Create()
	{
		m_ViewFade = CommonUtil.InstantiatePrefub( "Prefabs/common/Fade", "ViewUIFade", transform );
		m_DefaultViewFadeLayer = m_ViewFade.layer;
		
		m_Camera3D = CommonUtil.SearchGroupChild("3DCamera", transform, 0);
        m_UIRoot = CommonUtil.SearchGroupChild("UI Root (2D)", transform, 0);
		
		m_AudioListener = this.GetComponent<AudioListener>();
		m_AudioListener.enabled = false;
	}
	
    /// <summary>
    /// With null unitData no character load starts, so m_CharacterEnable stays false and
    /// FixedUpdate never leaves FADE_OUT.
    /// </summary>
    public void SetData(painUnitData unitData,Func<bool> iCloseFunc = null )
   	{
		m_Base = CommonSys.GetSystem() as PainSys;
		m_Mode = MODE.FADE_OUT;
		m_CloseFunc = iCloseFunc;
		
		m_AudioListener.enabled = false;
		
		m_UnitData = unitData;
		
		m_CharacterEnable = false;
		if(m_UnitData!=null)
		{
			CommonSys.GetSystem().StartCoroutine( CreateCharacter() );
		}
		
		m_ViewFade.transform.parent = gameObject.transform.parent;
		m_ViewFade.animation.Play( "FadeOut" );
    	m_ViewFade.animation["FadeOut"].speed = FADE_IN_TIME;
    	ChangeLayer( m_ViewFade.transform, m_DefaultViewFadeLayer );
		
		m_UIRoot.SetActive(false);
		
		if( m_Base != null ) 
		{
    		m_Base.LockButton();
		}
	}
	
	/// <summary>
	/// Recurses over descendants only; the transform passed in keeps its own layer.
	/// </summary>
	private void ChangeLayer( Transform trans, int layer )
	{
		foreach( Transform child in trans )
		{
			child.gameObject.layer = layer;
			ChangeLayer( child, layer );
		}
	}
	
	/// <summary>
	/// Waits for the character to be built, then hands it to the control view with the same 400–800
	/// scale limits as the constants. It moves the character to the 3D camera object's layer and
	/// keeps it hidden until FADE_OUT reveals it.
	/// </summary>
	public IEnumerator CreateCharacter()
	{
		yield return CommonSys.GetSystem().StartCoroutine( m_Charactor.CreateCharacter(m_UnitData.modelID,true,null,m_UnitData.voiceID, 0, false) );
		m_PlayerControlView.SetData( m_Charactor, this.GetComponent<BoxCollider>(), 400.0f, 800.0f, false );
		m_PlayerControlView.SetWeaponHide();
		ChangeLayer( m_Charactor.transform, m_Camera3D.layer );
		m_Charactor.gameObject.SetActive(false);
		m_CharacterEnable = true;
	}

	public void FixedUpdate()
	{
		switch( m_Mode )
		{
		case MODE.FADE_OUT:
			if( !m_ViewFade.animation.isPlaying && m_CharacterEnable )
			{
	     	 	CommonSys.GetSystem().gameObject.SetActive( false );
				m_AudioListener.enabled = true;
				
				ChangeLayer( m_ViewFade.transform, gameObject.layer );
				m_ViewFade.animation.Play( "FadeIn" );
		    	m_ViewFade.animation["FadeIn"].speed = FADE_IN_TIME;
				
				m_Charactor.gameObject.SetActive(true);
				PainSys tSys = CommonSys.GetSystem() as PainSys;
				tSys.SetActiveMenu( false, true );
				m_UIRoot.SetActive(true);
				m_Camera3D.SetActive(true);
				
				m_Charactor.SetAnimationMypage();
				
				m_Mode = MODE.FADE_IN;
			}
			break;
		case MODE.FADE_IN:
			if( !m_ViewFade.animation.isPlaying )
			{
				if( m_Base != null ) 
				{
		    		m_Base.UnlockButton();
		    	}
				m_Mode = MODE.UPDATE;
			}
			break;
		// Input handling for the model view runs only in this mode.
		case MODE.UPDATE:
			m_PlayerControlView.FixedUpdate();
			break;
		case MODE.CLOSE:
			if( !m_ViewFade.animation.isPlaying )
			{
				m_Mode = MODE.DONE;
				
				m_Camera3D.SetActive(false);
				m_UIRoot.SetActive(false);
				CommonSys.GetSystem().gameObject.SetActive( true );
				m_AudioListener.enabled = false;
				
				PainSys tSys = CommonSys.GetSystem() as PainSys;
				tSys.SetActiveMenu( true, true );
				PainCharacterCore[] characters = tSys.GetComponentsInChildren<PainCharacterCore>();
				if( characters != null ) {
					foreach( PainCharacterCore character in characters ) {
						character.UnsetAnimationMypage();
					}
				}
				m_ViewFade.animation.Play( "FadeIn" );
				m_ViewFade.animation["FadeIn"].speed = FADE_IN_TIME;
				
				m_Mode = MODE.CLOSE2;
			}
			break;
		case MODE.CLOSE2:
			if( !m_ViewFade.animation.isPlaying )
			{
				if( m_Base != null ) 
				{
		    		m_Base.UnlockButton();
		    	}
		    	
				gameObject.SetActive( false );
				
				m_Mode = MODE.DONE;
			}
			break;
		}
	}

	/// <summary>
	/// The close callback runs right away, before the fade-out completes and before the main system
	/// is restored.
	/// </summary>
	public void OnClickClose()
	{
		if( m_Base != null ) {
			m_Base.LockButton();
		}
		m_ViewFade.animation.Play( "FadeOut" );
    	m_ViewFade.animation["FadeOut"].speed = FADE_IN_TIME;
    	
    	m_Mode = MODE.CLOSE;
    	
    	if(m_CloseFunc!=null)
    	{
    		m_CloseFunc();
    	}
    	
	}
	
}
