using UnityEngine;

/// <summary>
/// Event list class.
/// </summary>
public class PainADVList : WindowBaseUI
{
	private PainListScroll m_List;
	PainHistoryElement[]	histories;

	public override void Awake()
	{
		base.Awake ();

		Create ();
	}

	/// <summary>
	/// Create this instance.
	/// </summary>
	public void Create()
	{
		m_List = base.gameObject.GetComponent<PainListScroll> ();
	}

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="elements">Elements.</param>
	public void SetData( PainHistoryElement[] elements)
	{
		histories = elements;
		// A null array is treated as an empty list, so the scroll shows no rows.
		m_List.dataMaxNum = (histories != null)? histories.Length : 0;
		m_List.SetData ( SetDataFunc, false );
	}

	/// <summary>
	/// Sets the data func.
	/// </summary>
	/// <returns><c>true</c>, if this item was set a list, <c>false</c> otherwise.</returns>
	/// <param name="no">No.</param>
	/// <param name="obj">Object.</param>
	private bool SetDataFunc( int no, GameObject obj )
	{
		UILabel	pLabel	= obj.GetComponentInChildren<UILabel>();
		PainADVItem pADV = obj.GetComponentInChildren<PainADVItem>();
		
		pLabel.text = histories[no].title;
		// Each row's PainADVItem keeps its own element, so tapping the row replays that episode.
		pADV.no = no;
		
		// Set historical information as data for the button.
		pADV.historyData = histories[no];
		
		return true;
	}		
}
