/*
 * Shows the post-battle result window. SetData takes the battle result, works out where the
 * experience bar starts and ends, fills the item icons, clear panels and level-up messages, and
 * arms an ether bonus count-up. Update then animates the bar frame by frame through the FIRST,
 * BETWEEN, LAST and FINAL phases, playing a level-up effect at each level crossed, and ticks the
 * bonus into the ether label. The decide button first calls OnSkip, which jumps to FINAL and pays
 * out the rest of the bonus, and is then rewired to OnOK. OnOK either closes the window and
 * invokes the caller's callback, shows a task-complete panel, or first asks the server about the
 * helper friend.
 */
using System;
using UnityEngine;
using System.Collections;

public class PainBattleResult : WindowBaseUI
{
	/// <summary>
	/// Sound effect number passed to CommonSys.PlaySE each time a level-up animation starts.
	/// </summary>
	const int PLAY_SE_NO_LEVEL_UP = 42;
	//Window.
	public GameObject	m_PanelClear;
	public GameObject	m_PanelAreaClear;

	public UILabel	m_ItemGetTitle;

	public Animation[]	m_IconAnimations;

	//Text.
	public UILabel	m_ExpLabel;
	public UILabel	m_MoneyLabel;

	//Slider.
	public UISlider	m_Slider;

	//Level Up.
	public GameObject		m_MessageGroupObject;
	public GameObject[]		m_MessageObject;
	public float			messageInterval = 0.25f;
	private UILabel[]		m_MessageLabel;

	/// <summary>
	/// Pool of five level-up effect instances. LevelUp fills empty slots lazily and plays the first
	/// idle one, so up to five effects can overlap.
	/// </summary>
	private Animation[]	m_LevelUpAnimation = new Animation[5];

	public GameObject    m_ShareButton;

	public UILabel	m_AddMoneyRateLabel;
	public UILabel	m_AddMoneyValueLabel;

	public AnimationClip	m_AddMoneyAnimation;

	private PainMsgpackSerializer		m_Requester = null;

	//Dialog.
	private CommonWindow m_CommonWindow = null;

	/// <summary>
	/// Three thumbnail slots found by name in Create. SetData fills one slot per obtained item, by
	/// index.
	/// </summary>
	private painThumbiconWindow[]	m_ThumbIcons;

	/// <summary>
	/// Result data from SetData. Update does nothing while this is null, and SetData assigns it
	/// last, after every derived field is set.
	/// </summary>
	painBattleResult_GetData	m_SetData = null;
	/// <summary>
	/// Callback run once the window is done, either after Close or on a failed friend lookup.
	/// </summary>
	private Func<bool> m_ClickFunc = null;

	//Exp.
	private int			m_LevelTo;
	/// <summary>
	/// Level currently shown by the animation, incremented each time the bar wraps.
	/// </summary>
	private int			m_DispLevel;

	/// <summary>
	/// Bar fill for the FIRST and LAST phases, as a fraction of the current level's experience
	/// band.
	/// </summary>
	private float		m_ExpRatio;
	private float		m_ExpRatioTo;
	private ulong		m_ExpTo;
	private float 		m_ExpRate;
	/// <summary>
	/// Fill for intermediate levels in BETWEEN, which runs from 0 to 1 with no real experience
	/// values behind it.
	/// </summary>
	private float		m_DummyRatio;

	/// <summary>
	/// Experience bounds of the level the bar ends in, used to compute the LAST-phase target.
	/// </summary>
	private ulong		m_AfterExpFrom;
	private ulong		m_AfterExpTo;

	/// <summary>
	/// Bonus ether still to be paid out by AddEtherBonusProcess; it counts down to 0.
	/// </summary>
	public int			m_AddMoneyValue;
	private int			m_AddEther;
	/// <summary>
	/// Ether added per frame while the bonus counts up.
	/// </summary>
	private int			m_ClipAddEther;
	public bool			m_AddMoneyFlg = false;
	/// <summary>
	/// Bar step per frame, so a full band takes 21 frames.
	/// </summary>
	private float		CONST_RATE = (1.0f / 21.0f);

	//Phase.
	enum LocalPhase
	{
		FIRST,
		BETWEEN,
		LAST,
		FINAL
	};

