/*
 * Holds a per-BGM volume and an optional sub clip name set in the inspector, looked up by index or
 * by name.
 */
using System;
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class CommonBGMList : MonoBehaviour {
	
	[SerializeField] 
	public BGMData[] m_BGMList;

	[Serializable]
	public class BGMData
	{
		public float m_Volume = 1.0f;
		public string m_Name = string.Empty;
		public string m_SubName = string.Empty;
	}


    /// <summary>
    /// Indexes at or past the end, and the default of -1, log a message and return 1.0; for
    /// example, with 3 entries, no = 3 gives 1.0.
    /// </summary>
    public float GetBGMVolume(int no = -1)
	{
		if (m_BGMList.Length <= no )
		{
			Debug.Log("BGM番号がありません。");
			return 1.0f;
		}
		
		if (no < 0 )
		{
			Debug.Log("BGM番号がマイナスです。");
			return 1.0f;
		}

		return (m_BGMList[no].m_Volume);
	}


	public float GetBGMVolume(string bgmName)
	{

		// The first entry with a matching name wins; unknown names give 1.0.
		foreach (var data in m_BGMList) {
			if (data.m_Name == bgmName) {
				Debug.Log ("BGM = " + bgmName + " : volume = " + data.m_Volume);
				return (data.m_Volume);
			}
		}

		return 1.0f;
	}

    public AudioClip GetSubClip( string bgmName)
    {
        foreach( var data in m_BGMList)
        {
            // Entries with an empty sub name are skipped; the first match is loaded from
            // Sounds/BGM, and null means there is none.
            if (data.m_Name == bgmName && 0 < data.m_SubName.Length)
            {
                return CommonResources.Load("Sounds/BGM/" + data.m_SubName, typeof(AudioClip)) as AudioClip;
            }
        }
        return null;
    }
}
