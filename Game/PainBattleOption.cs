/*
 * Drives the in-battle options window: guide, play style and camera toggles, volume and flick
 * sensitivity sliders, and close and retire buttons. Create loads the current option from PainSys,
 * wires each button's UIButtonMessage to a handler by name, and calls the handler that matches the
 * stored setting so the buttons start in the right state. Option handlers write to m_Option and
 * pass it to PainSys.SetOptionData right away, while the camera handlers call
 * PainSys.SetCameraType instead. PainSys.Save runs only when the window is left through cancel or
 * a confirmed retire, and leaving is reported through the function given to SetData.
 */
using System;
using UnityEngine;

public class PainBattleOption : WindowBaseUI
{
	private PainSys.OPTION m_Option = PainSys.OPTION.Off;

	private UISlider m_BGMSlider;
	private UISlider m_SESlider;
	private UISlider m_VoiceSlider;
	private UISlider m_FlickSlider;//<-- フリックの感度のスライダー
	private UILabel m_FlickLabel;//<-- フリックの感度の表示用

	//----

	private GameObject m_GuideObject;
	private UIImageButton m_GuideOn;
	private UIImageButton m_GuideOff;

	private GameObject m_VibrateObject;
	private UIImageButton m_VibrateOn;
	private UIImageButton m_VibrateOff;

	private GameObject m_PlayStyleObject;
	private UIImageButton m_PlayStyleAuto;
	private UIImageButton m_PlayStyleManual;

	private GameObject m_CameraTypeObject;
	private UIImageButton m_CameraTypeBend;
	private UIImageButton m_CameraTypeStraight;

	// 閉じた時に叩く関数
	private Func<bool, bool> m_CloseFunc = null;

	//----

	private CommonWindow m_CommonWindow = null;

	/// <summary>
	/// Earliest time at which SEVolumeChange may play its sample sound again; Create starts it at
	/// the current time.
	/// </summary>
	private float m_SETimer = 0;

	/// <summary>
	/// Minimum gap in seconds between sample sounds while the SE slider is being dragged.
	/// </summary>
	private float SE_TIME_INTERVAL = 0.05f;

	//========================================================================
	// メインコンポーネント

	public override void Awake()
	{
		base.Awake();
		Create();
	}

