using UnityEngine;

public class FadeOut2 : MonoBehaviour {

	private UISprite m_UISprite;

	// Use this for initialization
	void Start ()
	{
		m_UISprite = GetComponent( "UISprite" ) as UISprite;
		m_UISprite.color = new Color( 0, 0, 0, 0 );
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Called by name through SendMessage from "#novelmode" to set the novel-mode backdrop.
	/// </summary>
	void Half()
	{
		m_UISprite.color = new Color( 0, 0, 0, 0.5f );
	}

	void None()
	{
		m_UISprite.color = new Color( 0, 0, 0, 0 );
	}


}
