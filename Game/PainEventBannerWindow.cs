/*
 * Shows an event banner texture. When clicked, it switches to the banner's scene, first storing
 * the banner's param and scene name in PainSys globals for the Event and EventRanking scenes.
 */
using UnityEngine;

public class PainEventBannerWindow : WindowBaseUI
{
	private GameObject	m_objTexture;

	private painEventBannerData m_EventBanner;	// テクスチャのＩＤ

	public override void Awake()
	{
		base.Awake ();
		Create();
	}
	public void Create()
	{
		m_objTexture = CommonUtil.SearchGroupChild( "Texture", this.transform );
	}

	public void SetData( painEventBannerData banner )
	{
		m_EventBanner = banner;
		CommonSys.GetSystem().ChangeTexture( m_objTexture, "Textures/Mypage/" + banner.texID );
	}

	public void OnClickEvent()
	{
		// Clicks before SetData do nothing.
		if( m_EventBanner == null )
		{
			return;
		}

		if( m_EventBanner.sceneName == "Event" || m_EventBanner.sceneName == "EventRanking" )
		{
			PainSys.g_EventID = m_EventBanner.param;
			PainSys.g_EventScene = m_EventBanner.sceneName;
		}

		CommonSys.GetSystem().ChangeScene( m_EventBanner.sceneName );
	}
}