	//----------------------------------------------------------
	public void Create()
	{
		Transform _parent = transform;
		GameObject _obj;
		UIButtonMessage _button = null;
		// m_Option is read before any handler runs, since the initial handler calls below both
		// read and write it.
		m_Option = PainSys.GetOption();
		m_SETimer = Time.time;
		//============
		m_GuideObject = CommonUtil.SearchLinkObject("Button_switch_3", "linkButton_switch_3", _parent);
		if (m_GuideObject != null)
		{
			_obj = CommonUtil.SearchGroupChild("objImage Button_on", m_GuideObject.transform, 0);
			if (_obj != null)
			{
				_button = _obj.GetComponent<UIButtonMessage>();
				_button.target = this.gameObject;
				_button.functionName = "OnGuideOn";
				m_GuideOn = _obj.GetComponent<UIImageButton>();
			}
			_obj = CommonUtil.SearchGroupChild("objImage Button_off", m_GuideObject.transform, 0);
			if (_obj != null)
			{
				_button = _obj.GetComponent<UIButtonMessage>();
				_button.target = this.gameObject;
				_button.functionName = "OnGuideOff";
				m_GuideOff = _obj.GetComponent<UIImageButton>();
			}
			// Calling the handler instead of setting the buttons directly also writes the option
			// back through SetOptionData; any nonzero guide value counts as on.
			if (m_Option.guide != 0)
			{
				OnGuideOn();
			}
			else
			{
				OnGuideOff();
			}
		}

		m_VibrateObject = CommonUtil.SearchLinkObject("Button_switch_1", "linkButton_switch_1", _parent);
		if (m_VibrateObject != null)
		{
			// 使わないようにする。
			m_VibrateObject.SetActive(false);
		}

		// プレイモード
		m_PlayStyleObject = CommonUtil.SearchGroupChild("objPlaymode", _parent, 0);
		if (m_PlayStyleObject != null)
		{
			_obj = CommonUtil.SearchGroupChild("objImage Button_auto", m_PlayStyleObject.transform, 0);
			if (_obj != null)
			{
				_button = _obj.GetComponent<UIButtonMessage>();
				_button.target = this.gameObject;
				_button.functionName = "OnAuto";
				m_PlayStyleAuto = _obj.GetComponent<UIImageButton>();
			}
			_obj = CommonUtil.SearchGroupChild("objImage Button_manual", m_PlayStyleObject.transform, 0);
			if (_obj != null)
			{
				_button = _obj.GetComponent<UIButtonMessage>();
				_button.target = this.gameObject;
				_button.functionName = "OnManual";
				m_PlayStyleManual = _obj.GetComponent<UIImageButton>();
			}
			if (m_Option.IsManual())
			{
				OnManual();
			}
			else
			{
				OnAuto();
			}
		}

		// カメラの視点
		m_CameraTypeObject = CommonUtil.SearchGroupChild("objCameramode", _parent, 0);
		if (m_CameraTypeObject != null)
		{
			_obj = CommonUtil.SearchGroupChild("objImage Button_bend", m_CameraTypeObject.transform, 0);
			if (_obj != null)
			{
				_button = _obj.GetComponent<UIButtonMessage>();
				_button.target = this.gameObject;
				_button.functionName = "OnBend";
				m_CameraTypeBend = _obj.GetComponent<UIImageButton>();
			}
			_obj = CommonUtil.SearchGroupChild("objImage Button_straight", m_CameraTypeObject.transform, 0);
			if (_obj != null)
			{
				_button = _obj.GetComponent<UIButtonMessage>();
				_button.target = this.gameObject;
				_button.functionName = "OnStraight";
				m_CameraTypeStraight = _obj.GetComponent<UIImageButton>();
			}
			// This block runs after the play-style block, so a stored straight camera goes through
			// OnStraight and OnManual and overrides a saved auto play style.
			if (PainSys.GetCameraType() == PainSys.CAMERA_TYPE.Bend)
			{
				OnBend();
			}
			else
			{
				OnStraight();
			}
		}

		// スライダーのリンクを張る
		_obj = CommonUtil.SearchGroupChild("objSlider_BGM", _parent, 0);
		if (_obj != null)
		{
			m_BGMSlider = _obj.GetComponent<UISlider>();
			// The stored value is set before onValueChange is assigned, so this initial value does
			// not reach the handlers below.
			m_BGMSlider.sliderValue = m_Option.bgmVolume;
			m_BGMSlider.onValueChange = BGMVolumeChange;
		}
		_obj = CommonUtil.SearchGroupChild("objSlider_SE", _parent, 0);
		if (_obj != null)
		{
			m_SESlider = _obj.GetComponent<UISlider>();
			m_SESlider.sliderValue = m_Option.seVolume;
			m_SESlider.onValueChange = SEVolumeChange;
		}
		_obj = CommonUtil.SearchGroupChild("objSlider_VOICE", _parent, 0);
		if (_obj != null)
		{
			m_VoiceSlider = _obj.GetComponent<UISlider>();
			m_VoiceSlider.sliderValue = m_Option.voiceVolume;
			m_VoiceSlider.onValueChange = VoiceVolumeChange;
		}
		// フリック感度
		_obj = CommonUtil.SearchGroupChild("objSlider_FLICK_SENSITIVITY", _parent, 0);
		if (_obj != null)
		{
			m_FlickSlider = _obj.GetComponent<UISlider>();
			m_FlickSlider.sliderValue = m_Option.flickSensitivity;
			m_FlickSlider.onValueChange = FlickSensitivityChange;
			//-- *100したものを表示するラベル
			_obj = CommonUtil.SearchGroupChild("objtxt_flick_sensitivity_value", _parent, 0);
			if (_obj != null)
			{
				m_FlickLabel = _obj.GetComponent<UILabel>();
			}
		}

		// リンクの確認
		_obj = CommonUtil.SearchLinkObject("Button_close", "linkButton_close", _parent);
		if (_obj != null)
		{
			_button = _obj.GetComponent<UIButtonMessage>();
			_button.target = this.gameObject;
			_button.functionName = "OnCancel";
		}
		// The back button shares OnCancel with the close button above.
		_obj = CommonUtil.SearchGroupChild("objButton_back", _parent, 0);
		if (_obj != null)
		{
			_button = _obj.GetComponent<UIButtonMessage>();
			_button.target = this.gameObject;
			_button.functionName = "OnCancel";
		}
		_obj = CommonUtil.SearchGroupChild("objButton_retire", _parent, 0);
		if (_obj != null)
		{
			_button = _obj.GetComponent<UIButtonMessage>();
			_button.target = this.gameObject;
			_button.functionName = "OnRetire";
		}
	}

