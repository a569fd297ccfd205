/*
 * Holds an indexed table of sound-effect clips with per-clip volumes and plays them as one-shots
 * on the required AudioSource. CommonSys keeps one instance in a static field and forwards its SE
 * calls here.
 */
using UnityEngine;

/// <summary>
/// 共通SE
/// <summary>
[RequireComponent (typeof (AudioSource))]
public class CommonSEList : MonoBehaviour 
{
	[System.Serializable]
	public class SEData
	{
		public AudioClip	m_Clip;			// クリップ
		public float		m_Volume = 1.0f;	// 音量
	}
	
	[SerializeField] 
	public SEData[] m_SEList;
	
	/// <summary>
	/// 再生
	/// </summary>
	public void Play( int no, float vol = 1.0f, float pitch = 1.0f)
	{
		// An index past the end logs a message and a negative index returns silently. For an index
		// in range, the volume is clip volume times vol, so 0.8 times 0.5 gives 0.4.
		if( m_SEList.Length <= no )
		{
			Debug.Log( "SE番号がありません。" );
			return;
		}

		if( no < 0 )
		{
			return;
		}

		if( m_SEList[ no ].m_Clip != null )
		{
			audio.PlayOneShot( m_SEList[ no ].m_Clip, m_SEList[ no ].m_Volume * vol );
		}
	}
	
	/// <summary>
	/// データ
	/// </summary>
	public SEData GetSEData(int no)
	{
		if (m_SEList.Length <= no)
		{
			Debug.Log( "SE番号がありません。" );
			return null;
		}
		else if (no < 0)
		{
			return null;
		}
		
		return m_SEList[ no ];
	}
	
	/// <summary>
	/// 音量設定
	/// </summary>
	public void SetVolume( float volume )
	{
		// Sets the AudioSource volume, which scales every one-shot played through it.
		audio.volume = volume;
	}

	/// <summary>
	/// 音量取得
	/// </summary>
	public float GetVolume()
	{
		return audio.volume;
	}
	
	/// <summary>
	/// 再生中取得
	/// </summary>
	public bool IsPlaying()
	{
		return audio.isPlaying;
	}

	/// <summary>
	/// 名前Clipを検索
	/// </summary>
	public int SearchClipName( string refName )
	{
		for( int i = 0; i < m_SEList.Length; ++i )
		{
			if( m_SEList[ i ].m_Clip != null && m_SEList[ i ].m_Clip.name == refName )
			{
				return i;
			}
		}
		// Returns -1 when no clip has that name. When names are duplicated, the lowest index wins.
		return -1;
	}
}
