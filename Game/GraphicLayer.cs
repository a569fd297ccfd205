/*
 * Animates one picture layer, named "Sprite" plus a number, driven by ADV script commands sent
 * through SendMessage. The setters store a target rect, a target alpha or an effect together with
 * a frame count in m_DistFrame. Each frame, Update moves m_CurrentRect and m_CurrentAlpha toward
 * their targets, snaps to them when the count reaches 0, adds vibration and jump offsets, and
 * writes position, scale and tint to the transform and UITexture. CanselDirection applies the
 * targets at once.
 */
using UnityEngine;

public class GraphicLayer : MonoBehaviour
{
	private UITexture m_UITexture;
	private Texture m_Texture;

	private string m_anUISpriteName;

	public Rect m_CurrentRect;
	public Rect m_DistRect;
	public int m_DistFrame;
	public int m_MaxFrame;
	private Rect m_DefaultRect;

	private bool m_IsVibrate;
	private int m_VibrateX;
	private int m_VibrateY;

	private bool m_IsJump;
	private float m_JumpY;
	private float m_JumpVelocity;

	private float m_CurrentAlpha;
	private float m_DistAlpha;

	private float m_Lightness;

	// Use this for initialization
	void Awake()
	{
		m_DefaultRect = m_DistRect = m_CurrentRect = new Rect( 0, 0, 1, 1 );

	}
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( m_DistFrame > 0 ){
			// Each frame divides the remaining distance by the remaining frames, so motion is
			// linear: xMin moving from 0 to 100 over 4 frames steps by 25.
			float xMincount = ( m_DistRect.xMin - m_CurrentRect.xMin ) / m_DistFrame;
			float yMincount = ( m_DistRect.yMin - m_CurrentRect.yMin ) / m_DistFrame;
			float xMaxcount = ( m_DistRect.xMax - m_CurrentRect.xMax ) / m_DistFrame;
			float yMaxcount = ( m_DistRect.yMax - m_CurrentRect.yMax ) / m_DistFrame;
			
			m_CurrentRect.xMin += xMincount;
			m_CurrentRect.yMin += yMincount;
			m_CurrentRect.xMax += xMaxcount;
			m_CurrentRect.yMax += yMaxcount;
			
			float alphacount = ( m_DistAlpha - m_CurrentAlpha ) / m_DistFrame;
			m_CurrentAlpha += alphacount;
			
			m_DistFrame--;
			
			if( m_IsVibrate ){
				// The offset is drawn from about -V/2 to V/2; V = 10 gives -5 to 5. Vibration
				// shares m_DistFrame with moves and alpha fades and is cleared when that count
				// ends.
				m_CurrentRect.x += Random.value * m_VibrateX - m_VibrateX / 2;
				m_CurrentRect.y += Random.value * m_VibrateY - m_VibrateY / 2;
			}
		}else{

			//ここで指定位置にきっちり揃える
			m_CurrentRect = m_DistRect;
			m_VibrateX = 0;
			m_VibrateY = 0;
			m_IsVibrate = false;
			
			m_CurrentAlpha = m_DistAlpha;
		}


		if( m_IsJump ){
			
			m_JumpY += m_JumpVelocity;
			// A jump starts with a negative velocity, and gravity of 0.2 per frame pulls it back;
			// it ends once m_JumpY rises above 0. A height parameter of 10 gives a starting
			// velocity of -2.
			m_JumpVelocity += 0.2f;
			
			if( m_JumpY > 0 ){
				m_IsJump = false;
			}else{
				
				m_CurrentRect.y += m_JumpY;
			}
		}
		

		//UISpriteの配置
		//2Dで重なる場合を加味して奥にずらす
		string name = gameObject.name;
		// The layer number is read from the name after its six-letter "Sprite" prefix, so
		// "Sprite3" gives 3. Script y grows downward, which is why it is negated, offset by 210
		// and used for the z depth.
		int depth = int.Parse( name.Substring( 6 ) );
		float scale = GameObject.Find( "UI Root (2D)" ).transform.localScale.x;
		transform.localPosition = new Vector3( m_CurrentRect.xMin, -m_CurrentRect.yMin + 210, depth * scale + 50 );
		transform.localScale = new Vector3( m_CurrentRect.width, m_CurrentRect.height, 1 );

