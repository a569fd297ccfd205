/*
 * Controls the full-screen "Sprite(Light)" overlay for the script's fade, sepia and flash
 * commands, which arrive through SendMessage as a one-element int array. Each message sets m_State
 * and usually a frame count, and Update then recolours the sprite once per frame until the count
 * runs out and an end state is reached. A count of 0 applies the final colour at once. Fade-out
 * locks the buttons of the system fetched in Start, and the Fade_in_end state unlocks them on
 * every frame.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour
{
	private enum FadeState
	{
		Fade_in,
		Fade_out,
		Fade_in_end,
		Fade_out_end,
		Sepia,
		Flash
	}

	private PainSys		m_PainSys;

	private FadeState	m_State;
	private float		m_Alpha;
	private int			m_MaxFrame;
	private float		m_SepiaRate;

	// Use this for initialization
	void Start ()
	{
		m_PainSys = CommonSys.GetSystem() as PainSys;
		if( m_PainSys == null ){
			Debug.LogError( "No Pain System" );
		}
	}

	// Update is called once per frame
	void Update ()
	{
		GameObject light = GameObject.Find( "Sprite(Light)" );
		UISprite sprite = light.GetComponent( "UISprite" ) as UISprite;

		switch( m_State )
		{
			case FadeState.Fade_in_end:
				sprite.color = new Color( 0, 0, 0, 0 );
				m_PainSys.UnlockButton();
				break;
			case FadeState.Fade_out_end:
				sprite.color = new Color( 0, 0, 0, 1 );
				break;
			case FadeState.Fade_in:
				// Removing alpha/remaining each frame gives a linear fade: over 4 frames alpha
				// goes 1, 0.75, 0.5, 0.25, 0.
				float ratemin = m_Alpha / m_MaxFrame;
				m_Alpha -= ratemin;
				sprite.color = new Color( 0, 0, 0, m_Alpha );
				m_MaxFrame--;
			
				if( m_MaxFrame <= 0 ){
					m_State = FadeState.Fade_in_end;
				}
				break;
			case FadeState.Fade_out:
				float ratemaj = m_Alpha / m_MaxFrame;
				m_Alpha -= ratemaj;
				// Uses the same falling m_Alpha as fade-in but draws 1 - m_Alpha, so the overlay's
				// opacity rises linearly to 1.
				sprite.color = new Color( 0, 0, 0, 1 - m_Alpha );
				m_MaxFrame--;
			
				if( m_MaxFrame <= 0 ){
					m_State = FadeState.Fade_out_end;
				}
				break;
			case FadeState.Flash:
				// Switches between opaque white and clear depending on whether the remaining count
				// is even, then ends in Fade_in_end, which leaves the overlay clear.
				if( m_MaxFrame % 2 == 0 ){
					sprite.color = new Color( 1, 1, 1, 1 );
				}else{
					sprite.color = new Color( 0, 0, 0, 0 );
				}
				m_MaxFrame--;
			
				if( m_MaxFrame <= 0 ){
					m_State = FadeState.Fade_in_end;
				}
				break;
		}
	}

	void FadeIn( object inparam )
	{
		int[] param = inparam as int[];

		if( param[0] == 0 ){
			GameObject light = GameObject.Find( "Sprite(Light)" );
			UISprite sprite = light.GetComponent( "UISprite" ) as UISprite;
			sprite.color = new Color( 0, 0, 0, 0 );
			m_State = FadeState.Fade_in_end;
		}else{
			m_State = FadeState.Fade_in;
			m_Alpha = 1.0f;
			m_MaxFrame = param[0];
		}
	}

	void FadeOut( object inparam )
	{
		int[] param = inparam as int[];

		if( param[0] == 0 ){
			GameObject light = GameObject.Find( "Sprite(Light)" );
			UISprite sprite = light.GetComponent( "UISprite" ) as UISprite;
			sprite.color = new Color( 0, 0, 0, 1 );
			m_State = FadeState.Fade_out_end;
		}else{
			m_State = FadeState.Fade_out;
			m_Alpha = 1.0f;
			m_MaxFrame = param[0];
			m_PainSys.LockButton();
		}
	}

	void Sepia( object inparam )
	{
		int[] param = inparam as int[];

		GameObject light = GameObject.Find( "Sprite(Light)" );
		UISprite sprite = light.GetComponent( "UISprite" ) as UISprite;
		if( param[0] == 0 ){

			sprite.color = new Color( 0, 0, 0, 0 );
			m_State = FadeState.Fade_in_end;

		}else{

			// The red channel comes from param/256 at half opacity. The Sepia state has no Update
			// branch, so this colour stays until another command changes it.
			sprite.color = new Color( ( param[0] / 256f ), 0, 0, 0.5f );
			m_State = FadeState.Sepia;

		}
	}

	void Flash( object inparam )
	{
		int[] param = inparam as int[];
		
		GameObject light = GameObject.Find( "Sprite(Light)" );
		UISprite sprite = light.GetComponent( "UISprite" ) as UISprite;
		if( param[0] == 0 ){
			
			sprite.color = new Color( 0, 0, 0, 0 );
			m_State = FadeState.Fade_in_end;

		}else{

			m_MaxFrame = param[0];
			m_State = FadeState.Flash;
		}
	}
	

}