	// アクティブにした場合
	public void SetData(Func<bool, bool> func)
	{
		// The function is called with false on cancel and with true on a confirmed retire; this
		// class never closes itself, so closing is up to that function.
		m_CloseFunc = func;
	}

	// ----------

	public void OnGuideOn()
	{
		// The button for the active setting is disabled and the other one enabled, so the disabled
		// button marks the current choice; the same pattern holds for each pair below.
		if (m_GuideOn != null)
		{
			m_GuideOn.isEnabled = false;
		}
		if (m_GuideOff != null)
		{
			m_GuideOff.isEnabled = true;
		}
		m_Option.guide = 1;
		PainSys.SetOptionData(m_Option);
	}
	public void OnGuideOff()
	{
		if (m_GuideOn != null)
		{
			m_GuideOn.isEnabled = true;
		}
		if (m_GuideOff != null)
		{
			m_GuideOff.isEnabled = false;
		}
		m_Option.guide = 0;
		PainSys.SetOptionData(m_Option);
	}

	/// <summary>
	/// The vibration handlers follow the same pattern, and each null check lets them run even when
	/// the buttons were not found.
	/// </summary>
	public void OnVibraOn()
	{
		if (m_VibrateOn != null)
		{
			m_VibrateOn.isEnabled = false;
		}
		if (m_VibrateOff != null)
		{
			m_VibrateOff.isEnabled = true;
		}
		m_Option.vibration = 1;
		PainSys.SetOptionData(m_Option);
	}

	public void OnVibraOff()
	{
		if (m_VibrateOn != null)
		{
			m_VibrateOn.isEnabled = true;
		}
		if (m_VibrateOff != null)
		{
			m_VibrateOff.isEnabled = false;
		}
		m_Option.vibration = 0;
		PainSys.SetOptionData(m_Option);
	}

	public void OnAuto()
	{
		if (m_PlayStyleAuto != null)
		{
			m_PlayStyleAuto.isEnabled = false;
		}
		if (m_PlayStyleManual != null)
		{
			m_PlayStyleManual.isEnabled = true;
		}
		m_Option.Auto();
		PainSys.SetOptionData(m_Option);
	}

	public void OnManual()
	{
		if (m_PlayStyleAuto != null)
		{
			m_PlayStyleAuto.isEnabled = true;
		}
		if (m_PlayStyleManual != null)
		{
			m_PlayStyleManual.isEnabled = false;
		}
		m_Option.Manual();
		PainSys.SetOptionData(m_Option);
	}

	public void OnBend()
	{
		if (m_CameraTypeBend != null)
		{
			m_CameraTypeBend.isEnabled = false;
		}
		if (m_CameraTypeStraight != null)
		{
			m_CameraTypeStraight.isEnabled = true;
		}
		// Camera type goes through PainSys.SetCameraType and is not part of m_Option.
		PainSys.SetCameraType(PainSys.CAMERA_TYPE.Bend);
	}

