/*
 * Supplies the formation list scroll with its data. Awake reads the formation array from
 * PainSys.r_battleData, sets the row count from its length and registers createFormationList,
 * which fills row no from formationData[no].
 */
using UnityEngine;

public class PainParentsListForFormation : MonoBehaviour
{
	private PainListScroll formationListScroll;
	
	// *******************************************************************************
	// ***** FormationListに何パターンかあるので、それに対応したデータのセットを行う *****
	// *******************************************************************************
	private painFormationData[] formationData;

	
	// Use this for initialization
	private void Awake() {
		formationListScroll = this.gameObject.GetComponent<PainListScroll>();
		
		formationData = PainSys.r_battleData.formationInfo;
		// Null or empty formation data sets the row count to 0.
		if (formationData != null && formationData.Length > 0) {
			formationListScroll.dataMaxNum = formationData.Length;
		}
		else {
			formationListScroll.dataMaxNum = 0;
		}
		formationListScroll.ResetFunc(this.createFormationList);
	}
	
	public bool createFormationList(int no, GameObject obj)
	{
		// The row index is used directly as the array index, so it must stay within the row count
		// set in Awake.
		obj.GetComponent<PainFormationLabelGetter>().SetFormationThumbiconObjectsComponent(no, formationData[no], obj);
		return true;
	}
}
