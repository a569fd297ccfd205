/*
 * Loads and rebuilds a displayed character model at runtime, together with its animator
 * controller, voice list and accessory models attached to named locators. CreateCharacter and
 * CreateParts are coroutines. Each one first tears down any previous model by detaching and hiding
 * accessories, restoring the scale and rotation saved on the first load, and destroying the voice
 * object. It then starts a CommonResources load, waits for it, and reads the result with
 * GetObject, so each read depends on the load before it having finished. m_Enable, read by
 * IsCharacter, is set once a build completes, and CreateCharacter clears it at its start.
 * CharacterTransform is the per-prefab component supplying per-screen offsets, fit scale and the
 * animator controller name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterTransform : MonoBehaviour
{
    public Transform[] weaponTransforms;
    public Transform hitTransform;
    public string animControllerName;
    public bool cameraSettingOverride;
    public float CameraScale;

    [System.Serializable]
    public class DefaultData
    {
        public Vector3 pos = Vector3.zero;
        public float fitScale = 1.0f;
    }
    [SerializeField]
    public DefaultData[] m_DefPosList = new DefaultData[2];
    public Transform[] MypageHideTransform;
}

public class PainCharacterCore : MonoBehaviour
{
    public GameObject m_Model { get { return _Model; } }
    private GameObject _Model;
	public GameObject[] m_VisualModels { get { return _VisualModels; } }
	/// <summary>
	/// Accessory instances indexed by slot; allocated with 6 entries in CreateVisualParts, which
	/// covers idx + locIdx up to 5.
	/// </summary>
	private GameObject[] _VisualModels;

	//Character
    private PainVoiceList _VoiceList = null;
    private Animator m_Animator;

	/// <summary>
	/// Captured only when no model exists yet and restored before every rebuild, so each new model
	/// is placed against the same parent scale and rotation as the first.
	/// </summary>
	private Vector3 m_localScale;
	private Quaternion m_localRotation;
    private bool m_Enable;

    /// <summary>
    /// screenNo selects the CharacterTransform position and scale entry, visualName lists accessory
    /// names by slot, and iIsMypageIdle is written to the IdleMypage animator bool at the end.
    /// </summary>
    public IEnumerator CreateCharacter(string charaName, bool centerEnable = true, string[] visualName = null, string voiceName = null, int screenNo = 0, bool iIsMypageIdle = false )
    {
        m_Enable = false;
        if (_Model == null)
		{
			m_localScale = transform.localScale;
			m_localRotation = transform.localRotation;
		}
		else
		{
            if (_VisualModels != null)
            {
                for (int i = 0; i < _VisualModels.Length; i++)
                {
                    if (_VisualModels[i] == null)
                        continue;
                    // Accessories sit under locators inside the model, and destroying a GameObject
                    // destroys its children, so they are detached and hidden first to outlive the
                    // DestroyImmediate below.
                    _VisualModels[i].transform.parent = null;

					_VisualModels[i].SetActive( false );
                }
            }

			transform.localScale = m_localScale;
			transform.localRotation = m_localRotation;

            GameObject.DestroyImmediate(_Model);
            if (_VoiceList != null)
                GameObject.DestroyImmediate(_VoiceList.gameObject);
        }

        // The load runs on the system object's coroutine runner and is awaited here; GetObject on
        // the next line reads what this load produced.
        yield return CommonSys.GetSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetSystem(), "Prefabs/Character/" + charaName));
        _Model = CommonUtil.InstantiatePrefub(CommonResources.GetObject() as GameObject, charaName, this.transform);
        Debug.Log("キャラクタファイル: filename = " + charaName);

        // The component may be on the prefab root or on a descendant; one of the two must exist,
        // because charaTrans is dereferenced without a null check below.
        CharacterTransform charaTrans = _Model.GetComponent<CharacterTransform>();
        if (charaTrans == null)
        {
            charaTrans = _Model.GetComponentInChildren<CharacterTransform>();
        }
        _Model.transform.localPosition = Vector3.zero;
        _Model.transform.localRotation = Quaternion.identity;
		float fitScale = 1.0f;
        if (charaTrans.m_DefPosList.Length > screenNo)
        {
            fitScale = charaTrans.m_DefPosList[screenNo].fitScale;
        }
        _Model.transform.localScale = new Vector3( fitScale, fitScale, fitScale );
        if (centerEnable)
        {
            GameObject objCenter = CommonUtil.SearchGroupChild("PT_center", _Model.transform);
            // Moves the model so that its PT_center child lands on this object's origin; the model
            // must contain PT_center. This offset is in world units and is converted to local
            // units on the following lines.
            _Model.transform.localPosition = _Model.transform.position - objCenter.transform.position;
            Vector3 offsetPos = Vector3.zero;
            Vector3 screenRate = Vector3.one;
            if (charaTrans.m_DefPosList.Length > screenNo)
            {
                offsetPos = charaTrans.m_DefPosList[screenNo].pos;

                PainSys painSys = CommonSys.GetSystem() as PainSys;
                if (painSys != null)
                {
                    GameObject camera3D = CommonUtil.SearchGroupChild("3DCamera", painSys.transform);
                    if (camera3D != null)
                    {
                        screenRate = camera3D.transform.localScale;
                    }
                }
            }
            // Divides the world offset by this object's scale and the 3D camera's scale, then adds
            // the per-screen offset. For example, an offset y of -2 with a parent scale y of 2 and
            // a camera scale y of 1 gives -1, and a screen offset y of 0.5 makes it -0.5.
            _Model.transform.localPosition = new Vector3(_Model.transform.localPosition.x * (1.0f / transform.localScale.x) * (1.0f / screenRate.x) + offsetPos.x, _Model.transform.localPosition.y * (1.0f / transform.localScale.y) * (1.0f / screenRate.y) + offsetPos.y, _Model.transform.localPosition.z * (1.0f / transform.localScale.z) * (1.0f / screenRate.z) + offsetPos.z);
        }

        if (!string.IsNullOrEmpty(charaTrans.animControllerName))
        {
			m_Animator = _Model.GetComponent<Animator>();
			// The model root must carry an Animator; its controller is cleared while the named
			// controller loads and is then replaced by the loaded asset.
			m_Animator.runtimeAnimatorController = null;
            yield return CommonSys.GetSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetSystem(), "Animations/Controllers/" + charaTrans.animControllerName));
			m_Animator.runtimeAnimatorController = CommonResources.GetObject() as RuntimeAnimatorController;
        }

        if (voiceName != null)
        {
            yield return CommonSys.GetSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetSystem(), "Sounds/voice/" + voiceName + "/voiceList"));
            GameObject voiceObj = CommonUtil.InstantiatePrefub(CommonResources.GetObject() as GameObject, voiceName, this.transform);

            if (voiceObj != null)
            {
                _VoiceList = voiceObj.GetComponent<PainVoiceList>();
            }
        }

        // Accessories are attached only after the model and animator exist, because
        // CreateVisualParts searches _Model for locators.
        yield return CommonSys.GetSystem().StartCoroutine(CreateVisualParts(visualName, screenNo));
		m_Animator = _Model.GetComponent<Animator>();
		m_Animator.SetBool("IdleMypage", iIsMypageIdle);

        GameObject objShadow = CommonUtil.SearchGroupChild("ch_comnn_shadow", _Model.transform);
        if (objShadow != null)
        {
            objShadow.SetActive(false);
        }

		// GetComponentInChildren returns only the first Renderer, so only that renderer's
		// materials are tinted; reading Renderer.materials gives per-renderer material instances.
		SetMaterialColor(_Model, Color.white);

		debugLocatorCheck.AddComponrnt(_Model.transform);

		m_Enable = true;
    }

	/// <summary>
	/// 装備品を読み込む
	/// </summary>
	/// <param name="iName"></param>
	/// <param name="centerEnable"></param>
	/// <returns></returns>
	public IEnumerator CreateParts(string iName, bool centerEnable = true )
    {

		// Builds the model from the accessories folder instead of the character folder. It uses a
		// fixed fit scale of 1 and no per-screen offset, but still applies the camera scale, and
		// it does not clear m_Enable at its start.
		if( _Model == null )
		{
			m_localScale = transform.localScale;
			m_localRotation = transform.localRotation;
		}
		else
		{
			if( _VisualModels != null )
			{
				for(int i=0; i<_VisualModels.Length; i++)
				{
					if( _VisualModels[i] == null )
						continue;
					_VisualModels[i].transform.parent = null;
					_VisualModels[i].SetActive(false);
				}
			}

			transform.localScale = m_localScale;
			transform.localRotation = m_localRotation;

			GameObject.DestroyImmediate( _Model );
			if( _VoiceList != null )
				GameObject.DestroyImmediate( _VoiceList.gameObject );
		}

		yield return CommonSys.GetSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetSystem(), "Prefabs/accessories/" + iName));
		_Model = CommonUtil.InstantiatePrefub(CommonResources.GetObject() as GameObject, iName, this.transform);
		Debug.Log("アバターファイル: filename = " + iName);

		// A failed load ends the coroutine with _Model null and m_Enable unchanged.
		if( _Model == null )
		{
			yield break;
		}

		_Model.transform.localPosition = Vector3.zero;
		_Model.transform.localRotation = Quaternion.identity;
		float fitScale = 1.0f;
		_Model.transform.localScale = new Vector3( fitScale, fitScale, fitScale );

		//中央からのオフセット
		if( centerEnable )
		{
			GameObject objCenter = CommonUtil.SearchGroupChild("PT_center", _Model.transform);
			_Model.transform.localPosition = _Model.transform.position - objCenter.transform.position;

			Vector3 offsetPos = Vector3.zero;
			Vector3 screenRate = Vector3.one;

			PainSys painSys = CommonSys.GetSystem() as PainSys;
			if (painSys != null)
			{
				GameObject camera3D = CommonUtil.SearchGroupChild("3DCamera", painSys.transform);
				if (camera3D != null)
				{
					screenRate = camera3D.transform.localScale;
				}
			}
			_Model.transform.localPosition = new Vector3(
				_Model.transform.localPosition.x * (1.0f / transform.localScale.x) * (1.0f / screenRate.x) + offsetPos.x,
				_Model.transform.localPosition.y * (1.0f / transform.localScale.y) * (1.0f / screenRate.y) + offsetPos.y,
				_Model.transform.localPosition.z * (1.0f / transform.localScale.z) * (1.0f / screenRate.z) + offsetPos.z);
		}

		m_Enable = true;
	}

    /// <summary>
    /// マイページの状況でアニメーションさせる
    /// </summary>
    public void SetAnimationMypage()
    {
		// The Animator is fetched again on each call; with no model or no Animator, the call does
		// nothing.
		if( _Model != null )
		{
			m_Animator = _Model.GetComponent<Animator>();
			if( m_Animator != null )
			{
				m_Animator.SetBool("IdleMypage", true);
			}
		}
	}

    /// <summary>
	/// バトル画面でアニメーションさせる(デフォルト)
    /// </summary>
    public void UnsetAnimationMypage()
	{
		if( _Model != null )
		{
			m_Animator = _Model.GetComponent<Animator>();
			if( m_Animator != null )
			{
				m_Animator.SetBool("IdleMypage", false);
			}
		}
	}

	/// <summary>
	/// ビジュアルパーツの生成
	/// </summary>
	/// <param name="visualName"></param>
	/// <returns></returns>
    public IEnumerator CreateVisualParts(string[] visualName, int screenNo)
    {
        // Slots 0 to 4 each map to one locator name; entries that are null, empty or "0" are
        // skipped, as are indices above 4. A slot whose locator is not found in the model is left
        // as it is.
        if (visualName != null)
        {
            for (int idx = 0; idx < visualName.Length; idx++)
            {
                if (visualName[idx] == null || visualName[idx] == string.Empty || visualName[idx] == "0")
                    continue;

                string[] locator = new string[2];
                switch (idx)
                {
                    case 0:
                        locator[ 0 ] = "AC_head";
                        break;
                    case 1:
                        locator[ 0 ] = "AC_face";
                        break;
                    case 2:
                        locator[ 0 ] = "AC_neck";
                        break;
                    case 3:
                        locator[ 0 ] = "AC_back";
                        break;
                    case 4:
                        locator[ 0 ] = "AC_hip";
                        break;
                    default:
                        continue;
                }

                for (int locIdx = 0; locIdx < locator.Length; locIdx++)
                {
                    if (_VisualModels != null && _VisualModels[idx + locIdx] != null)
                    {
                        // Object.Destroy removes the old instance at the end of the frame, and the
                        // slot is then overwritten with the new instance.
                        UnityEngine.Object.Destroy(_VisualModels[idx + locIdx].gameObject);
                    }

                    if (locator[locIdx] == null)
                        continue;

                    GameObject objCenter = CommonUtil.SearchGroupChild(locator[locIdx], _Model.transform);
                    if (objCenter == null)
                        continue;
                    bool newEnable = false;

                    if (_VisualModels == null)
                    {
                        // Allocated lazily, only once a locator has actually been found.
                        _VisualModels = new GameObject[6];
                    }

                    yield return CommonSys.GetSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetSystem(), "Prefabs/accessories/" + visualName[idx]));
                    _VisualModels[idx + locIdx] = CommonUtil.InstantiatePrefub(CommonResources.GetObject() as GameObject, visualName[idx], objCenter.transform);
                    newEnable = true;

                    if (_VisualModels[idx + locIdx] != null)
                    {
                        PainFollowTransform visualFollow = _VisualModels[idx + locIdx].GetComponent<PainFollowTransform>();
                        if (objCenter != null && visualFollow != null)
                        {
                            CharacterTransform charaTrans = _Model.GetComponent<CharacterTransform>();
                            if (charaTrans == null)
                            {
                                charaTrans = _Model.GetComponentInChildren<CharacterTransform>();
                            }
                            float fitScale = 1.0f;
                            if (charaTrans.m_DefPosList.Length > screenNo)
                            {
                                fitScale = charaTrans.m_DefPosList[screenNo].fitScale;
                            }

                            // The follower receives the locator, this object's current local scale
                            // and the screen's fit scale, using the same fallback of 1 as
                            // CreateCharacter.
                            visualFollow.SetData(objCenter.transform, transform.localScale, fitScale);
                        }

                        _VisualModels[idx + locIdx].transform.localPosition = Vector3.zero;
                        _VisualModels[idx + locIdx].transform.localRotation = Quaternion.identity;
                        if (newEnable)
                        {
                            // The new part stays at zero scale for one frame, since yield return 1
                            // waits a frame in a Unity coroutine, before it is set to full scale
                            // and activated.
                            _VisualModels[idx + locIdx].transform.localScale = Vector3.zero;
                        }
                        yield return 1;
                        _VisualModels[idx + locIdx].transform.localScale = Vector3.one;

                        _VisualModels[idx + locIdx].gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    private void SetMaterialColor(GameObject obj, Color color)
    {
        Renderer render = obj.GetComponentInChildren<Renderer>();
        if (render != null)
        {
            if (render.materials != null)
            {
                foreach (Material mate in render.materials)
                    mate.color = color;
            }
        }
    }

	/// <summary>
	/// Returns the scale saved on the first load, not the current one.
	/// </summary>
	public Vector3 GetScale()
	{
		return m_localScale;
	}

	/// <summary>
	/// Moves this object but scales the model, so it requires a loaded _Model.
	/// </summary>
	public void SetTrans( Vector3 pos, Vector3 scale )
	{
		transform.localPosition = pos;
		_Model.transform.localScale = scale;
	}

    public bool IsCharacter()
    {
        // True only after a build has finished; CreateCharacter returns it to false for the
        // duration of a rebuild.
        return m_Enable;
    }

    /// <summary>
    /// ボイスを再生する
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int VoicePlay(PainVoiceList.VOICE_TYPE type, int no = -1)
    {
        if (_VoiceList != null)
        {
            // Plays with the volume from the option settings; returns 0 when no voice list was
            // loaded.
            return _VoiceList.Play(type, no, PainSys.GetOption().voiceVolume);
        }

        return 0;
    }

	/// <summary>
	/// モーションのリストを返す
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public float GetTouchMotionNo( PainVoiceList.VOICE_TYPE type, int no )
	{
		if( _VoiceList != null )
		{
			// Falls back to 0 when no voice list was loaded.
			return _VoiceList.GetMotionNo( type, no );
		}

		return 0f;
	}

    public Animator GetAnimator()
    {
        return m_Animator;
    }
}