	private LocalPhase phase;
	private bool isAction;
	/// <summary>
	/// Set from the result data. When true, OnOK and AfterFriendAsk show the task-complete panel
	/// instead of closing.
	/// </summary>
	private bool m_CompleteTask = false;

	/// <summary>
	/// Number of items obtained, used by Start to play that many icon animations. Only SetData sets
	/// it, so icons animate only if SetData ran before Start.
	/// </summary>
	private int			m_GetItemCount = 0;

	//Button.
	private UIButtonMessage	m_DecideButton;
	private UILabel			m_DecideButtonLabel;

	//コンストラクタ.
	public override void Awake()
	{
		base.Awake();
		Create();
	}
	public override void Start ()
	{
		base.Start ();

		if( m_GetItemCount > 0 ){
			for( int cnt = 0; cnt < m_GetItemCount; cnt++ ){
				if( m_IconAnimations[cnt] != null ){
					m_IconAnimations[cnt].Play();
				}
			}
		}
	}

	/// <summary>
	/// Wires the scene objects found by name. The decide button starts out sending OnSkip with a
	/// SKIP label, and the thumbnail slots are looked up as Thumbicon_no_level_1 to _3.
	/// </summary>
	public void Create()
	{
		if (m_Requester == null) {
			m_Requester = new PainMsgpackSerializer ();
		}

		GameObject targetObj;
		targetObj = CommonUtil.SearchLinkObject("Button_OK", "linkButton_type1", transform);
		if (targetObj != null)
		{
			m_DecideButton = targetObj.GetComponentInChildren<UIButtonMessage>();
			m_DecideButton.target = this.gameObject;
			m_DecideButton.functionName = "OnSkip";

			m_DecideButtonLabel = targetObj.GetComponentInChildren<UILabel>();
			if (m_DecideButtonLabel != null)
			{
				m_DecideButtonLabel.text = "SKIP";
			}
		}

		int num = 3;

		m_ThumbIcons = new painThumbiconWindow[num];

		for( int cnt = 0; cnt < num; cnt++ ){
			int buffCount = cnt+1;
			targetObj = CommonUtil.SearchLinkObject("Thumbicon_no_level_" + buffCount, "linkThumbicon_no_level_" + buffCount, transform);
			if (targetObj != null)
			{
				m_ThumbIcons[cnt] = targetObj.GetComponent<painThumbiconWindow>();
			}
		}

		//Level Up.
		if (m_MessageObject != null)
		{
			num = m_MessageObject.Length;

			m_MessageLabel = new UILabel[num];

			for(int i=0;i<num;i++)
			{
				m_MessageLabel[i] = m_MessageObject[i].GetComponentInChildren<UILabel>();
			}
		}

		//Rec share button
		m_ShareButton = CommonUtil.SearchGroupChild("Button_SNS", transform, 0);
		// The share button is shown only when PainSys.mRecFlag is 1, the same check OnShare makes.
		if(m_ShareButton != null){
			m_ShareButton.SetActive( PainSys.mRecFlag == 1 );
		}
	}