		UITexture texture = GetComponent( "UITexture" ) as UITexture;
		texture.color = new Color( m_Lightness, m_Lightness, m_Lightness, m_CurrentAlpha );
	}

	void SetGraph( object param )
	{
		string[] anParam = param as string[];
		if( anParam.Length == 0 ){
			m_CurrentRect = 
				m_DistRect =
					m_DefaultRect = new Rect( 0, 0, 1, 1 );
			return;
		}

		UITexture texture = GetComponent( "UITexture" ) as UITexture;

		if( m_Texture != null ){
			Destroy( m_Texture );
		}
		// The previous texture is destroyed before a fresh instance is created, so replacing a
		// picture frees the earlier copy.
		m_Texture =  Instantiate( CommonResources.Load( anParam[0], typeof( Texture ) ) ) as Texture;

		m_Lightness = 1;
		m_CurrentAlpha = m_DistAlpha = 1;
		texture.mainTexture = m_Texture;
		texture.color = new Color( m_Lightness, m_Lightness, m_Lightness, m_CurrentAlpha );

		transform.localScale = new Vector3( 720, 550, 1 );
		m_DefaultRect = new Rect( 0, 0, 720, 550 );
		( texture as UITexture ).transform.localScale = new Vector3( 720, 550, 1);
	}

	void SetMove( object param )
	{
		int[] anParam = param as int[];

		anParam[1] += 15;//UIのズレ。あとからならいいのでパラメータを増やさない

		// A frame count of 0 places the layer immediately; otherwise only the target is set and
		// Update moves the layer there.
		if( anParam[2] == 0 ){

			m_DefaultRect = 
				m_DistRect =
					m_CurrentRect = new Rect( anParam[0], anParam[1], 720, 550 );
			m_DistFrame = 0;
			m_MaxFrame = 0;

		}else{

			m_DefaultRect = 
				m_DistRect = new Rect( anParam[0], anParam[1], 720, 550 );
			m_DistFrame = anParam[2];
			m_MaxFrame = anParam[2];

		}
	}

	void SetZoom( object param )
	{
		int[] anParam = param as int[];

		// Scales the rect about the point (p0, p1) by p2 percent over p3 frames. With xMin 0, p0
		// 360 and 200%, x becomes (0-360)*2+360 = -360, and a width of 720 becomes 1440.
		float zoomx = ( m_CurrentRect.xMin - anParam[0] ) * anParam[2] / 100 + anParam[0];
		float zoomy = ( m_CurrentRect.yMin - anParam[1] ) * anParam[2] / 100 + anParam[1];
		float zoomw = m_CurrentRect.width * anParam[2] / 100;
		float zoomh = m_CurrentRect.height * anParam[2] / 100;

		m_DistRect = new Rect( zoomx, zoomy, zoomw, zoomh );
		m_DistFrame = 
			m_MaxFrame = anParam[3];
	}

	void SetVibrate( object param )
	{
		int[] anParam = param as int[];
		
		m_VibrateX = anParam[0];
		m_VibrateY = anParam[1];
		m_DistFrame = 
			m_MaxFrame = anParam[2];
		m_IsVibrate = true;
	}

	void Jump( object param )
	{
		int[] anParam = param as int[];
		
		m_IsJump = true;
		m_JumpY = 0;
		m_JumpVelocity = -( (float)anParam[0] / 5 );
	}

	void SetLightness( object param )
	{
		int[] anParam = param as int[];
		
		UITexture texture = GetComponent( "UITexture" ) as UITexture;
		// 256 gives full brightness 1.0, and 128 gives 0.5.
		m_Lightness = anParam[0] / 256f;
		texture.color = new Color( m_Lightness, m_Lightness, m_Lightness, m_CurrentAlpha );
	}

	void SetAlpha( object param )
	{
		int[] anParam = param as int[];

		m_DistAlpha = anParam[0] / 256f;
		// Alpha fades use the same m_DistFrame counter, so a pending move also advances while the
		// alpha changes; a count of 0 applies the new alpha at once.
		m_DistFrame = anParam[1];

		if( anParam[1] == 0 ){
			m_CurrentAlpha = m_DistAlpha;
		}

		UITexture texture = GetComponent( "UITexture" ) as UITexture;
		texture.color = new Color( m_Lightness, m_Lightness, m_Lightness, m_CurrentAlpha );
	}

	/// <summary>
	/// Ends every running effect and copies the target rect and alpha into the current ones. The
	/// next Update then draws the final state.
	/// </summary>
	public void CanselDirection( object param )
	{
		m_IsJump = false;
		m_IsVibrate = false;
		m_DistFrame = 0;
		m_CurrentRect = m_DistRect;
		m_CurrentAlpha = m_DistAlpha;
	}

}
