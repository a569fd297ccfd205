/*
 * Carries launch settings into the ADV scene across scene loads: a caller fills in the file,
 * player name, return scene and skip-button flag, and ADV.Start reads them from the object named
 * "Singleton". The name and return-scene getters store and return a default when no value was set.
 */
using UnityEngine;

public class ADVModeSingleton : MonoBehaviour
{
	private string m_Playername;
	private string m_ReturnScene;
	private string m_Filename = "ADV/script_ADV_0_1";
	private bool m_IsSkipEnable = true;

	public string Filename
	{
		get{
			return m_Filename;
		}
		set{
			m_Filename = value;
		}
	}

	public string Playername{
		get{
			if( m_Playername == null ){
				m_Playername = "お前";
			}
			return m_Playername;
		}
		set{
			m_Playername = value;
		}
	}

	public string ReturnScene{
		get{
			if( m_ReturnScene == null ){
				m_ReturnScene = "ScriptSelector";
			}
			return m_ReturnScene;
		}
		set{
			m_ReturnScene = value;
		}
	}

	public bool IsSkipEnable
	{
		get{
			return m_IsSkipEnable;
		}
		set{
			m_IsSkipEnable = value;
		}
	}

	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad( GameObject.Find( "Singleton" ) );
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