	public void OnStraight()
	{
		if (m_CameraTypeBend != null)
		{
			m_CameraTypeBend.isEnabled = true;
		}
		if (m_CameraTypeStraight != null)
		{
			m_CameraTypeStraight.isEnabled = false;
		}
		// Choosing the straight camera also switches play style to manual, and the play-style
		// buttons are updated to match.
		OnManual();
		PainSys.SetCameraType(PainSys.CAMERA_TYPE.Straight);
	}


	//-----------------------------------------------
	// キャンセルボタンを押したときのメッセージ(Closeにていくように)
	public void OnCancel()
	{
		// Saving comes before the callback and runs even when no callback was set.
		PainSys.SetOptionData(m_Option);
		PainSys.Save();
		if (m_CloseFunc != null)
		{
			m_CloseFunc(false);
		}
	}

	//-----------------------------------------------
	// リタイアボタンを押したときのメッセージ(Closeにていくように)
	public void OnRetire()
	{
		// The two-button confirmation dialog is built once and kept in m_CommonWindow, and later
		// presses call Open on it.
		if (m_CommonWindow == null)
		{
			string _main = PainSys.GetText("Battle", 140410);
			m_CommonWindow = CommonUtil.CreateCommonWindow(
					m_CommonWindow,
					transform.parent,
					_main,
					CommonWindow.BTN_TYPE.TWO,
					OnClickDialogueButton
				);
		}
		else
		{
			m_CommonWindow.Open();
		}
	}
	//----------------------------------
	// 選択肢ボタンを押したときの返却値
	// 続行する場合は　１
	// 取りやめる場合は　２
	private bool OnClickDialogueButton(GameObject gmo, int no)
	{
		// OKなら
		if (no == 1)
		{
			// Only button 1 saves and reports true; any other button just closes the dialog and
			// leaves the options window open.
			PainSys.SetOptionData(m_Option);
			PainSys.Save();
			if (m_CloseFunc != null)
			{
				m_CloseFunc(true);
			}
		}
		else
		{
			// 閉じるだけ許可する
		}
		m_CommonWindow.Close();
		return true;
	}

	//==============================================
	private void BGMVolumeChange(float value)
	{
		m_Option.bgmVolume = value;
		// BGM volume is applied at once through CommonSys, so the change is heard while dragging.
		CommonSys.DirectVolumeChange(value);
		PainSys.SetOptionData(m_Option);
	}

	private void SEVolumeChange(float value)
	{
		m_Option.seVolume = value;
		CommonSys.VolumeSE(value);
		// A sample sound plays only when none is playing and the interval has passed: after a play
		// at 10.00 s, the next one is allowed after 10.05 s.
		if (CommonSys.IsPlayingSE() == false && m_SETimer < Time.time)
		{
			CommonSys.PlaySE(1, 1, 1);
			m_SETimer = Time.time + SE_TIME_INTERVAL;
		}
		PainSys.SetOptionData(m_Option);
	}
	private void VoiceVolumeChange(float value)
	{
		// Voice volume is only stored here; nothing in this class applies it to playback.
		m_Option.voiceVolume = value;
		PainSys.SetOptionData(m_Option);
	}

	//-----------------------------------------------
	// フリックの感度が変更された時にコールバックで呼ばれるハンドラ
	private void FlickSensitivityChange(float value)
	{
		//-- スライダーの値を*100してラベルに表示する。
		m_FlickLabel.text = (value * 100).ToString("F0");

		// The label shows the value times 100 with no decimals, so 0.42 shows as 42, while the raw
		// 0 to 1 slider value is what gets stored.
		m_Option.flickSensitivity = value;
		PainSys.SetOptionData(m_Option);
	}
}
