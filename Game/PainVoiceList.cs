/*
 * Plays character voice clips on the attached AudioSource, taking them from situation lists set in
 * the Inspector. Play maps a VOICE_TYPE to its VoiceData array. It takes the given index, or draws
 * a weighted one through GetRandNo, and checks it against the array length. It then stores the
 * entry's clip in audio.clip and plays it at the entry volume times the caller's volume. The index
 * it returns can be passed back with the same type to GetMotionNo to read that entry's motion
 * number.
 */
using UnityEngine;

/// <summary>
/// ボイスリスト　必ずAudioSourceにアタッチすること
/// </summary>
[RequireComponent (typeof (AudioSource))]
public class PainVoiceList : MonoBehaviour {
	
	/// <summary>
	/// ボイスタイプ
	/// </summary>
	public enum VOICE_TYPE{
		/// <summary>
		/// Each member selects one VoiceData array in both Play and GetMotionNo. A member without a
		/// case in Play sets no clip, so Play replays whatever is already in audio.clip and returns
		/// no as given.
		/// </summary>
		BATTLE_START,
		BATTLE_ATK1,
		BATTLE_ATK2,
		BATTLE_ATK3,
		BATTLE_DMG,
		BATTLE_DOWN,
		BATTLE_AVOID,
		BATTLE_ATKSKILL,
		BATTLE_BUFFSKILL,
		BATTLE_DEBUFFSKILL,
		BATTLE_CRISIS,
		BATTLE_WIN,
		BATTLE_LOSE,
		BATTLE_SPSKILL_CUTIN,
		BATTLE_SPSKILL1,
		BATTLE_AVOID_TAKEBACK,
		TOUCH,
	};
	
	/// <summary>
	/// ボイスデータ
	/// </summary>
	[System.Serializable]
	public class VoiceData
	{
        /// <summary>
        /// A null clip passes the index check but plays nothing, and Play still returns the index.
        /// </summary>
        public AudioClip m_Clip;
        /// <summary>
        /// GetMotionNo returns this value unchanged for the same type and index.
        /// </summary>
        public float m_TouchMotionNo;		//タッチ時のモーション番号
        /// <summary>
        /// Multiplied by Play's volume argument: 0.8 here with volume 0.5 plays at 0.4.
        /// </summary>
        public float m_Volume = 1.0f;		//音量調整
		/// <summary>
		/// Weight in percent for GetRandNo. Entries are summed in order against a random value from
		/// 0 to 100, so if every entry keeps the default 100, the first entry is always picked.
		/// </summary>
		public float m_ProbabilityPar=100.0f;
	};
	