	void Update()
	{
		if (m_SetData == null) {
			return;
		}

		if (phase == LocalPhase.FINAL)
		{
			if (m_ExpLabel != null)
			{
				m_ExpLabel.text = m_SetData.experience.ToString();
			}
		}
		else
		{
			// Until FINAL, the experience label shows a random number with the same digit count as
			// the real value. For example, experience 2500 gives values from 1000 to 9999. FINAL
			// shows the real value.
			int num = (int)Math.Log10((double)m_SetData.experience);

			int num1 = UnityEngine.Random.Range((int)Math.Pow(10, (double)num), (int)Math.Pow(10, (double)(num + 1)));

			cmnDebug.Log("m_SetData.exp : " + m_SetData.experience);
			if (m_ExpLabel != null)
			{
				m_ExpLabel.text = num1.ToString();
			}
		}

		if (m_Slider != null)
		{
			// This is captured before the switch. LAST and FINAL do not reassign it, so in those
			// phases the slider keeps the value from the start of this frame.
			float f_ExpRatio = this.m_ExpRatio;
			switch (phase)
			{
			case LocalPhase.FIRST:
			{
				// FIRST fills the rest of the starting level's band. On reaching 1 it counts a
				// level, then goes to LAST if that was the final level, or to BETWEEN for the
				// levels in between.
				this.m_ExpRatio += this.m_ExpRate;
				this.m_Slider.sliderValue = this.m_ExpRatio;
				if (this.m_ExpRatio >= 1f)
				{
					this.m_DispLevel++;
					LevelUp();

					if (this.m_DispLevel == this.m_LevelTo)
					{
						this.ChangePhase(LocalPhase.LAST);
						// Target fill inside the final level's band. For example, a band of
						// 300..500 with expTo 350 gives 0.25.
						this.m_ExpRatioTo = (float)(this.m_ExpTo - this.m_AfterExpFrom) / (float)(this.m_AfterExpTo - this.m_AfterExpFrom);
						this.m_ExpRatio = 0f;
					}
					else
					{
						this.ChangePhase(LocalPhase.BETWEEN);
						this.m_DummyRatio = 0f;
					}
				}
				f_ExpRatio = this.m_ExpRatio;
				break;
			}
			case LocalPhase.BETWEEN:
			{
				// Each intermediate level is shown as a full 21-frame sweep. For a climb from
				// level 3 to 6, FIRST ends at 4, BETWEEN sweeps 4 to 5 and 5 to 6, then LAST fills
				// level 6.
				this.m_DummyRatio += this.CONST_RATE;
				this.m_Slider.sliderValue = this.m_DummyRatio;
				if (this.m_DummyRatio >= 1f)
				{
					this.m_DispLevel++;
					LevelUp();

					if (this.m_DispLevel == this.m_LevelTo)
					{
						this.ChangePhase(LocalPhase.LAST);
						this.m_ExpRatioTo = (float)(this.m_ExpTo - this.m_AfterExpFrom) / (float)(this.m_AfterExpTo - this.m_AfterExpFrom);
						this.m_ExpRatio = 0f;
					}
					else
					{
						this.m_DummyRatio = 0f;
					}
				}
				f_ExpRatio = this.m_DummyRatio;
				break;
			}
			case LocalPhase.LAST:
			{
				this.m_ExpRatio += this.m_ExpRate;
				// The bar stays in LAST, clamped at the target, while a bonus count-up is still
				// running. Once that ends, the window moves to FINAL through OnSkip, so the button
				// turns to OK.
				if (this.m_ExpRatio >= this.m_ExpRatioTo)
				{
					this.m_ExpRatio = this.m_ExpRatioTo;

					if (!m_AddMoneyFlg) {
						this.ChangePhase( LocalPhase.FINAL);

						this.OnSkip();
					}
				}
				break;
			}

			case LocalPhase.FINAL:
				// Runs once in FINAL, guarded by the message group still being inactive. It shows
				// the messages only when both levels are known, nonzero and different.
				if (m_SetData.levelTo != null &&
				    m_SetData.levelFrom != null &&
				    m_SetData.levelTo.level != 0 &&
				    m_SetData.levelFrom.level != 0 && //level_fromがいなくなってるようです
				    m_SetData.levelFrom.level != m_SetData.levelTo.level && 
				    (m_MessageGroupObject != null && !m_MessageGroupObject.activeSelf))
				{
					m_MessageGroupObject.SetActive(true);
					StartCoroutine("PlayMessageAnimation", messageInterval);
				}
				break;
			}

			m_Slider.sliderValue = f_ExpRatio;
		}

		// Called every frame in every phase, so the bonus counts up alongside the bar.
		AddEtherBonusProcess ();
	}

	/// <summary>
	/// Pays out the bonus in steps of m_ClipAddEther. Without iForce it takes one step per call;
	/// with iForce it loops until the remainder is 0. A step larger than the remainder is taken
	/// back, so ether never grows past the full bonus: with 10 left and a step of 16, ether gains
	/// 16 and then loses 6.
	/// </summary>
	void AddEtherBonusProcess( bool iForce = false ){
		// This is 0 when no rate bonus was set up (see SetData).
		if (m_ClipAddEther == 0) {
			return;
		}

		while (true) {
			if (m_AddMoneyFlg) {
				m_SetData.ether += m_ClipAddEther;
				m_AddMoneyValue -= m_ClipAddEther;
				if (m_AddMoneyValue < 0) {
					m_SetData.ether -= 0 - m_AddMoneyValue;
					m_AddMoneyValue = 0;
				}

				m_MoneyLabel.text = m_SetData.ether.ToString ();

				m_AddMoneyValueLabel.text = "+" + m_AddMoneyValue.ToString ();

				if (m_AddMoneyValue == 0) {
					m_AddMoneyFlg = false;
				}
			}
			if (!m_AddMoneyFlg) {
				break;
			}
			if( !iForce ){
				break;
			}
		}
	}

