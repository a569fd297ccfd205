/*
 * Plays the ADV script of one history entry: play_adv configures the scene singleton with the
 * entry's file, enables skipping and sets History as the return scene, then switches to the ADV
 * scene and stops the BGM.
 */
using UnityEngine;

/// <summary>
/// Adv item class.
/// </summary>
public class PainADVItem : MonoBehaviour
{
	private PainHistoryElement _historyData;
	public PainHistoryElement historyData{ get{ return _historyData; } set{ _historyData = value; } }

	/// <summary>
	/// Adv reproduction request
	/// </summary>
	public void play_adv()
	{
		// If historyData is unset, nothing is played and only a log line is written.
		if( historyData != null )
		{
			var mADV = GameObject.Find("Singleton").GetComponent("ADVModeSingleton") as ADVModeSingleton;
			mADV.Filename = "ADV/" + historyData.advFileName;
			mADV.IsSkipEnable = true;

			mADV.ReturnScene = "History";

			var sys = CommonSys.GetSystem ( ) as PainSys;
			sys.ChangeScene("ADV", null, true, false);
			CommonSys.StopBGM();
		}
		else
		{
			Debug.Log("historyData is null.");
		}
	}

	public int no = 1;
}