	/// <summary>
	/// Each array is the pool for one VOICE_TYPE. Play and GetMotionNo index these arrays with no
	/// null check, so every list they reach must be assigned.
	/// </summary>
	[SerializeField]
	public VoiceData[] m_BtlStartVoiceList;
	[SerializeField]
	public VoiceData[] m_BtlAtk1VoiceList;
	[SerializeField]
	public VoiceData[] m_BtlAtk2VoiceList;
	[SerializeField]
	public VoiceData[] m_BtlAtk3VoiceList;
	[SerializeField]
	public VoiceData[] m_BtlDmgVoiceList;
	[SerializeField]
	public VoiceData[] m_BtlDownVoiceList;
	[SerializeField]
	public VoiceData[] m_BtlAvoidVoiceList;
	[SerializeField]
	public VoiceData[] m_BtlAtkSkillVoiceList;
	[SerializeField]
	public VoiceData[] m_BtlBuffSkillVoiceList;
	[SerializeField]
	public VoiceData[] m_BtlDebuffSkillVoiceList;
	[SerializeField]
	public VoiceData[] m_BtlCrisisVoiceList;
	[SerializeField]
	public VoiceData[] m_BtlWinVoiceList;
	[SerializeField]
	public VoiceData[] m_BtlLoseVoiceList;
	[SerializeField]
	public VoiceData[] m_BtlSpSkillCutinVoiceList;
	[SerializeField]
	public VoiceData[] m_BtlSpSkill1VoiceList;
	[SerializeField]
	public VoiceData[] m_BtlAvoidTakeBackVoiceList;
	[SerializeField]
	public VoiceData[] m_TouchVoiceList;
	
	
	/// <summary>
	/// ボイスの再生
	/// </summary>
	/// <returns>
	/// ボイスNo
	/// </returns>
	/// <param name='type'>
	/// ボイスタイプ
	/// </param>
	/// <param name='no'>
	/// 再生するボイスの番号　指定しない場合はランダム
	/// </param>
	/// 
	/// <param name='volume'>
	/// 音量(0~1)
	/// </param>
	public int Play(VOICE_TYPE type,int no = -1,float volume = 1.0f)
	{
		//ボイスが設定されている場合は停止する
		if(null != audio.clip)
		{
			//常に再生キャンセルする
			audio.Stop();
		}
		
		// Each case overwrites this with the chosen entry's m_Volume before the final PlayOneShot.
		float volumePar = 1.0f;
		switch(type)
		{
		// Every case follows the same steps. A negative no is replaced by a weighted draw. An
		// index at or past the array end logs and returns -1. Otherwise the entry's clip and
		// volume are loaded. For an empty array, GetRandNo returns 0, and since 0 <= 0 it goes to
		// the -1 return.
		case VOICE_TYPE.BATTLE_START:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlStartVoiceList);
		    }
			// Only the upper bound is checked here, because any negative input was already
			// replaced by GetRandNo's result, which is never below 0.
			if(m_BtlStartVoiceList.Length <= no)
			{
				Debug.Log("m_BtlStartVoiceList No error!!!");
				// The voice was already stopped above, so a rejected index still silences the
				// current voice and leaves its clip in audio.clip.
				return -1;
			}
			audio.clip = m_BtlStartVoiceList[no].m_Clip;
			volumePar = m_BtlStartVoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_ATK1:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlAtk1VoiceList);
		    }
			if(m_BtlAtk1VoiceList.Length <= no)
			{
				Debug.Log("m_BtlAtk1VoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlAtk1VoiceList[no].m_Clip;
			volumePar = m_BtlAtk1VoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_ATK2:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlAtk2VoiceList);
		    }
			if(m_BtlAtk2VoiceList.Length <= no)
			{
				Debug.Log("m_BtlAtk2VoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlAtk2VoiceList[no].m_Clip;
			volumePar = m_BtlAtk2VoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_ATK3:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlAtk3VoiceList);
		    }
			if(m_BtlAtk3VoiceList.Length <= no)
			{
				Debug.Log("m_BtlAtk3VoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlAtk3VoiceList[no].m_Clip;
			volumePar = m_BtlAtk3VoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_DMG:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlDmgVoiceList);
		    }
			if(m_BtlDmgVoiceList.Length <= no)
			{
				Debug.Log("m_BtlDmgVoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlDmgVoiceList[no].m_Clip;
			volumePar = m_BtlDmgVoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_DOWN:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlDownVoiceList);
		    }
			if(m_BtlDownVoiceList.Length <= no)
			{
				Debug.Log("m_BtlDownVoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlDownVoiceList[no].m_Clip;
			volumePar = m_BtlDownVoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_AVOID:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlAvoidVoiceList);
		    }
			if(m_BtlAvoidVoiceList.Length <= no)
			{
				Debug.Log("m_BtlAvoidVoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlAvoidVoiceList[no].m_Clip;
			volumePar = m_BtlAvoidVoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_ATKSKILL:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlAtkSkillVoiceList);
		    }
			if(m_BtlAtkSkillVoiceList.Length <= no)
			{
				Debug.Log("m_BtlAtkSkillVoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlAtkSkillVoiceList[no].m_Clip;
			volumePar = m_BtlAtkSkillVoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_BUFFSKILL:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlBuffSkillVoiceList);
		    }
			if(m_BtlBuffSkillVoiceList.Length <= no)
			{
				Debug.Log("m_BtlBuffSkillVoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlBuffSkillVoiceList[no].m_Clip;
			volumePar = m_BtlBuffSkillVoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_DEBUFFSKILL:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlDebuffSkillVoiceList);
		    }
			if(m_BtlDebuffSkillVoiceList.Length <= no)
			{
				Debug.Log("m_BtlDebuffSkillVoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlDebuffSkillVoiceList[no].m_Clip;
			volumePar = m_BtlDebuffSkillVoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_CRISIS:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlCrisisVoiceList);
		    }
			if(m_BtlCrisisVoiceList.Length <= no)
			{
				Debug.Log("m_BtlCrisisVoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlCrisisVoiceList[no].m_Clip;
			volumePar = m_BtlCrisisVoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_WIN:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlWinVoiceList);
			}
			if(m_BtlWinVoiceList.Length <= no)
			{
				Debug.Log("m_BtlWinVoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlWinVoiceList[no].m_Clip;
			volumePar = m_BtlWinVoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_LOSE:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlLoseVoiceList);
		    }
			if(m_BtlLoseVoiceList.Length <= no)
			{
				Debug.Log("m_BtlLoseVoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlLoseVoiceList[no].m_Clip;
			volumePar = m_BtlLoseVoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_SPSKILL_CUTIN:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlSpSkillCutinVoiceList);
		    }
			if(m_BtlSpSkillCutinVoiceList.Length <= no)
			{
				Debug.Log("m_BtlSpSkillCutinVoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlSpSkillCutinVoiceList[no].m_Clip;
			volumePar = m_BtlSpSkillCutinVoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_SPSKILL1:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlSpSkill1VoiceList);
		    }
			if(m_BtlSpSkill1VoiceList.Length <= no)
			{
				Debug.Log("m_BtlSpSkill1VoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlSpSkill1VoiceList[no].m_Clip;
			volumePar = m_BtlSpSkill1VoiceList[no].m_Volume;
			break;
		case VOICE_TYPE.BATTLE_AVOID_TAKEBACK:
		    if(no < 0)
		    {
                no = GetRandNo(m_BtlAvoidTakeBackVoiceList);
		    }
			if(m_BtlAvoidTakeBackVoiceList.Length <= no)
			{
				Debug.Log("m_BtlAvoidTakeBackVoiceList No error!!!");
				return -1;
			}
			audio.clip = m_BtlAvoidTakeBackVoiceList[no].m_Clip;
			volumePar = m_BtlAvoidTakeBackVoiceList[no].m_Volume;
			break;
		// Touch voices follow the same steps; their m_TouchMotionNo is what GetMotionNo reads for
		// TOUCH.
		case VOICE_TYPE.TOUCH:
		    if(no < 0)
		    {
                no = GetRandNo(m_TouchVoiceList);
		    }
			if(m_TouchVoiceList.Length <= no)
			{
				Debug.Log("m_TouchVoiceList No error!!!");
				return -1;
			}
			audio.clip = m_TouchVoiceList[no].m_Clip;
			volumePar = m_TouchVoiceList[no].m_Volume;
			break;
		}
		
		//有効なボイスが存在する場合は再生
		if(null != audio.clip)
		{
			// audio.clip keeps this clip afterwards, which is why the next Play call runs Stop
			// first.
			audio.PlayOneShot(audio.clip,volumePar*volume);
		}
		
		// Returns the index actually used, including one drawn at random, so the caller can pass
		// it to GetMotionNo.
		return no;
	}
	
	/// <summary>
	/// 確率からボイスの番号をランダムで取得する
	/// </summary>
	/// <returns>
	/// ランダム番号
	/// </returns>
	/// <param name='list'>
	/// チェックするボイスリスト
	/// </param>
	private int GetRandNo(VoiceData[] list)
	{
		//０～１００の値を取得させる
		float percentageRand = Random.Range(0f, 100f);
		// Running total of the weights of the entries checked so far.
		float stockedRand = 0;
		
		// Example: with weights 30 and 70, a draw of 45 passes 30 and stops at 100, returning 1. A
		// draw of 20 returns 0.
		for(int i = 0;i < list.Length;++i)
		{
			//今回の比較したい確率値を加算する
			//確率を保持　変動しない確率値なのでそのままの確率値を保持しておく
			stockedRand += list[i].m_ProbabilityPar;
			
			//累積した確率値以下の場合はこの番号
			if(percentageRand <= stockedRand)
			{
				return i;
			}
		}
		
		// Reached when the draw is above the sum of all weights (for example 90 against weights 40
		// and 30) or when the list is empty. Both cases fall back to index 0.
		return 0;
	}
	
	/// <summary>
	/// Motionの番号を取得する タッチ系はこちらに分岐する
	/// 戦闘中はモーション番号を判別できないのでほかのタイプのモーション番号を取得する
	/// </summary>
	/// <returns>
	/// The motion no.
	/// </returns>
	/// <param name='type'>
	/// Type.
	/// </param>
	/// <param name='no'>
	/// No.
	/// </param>
	public float GetMotionNo(VOICE_TYPE type,int no)
	{
		// Reads the entry with no range or null check. no must therefore be a valid index for that
		// type's array, such as a non-negative result of Play for the same type.
		switch(type)
		{
		case VOICE_TYPE.BATTLE_START:
			return m_BtlStartVoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_ATK1:
			return m_BtlAtk1VoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_ATK2:
			return m_BtlAtk2VoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_ATK3:
			return m_BtlAtk3VoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_DMG:
			return m_BtlDmgVoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_DOWN:
			return m_BtlDownVoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_AVOID:
			return m_BtlAvoidVoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_ATKSKILL:
			return m_BtlAtkSkillVoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_BUFFSKILL:
			return m_BtlBuffSkillVoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_DEBUFFSKILL:
			return m_BtlDebuffSkillVoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_CRISIS:
			return m_BtlCrisisVoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_WIN:
			return m_BtlWinVoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_LOSE:
			return m_BtlLoseVoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_SPSKILL_CUTIN:
			return m_BtlSpSkillCutinVoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_SPSKILL1:
			return m_BtlSpSkill1VoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.BATTLE_AVOID_TAKEBACK:
			return m_BtlAvoidTakeBackVoiceList[no].m_TouchMotionNo;
		case VOICE_TYPE.TOUCH:
			return m_TouchVoiceList[no].m_TouchMotionNo;
		}
		
		// Reached only for a value outside the VOICE_TYPE members, since each member has its own
		// case.
		return 0;
	}
	
}
