/*
 * Speech-balloon tip window that pages through a list of messages, each with an optional character
 * texture, advancing one page per screen click. After the last page it closes. When a callback was
 * given, it closes only if the callback returns true. SetData fills the pages and shows the first,
 * so it must follow Create and receive at least one message.
 */
using UnityEngine;
using System;

public class PainTipsWindow : WindowBaseUI
{
	private const	float	POS_DOWN = -480;

	private UILabel				m_uiText;
	private GameObject			m_objCharacter;
	private UIButtonMessage		m_uiButtonMessage;
	private UISprite			m_uiBaloonBase;
	private UISprite			m_uiBaloonTiled;

	/// <summary>
	/// Forwards to the UIButtonMessage found in Create; using it when that button was not found
	/// fails.
	/// </summary>
	public string buttonFunction
	{
		set
		{
			m_uiButtonMessage.functionName = value;	
		}
		get
		{
			return m_uiButtonMessage.functionName;
		}
	}
	public GameObject buttonTarget
	{
		set
		{
			m_uiButtonMessage.target = value;	
		}
		get
		{
			return m_uiButtonMessage.target;
		}
	}

	public override void Awake()
	{
		base.Awake();
		Create();
	}

	public void Create()
	{
		// テキスト
		GameObject obj = CommonUtil.SearchGroupChild("objLabel_message", transform, 0);
		m_uiText = obj.GetComponent<UILabel>();

		// キャラ
		m_objCharacter = CommonUtil.SearchGroupChild( "objTexture_character", transform, 0);

		// ボタン
		obj = CommonUtil.SearchGroupChild( "objButton_next", transform, 0);
		if( obj != null ) m_uiButtonMessage = obj.GetComponent<UIButtonMessage>();

		// 吹き出し
		obj = CommonUtil.SearchGroupChild( "objSprite_baloon_base", transform, 0);
		if( obj != null ) m_uiBaloonBase = obj.GetComponent<UISprite>();
		obj = CommonUtil.SearchGroupChild( "objSprite_baloon_tiled", transform, 0);
		if( obj != null ) m_uiBaloonTiled = obj.GetComponent<UISprite>();
	}

	private Func<bool>	m_ClickFunc;
	public void SetData( string text , string characterTex = null, bool downEnable = false, Func<bool> func = null)
	{
		// A single message becomes a one-page list.
		string[]	texts = new string[1];
		string[]	textures = new string[1];
		texts[ 0 ] = text;
		textures[ 0 ] = characterTex;
		this.SetData( texts, textures, downEnable, func );
	}

	private string[]	m_Messages = null;
	private string[]	m_Textures = null;
	public void SetData( string[] texts , string[] characterTexs = null, bool downEnable = false, Func<bool> func = null)
	{
		m_Messages = texts;
		m_Textures = characterTexs;
		m_ClickFunc	= func;

		// Both branches move the window to y = POS_DOWN.
		if( downEnable == true )
		{
			// 画面下部に配置
			PainSys system = CommonSys.GetSystem() as PainSys;
			float	screenRate = 1.0f;
			if( system != null )
			{
				CommonUICamera	ui_camera = system.GetUICamera();
				if( ui_camera != null )
				{
					screenRate = ui_camera.GetScreenRate();
				}
				this.transform.position = new Vector3(this.transform.position.x, POS_DOWN, this.transform.position.z);
			}
		}
		else
		{
			this.transform.position = new Vector3(this.transform.position.x, POS_DOWN, this.transform.position.z);
		}
		
		// Clickによって表示を切り替える場合に必要
		m_ClickCount	= 0;
		// ラベルにセット
		m_uiText.text	= m_Messages[ 0 ];
		// The page counter restarts so that the next click shows the second message.
		ChangeTexture( 0 );
	}

	public void SetMessage( string text )
	{
		m_uiText.text	= text;
	}

	#region system
	private int	m_ClickCount = 0;
	public void OnClickScreen()
	{
		// With three messages, clicks one and two show messages 1 and 2; the third click runs the
		// callback or closes.
		m_ClickCount++;

		// Clickによってラベルを切り替える場合
		if( m_ClickCount < m_Messages.Length )
		{
			m_uiText.text	= m_Messages[ m_ClickCount ];
			ChangeTexture( m_ClickCount );
		}
		else
		{
			if( m_ClickFunc != null )
			{
				if( (bool)m_ClickFunc() )
				{
					this.Close();
				}
			}
			else
			{
				this.Close();
			}
		}
	}

	public void FadeIn()
	{
		if( animation != null )
		{
			// The fade clips play at 2.5 times speed when present.
			animation.Play("BaloonFadeIn");
			if( animation["BaloonFadeIn"] != null )
			{
				animation["BaloonFadeIn"].speed = 2.5f;
			}
		}
	}

	public void FadeOut()
	{
		if( animation != null )
		{
			animation.Play("BaloonFadeOut");
			if( animation["BaloonFadeOut"] != null )
			{
				animation["BaloonFadeOut"].speed = 2.5f;
			}
		}
	}

	private void ChangeTexture(int aTextureIndex)
	{
		string suffix = null;
		// A null entry, or an index past the texture list, falls back to the default character
		// texture. A texture list shorter than the message list therefore leaves later pages on
		// the default.
		if(m_Textures != null && aTextureIndex < m_Textures.Length)
		{
			// テクスチャ切り替え
			suffix = m_Textures[ aTextureIndex ];
		}
		if(suffix == null)
		{
			// テクスチャ指定がない場合はデフォルトを表示
			suffix = "tx_adv_est00";
		}
		CommonSys.GetSystem().ChangeTexture(m_objCharacter, "ADV/common/character/" + suffix);
	}

	#endregion
}
