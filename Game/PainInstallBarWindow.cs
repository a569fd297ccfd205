/*
 * Shows install progress. Create finds the bar and two count labels among the children by name
 * when Awake runs, and keeps them for later use. SetData writes the current and total file counts,
 * and SetProgress moves the bar.
 */
using UnityEngine;

public class PainInstallBarWindow : WindowBaseUI {
	
	private UILabel   m_uiFileMax = null;
	private UILabel   m_uiFileNum = null;
	private UISlider  m_uiBar     = null;

	public override void Awake()
	{
		base.Awake();
		Create();
    }
	
	public void Create()
	{
		GameObject obj;
		
		obj = CommonUtil.SearchGroupChild ("objProgress_Bar", base.transform, 0) as GameObject;
		m_uiBar = obj.GetComponent<UISlider>();
		
		obj = CommonUtil.SearchGroupChild ("objLabel_file_max", base.transform, 0) as GameObject;
		m_uiFileMax = obj.GetComponent<UILabel>();
		
		obj = CommonUtil.SearchGroupChild ("objLabel_file_present", base.transform, 0) as GameObject;
		m_uiFileNum = obj.GetComponent<UILabel>();
	}

	public void SetData( int fileNum, int fileMax, float rate )
	{
		m_uiFileNum.text = fileNum.ToString();
		m_uiFileMax.text = fileMax.ToString();
	}
	
	public void SetProgress( float rate )
	{
		// The rate goes straight into sliderValue, for example 0.5 for half done, and is not
		// clamped here.
		m_uiBar.sliderValue = rate;
	}
}