	private void ChangePhase(LocalPhase _phase)
	{
		phase = _phase;
	}

	/// <summary>
	/// Plays a level-up effect. It instantiates the prefab into empty pool slots as it scans and
	/// starts the first slot whose animation is not already playing. If all five are playing, none
	/// is started.
	/// </summary>
	private void LevelUp()
	{
		if (m_LevelUpAnimation == null)
			return;

		int length = m_LevelUpAnimation.Length;

		for(int i=0; i<length; i++)
		{
			if (m_LevelUpAnimation[i] == null)
			{
				GameObject objAnim = CommonUtil.InstantiatePrefub ("Prefabs/Battle/Panel_btl_levelup", "Panel_btl_levelup", transform);
				objAnim.transform.localPosition = new Vector3 (0, 0, -100);
				if (objAnim != null) {
					m_LevelUpAnimation [i] = objAnim.GetComponentInChildren<Animation> ();
				}
			}
			if (m_LevelUpAnimation[i] != null && !m_LevelUpAnimation[i].isPlaying)
			{
				StartCoroutine(LevelUpWait(m_LevelUpAnimation[i]));

				break;
			}
		}
	}

	/// <summary>
	/// Plays the sound and animation, then stays alive until playback stops. LevelUp does not wait
	/// on this coroutine.
	/// </summary>
	private IEnumerator LevelUpWait(Animation anim)
	{
		if( anim != null )
		{
			//SE.
			CommonSys.PlaySE( PLAY_SE_NO_LEVEL_UP , 1.0f , 1.0f );
			anim.Play();

			while(anim.isPlaying)
				yield return null;

		}

		yield return null;
	}

	/// <summary>
	/// Reveals the message objects one by one, wait seconds apart, skipping those with an empty
	/// label. SetData leaves them all deactivated beforehand.
	/// </summary>
	private IEnumerator PlayMessageAnimation(float wait)
	{
		int length = m_MessageLabel.Length;

		for(int i=0;i<length;i++)
		{
			if (m_MessageObject[i] != null && !String.IsNullOrEmpty(m_MessageLabel[i].text))
			{
				m_MessageObject[i].SetActive(true);
				yield return new WaitForSeconds(wait);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Update ignores the window until m_SetData is assigned at the end of this method. Null data
	/// or a null levelFrom returns early and leaves the window idle, but the callback is still
	/// stored.
	/// </summary>
	public void SetData(painBattleResult_GetData data, Func<bool> func)
	{
		this.isAction = false;
		this.m_ClickFunc = func;

		if( data == null ){
			return;
		}
		if( data.levelFrom == null ){
			return;
		}

		Debug.Log ("Data.exp:" + data.experience);

		m_ExpTo = data.expTo;

		this.m_CompleteTask = data.isCompleteTask;

		painUserLevelData levelFrom = data.levelFrom;
		painUserLevelData levelTo = data.levelTo;

		if (levelTo != null)
		{//レベルアップして
			this.m_LevelTo = levelTo.level;
			this.m_AfterExpFrom = levelTo.expFrom;
			this.m_AfterExpTo = levelTo.expTo;
		}
		else
		{
			this.m_LevelTo = levelFrom.level;

			this.m_AfterExpFrom = levelFrom.expFrom;
			this.m_AfterExpTo = levelFrom.expTo;
		}

		// Experience before the battle. The starting fill is its position in levelFrom's band: a
		// band of 100..200, expTo 180 and 50 gained give 130, so the bar starts at 0.3. Without a
		// level-up the target is 0.8, reached in about 11 frames at 1/21 per frame.
		ulong exp = data.expTo - (ulong)data.experience;

		this.m_DispLevel = levelFrom.level;

		this.m_ExpRatio = (float)(exp - levelFrom.expFrom) / (float)(levelFrom.expTo - levelFrom.expFrom);

		this.m_ExpRate = this.CONST_RATE;
		if (levelFrom.level != this.m_LevelTo)
		{
			this.ChangePhase(LocalPhase.FIRST);
			this.m_ExpRatioTo = 1f;
		}
		else
		{
			this.ChangePhase(LocalPhase.LAST);
			this.m_ExpRatioTo = (float)(this.m_ExpTo - levelFrom.expFrom) / (float)(levelFrom.expTo - levelFrom.expFrom);

		}

		// An upper bound of 0 skips the animation, leaving the window in FINAL with a full bar.
		if (this.m_AfterExpTo == 0)
		{
			this.ChangePhase(LocalPhase.FINAL);

			if (m_Slider != null)
			{
				m_Slider.sliderValue = 1.0f;
			}
		}

		//Title.
		if (m_ItemGetTitle != null) {
			// Obtained item count. The single and plural cases use the same text id, and each item
			// fills the thumbnail slot with the same index.
			int num = 0;
			if (data.itemData != null) {
				num = data.itemData.Length;
			}

			if (num <= 0) {
				m_ItemGetTitle.text = string.Empty;
			} else {
				if (num == 1) {
					m_ItemGetTitle.text = CommonUtil.StrFormat (PainSys.GetText ("Battle", 140510), new string[]{ data.itemData.Length.ToString () });
				}
				if (num > 1) {
					m_ItemGetTitle.text = CommonUtil.StrFormat (PainSys.GetText ("Battle", 140510), new string[]{ data.itemData.Length.ToString () });
				}

				for (int cnt = 0; cnt < num; cnt++) {
					m_ThumbIcons [cnt].SetData (new painIconData (data.itemData [cnt]));
				}
			}

			m_GetItemCount = num;

			Debug.Log ("Get ItemCount: " + m_GetItemCount);
		}

		// clearType 1 shows the quest-clear panel and 2 shows the area-clear panel; any other
		// value leaves both as they were.
		if(data.clearType == 1){
			//Qクエストクリア.
			m_PanelClear.SetActive( true );
			m_PanelAreaClear.SetActive( false );
		} else if (data.clearType == 2) {
			//エリアクリア.
			m_PanelClear.SetActive( false );
			m_PanelAreaClear.SetActive( true );
		}

		//setup message.
		foreach( UILabel tgt in m_MessageLabel ){
			tgt.text = string.Empty;
		}
		if (levelTo != null) {
			// Increases in the BP, friend and cost limits. Each positive increase adds a message
			// and counts toward positionOffset.
			int buffBP = levelTo.BPMax - levelFrom.BPMax;
			int buffFriend = levelTo.friendMax - levelFrom.friendMax;
			int buffOrg = levelTo.organizeCostMax - levelFrom.organizeCostMax;
			int positionOffset = 0;
			bool isLevelUp = false;
			if (levelTo.level - levelFrom.level > 0) {
				m_MessageLabel [0].text = CommonUtil.StrFormat (PainSys.GetText ("Battle", 140670), new string[]{ levelTo.level.ToString () });
				isLevelUp = true;
			}
			if (buffBP > 0) {
				m_MessageLabel [1].text = CommonUtil.StrFormat (PainSys.GetText ("Battle", 140610), new string[]{ levelTo.BPMax.ToString () });
				positionOffset++;
			}
			if (buffFriend > 0) {
				m_MessageLabel [2].text = CommonUtil.StrFormat (PainSys.GetText ("Battle", 140620), new string[]{ levelTo.friendMax.ToString () });
				positionOffset++;
			}
			if (buffOrg > 0) {
				m_MessageLabel [3].text = CommonUtil.StrFormat (PainSys.GetText ("Battle", 140630), new string[]{ levelTo.organizeCostMax.ToString () });
				positionOffset++;
			}
				
			//ボーナスメッセージの位置調整
			float LabelHalfHeight = 60;//Labelの縦幅の1/2
			float basePosY = 0;
			// Bonus messages stack downward from basePosY in 60-unit steps, placed by count: one
			// message sits at -60, two start from -30, and more start from 0. The level-up message
			// sits at 45 and does not advance the counter. With a level-up, BP and friend message,
			// they land at 45, -30 and -90.
			if (positionOffset == 1) {
				basePosY = -LabelHalfHeight;
			} else if( positionOffset == 2 ){
				basePosY = -LabelHalfHeight /2;
			}

			int	maxMsg = m_MessageLabel.Length;
			int	msgNo = 0;
			for( int i = 0; i < maxMsg; i++ ){
				if(!string.IsNullOrEmpty (m_MessageLabel [i].text)){
					Vector3 buffPos = m_MessageObject[i].transform.localPosition;
					if( isLevelUp ){
						buffPos.y = 45;
						msgNo--;
						isLevelUp = false;
					} else {
						buffPos.y = basePosY - msgNo * LabelHalfHeight;
					}
					m_MessageObject[i].transform.localPosition = buffPos;
					msgNo++;
				}
				// Every message object starts hidden. Update shows the group in FINAL, and
				// PlayMessageAnimation reveals the messages.
				m_MessageObject[i].SetActive (false);
			}
				
		}

		if (m_MessageGroupObject != null) {
			m_MessageGroupObject.SetActive( false );
		}

		if (m_MoneyLabel != null)
		{
			m_MoneyLabel.text = data.ether.ToString();

			if (0 < data.moneyUpRate) {
				m_AddMoneyRateLabel.gameObject.SetActive (true);
				m_AddMoneyValueLabel.gameObject.SetActive (true);

				m_AddMoneyRateLabel.text = "ルード" + data.moneyUpRate.ToString () + "%UP!";

				// The bonus is ether times the rate percent, rounded up. The per-frame step is a
				// 120th of that, truncated, and at least 1. For example, 10000 at 20% gives 2000,
				// with steps of 16.
				m_AddMoneyValue = (int)Math.Ceiling ((double)((float)data.ether * (float)data.moneyUpRate * 0.01f));
				m_ClipAddEther = Math.Max (1, (int)( m_AddMoneyValue / 120.0f ));

				m_AddMoneyValueLabel.text = "+" + m_AddMoneyValue.ToString ();


				// The bonus clip is added to this object's Animation component at run time before
				// it is played.
				animation.AddClip (m_AddMoneyAnimation, m_AddMoneyAnimation.name);
				animation.Play (m_AddMoneyAnimation.name);

				// Turns on the per-frame count-up in AddEtherBonusProcess and holds the bar in
				// LAST until it ends.
				m_AddMoneyFlg = true;
			} else {
				m_AddMoneyRateLabel.gameObject.SetActive (false);
				m_AddMoneyValueLabel.gameObject.SetActive (false);
			}
		}

		m_SetData = data;
	}

	/// <summary>
	/// Ends the animation at once. FINAL makes Update show the real values and the messages, the
	/// button is rewired to OnOK, and any bonus left is paid out in one call.
	/// </summary>
	public void OnSkip()
	{
		ChangePhase(LocalPhase.FINAL);
		m_DecideButton.functionName = "OnOK";
		m_DecideButtonLabel.text = "OK";

		AddEtherBonusProcess (true);
	}

	public void OnOK()
	{
		// isAction blocks repeated taps; SetData resets it.
		if (!isAction)
		{
			isAction = true;

			string friendId = string.Empty;

			if (m_SetData != null)
			{
				friendId = m_SetData.friend;
			}

			// With no helper friend, the window closes, or shows the task panel if a task was
			// completed. Otherwise the friend lookup decides what comes next.
			if (string.IsNullOrEmpty(friendId))
			{
				if (m_CompleteTask)
				{
					CompleteTaskPanel();
				}
				else
				{
					Close(false);//Closeしないと戦闘モードが変わらないようです。
					m_ClickFunc.Invoke();
				}
			}
			else
			{
				//Serch.
				StartCoroutine(SerchUser(friendId));
			}
		}
	}

	public void OnShare()
	{
		if( PainSys.mRecFlag == 1 ){
			RecWrapper.PresentLobiPost ();
		}
	}

	/// <summary>
	/// Creates the unlock panel beside this window, moves it to z -500, and routes its button to
	/// OnClickCloseCompleteTaskPanel, which closes the window and runs the callback.
	/// </summary>
	void CompleteTaskPanel() {
		GameObject panel = CommonUtil.InstantiatePrefub ("Prefabs/Automaton/Panel_unlock", "Panel_unlock", transform.parent);

		float zRotationDepth = -500;
		panel.transform.position = new Vector3 (panel.transform.position.x,panel.transform.position.y, zRotationDepth);

		UIButtonMessage pButton = CommonUtil.SearchGroupChild("objButton",  CommonUtil.SearchLinkObject("Button_type1", "linkButton_type1", panel.transform).transform, 0).GetComponent<UIButtonMessage> ();
		if (pButton != null) {
			pButton.target = this.gameObject;
			pButton.functionName = "OnClickCloseCompleteTaskPanel";
		}

		UILabel pLabel = CommonUtil.SearchGroupChild ("objLabel_message", panel.transform, 0).GetComponent<UILabel> ();
		if (pLabel != null) {
			pLabel.text = CommonUtil.StrFormat (PainSys.GetText ("Curriculum", 280140), new string[]{ });
		}
	}

	public void OnClickCloseCompleteTaskPanel() {
		Close(false);//Closeしないと戦闘モードが変わらないようです。
		m_ClickFunc.Invoke();
	}

	/// <summary>
	/// Looks up the helper by id. On success with rslt 1, it offers a friend request if they are
	/// not yet friends, with AfterFriendAsk as the follow-up, or calls AfterFriendAsk directly. On
	/// failure it runs the callback without closing. The requester is cleared in both cases.
	/// </summary>
	IEnumerator SerchUser(string friendId)
	{
		bool isError = false;

		//WEBパラメータ設定.
		m_Requester.SetServerName(PainSys.GetRequestURL ());

		//送るデータを作成
		PainGetUserData_SendData sendData = new PainGetUserData_SendData();
		// The id string must parse as an integer; otherwise int.Parse throws.
		sendData.userID = int.Parse(friendId);

		//サーバにデータを送る
		yield return StartCoroutine(m_Requester.PostRequest ("friend/GetUserData", sendData, false));

		//帰ってきたデータの型を指定して、格納
		PainUserDataAfterBattle rcvData = m_Requester.GetData<PainUserDataAfterBattle>();

		//データを使う前に、成否判定
		if (rcvData != null && rcvData.rslt == 1)
		{
			//めんどくさがりたい変数を作成
			int level = rcvData.userLevel;
			int isFriend = rcvData.isFrined;
			int nfriendId = rcvData.userId;
			string friendName = rcvData.userName;
			painIconData aPainIconData = rcvData.iconData;

			if (isFriend == 0)
			{
				GameObject gmo = CommonUtil.InstantiatePrefub("Prefabs/Battle/Panel_btl_friend_ask", "Panel_btl_friend_ask", transform.parent);
				if (gmo != null)
				{
					PainBattleFriendAsk component = gmo.GetComponent<PainBattleFriendAsk>();
					if (component != null)
					{
						component.SetData(AfterFriendAsk, aPainIconData, nfriendId, friendName, level);
					}
				}
			}
			else
			{
				AfterFriendAsk();
			}
		}
		else
		{
			isError = true;
		}

		//クリア
		m_Requester.Clear();

		if (isError)
		{
			//フレンドになろう画面抜けました
			if (m_ClickFunc != null)
			{
				m_ClickFunc();
			}
		}

		yield return null;
	}

	/// <summary>
	/// Shared final step after the friend lookup. It returns true so it can serve as the friend-ask
	/// panel's callback.
	/// </summary>
	public bool AfterFriendAsk()
	{
		if (m_CompleteTask)
		{
			CompleteTaskPanel();
		}
		else
		{
			Close(false);
			if (m_ClickFunc != null)
			{
				m_ClickFunc();
			}
		}

		return true;
	}

	/// <summary>
	/// Closes m_CommonWindow and reports the click as handled.
	/// </summary>
	public bool OnDialogClickCheck(GameObject aGameObject, int button)
	{
		m_CommonWindow.Close(false);

		return true;
	}
}
