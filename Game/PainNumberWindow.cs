/*
 * Shows a number or a short mark in a label over a badge sprite, widening the badge along x to fit
 * one, two or three characters, and hides both when there is nothing to show. Create, run from
 * Awake, finds the label and the sprite by child name; SetData and SetAlert then write the text,
 * pick the width and set visibility through Hide.
 */
using UnityEngine;

public class PainNumberWindow : WindowBaseUI
{
    /// <summary>
    /// Badge x-scales for one, two and three characters. SetData picks one by the value's range and
    /// SetAlert by the string's length; only x changes, and y and z are kept.
    /// </summary>
    private int DIGIT_1 = 45; // 1桁分の幅
    private int DIGIT_2 = 53; // 2桁分の幅
    private int DIGIT_3 = 63; // 3桁分の幅

    public UILabel m_uiNumber;
    public UISprite m_uiBG;

    public override void Awake()
    {
        base.Awake();

        Create();
    }

    public void Create()
    {
        GameObject foundObject = CommonUtil.SearchGroupChild("objLabel_num", transform);
        m_uiNumber = foundObject.GetComponent<UILabel>();

        foundObject = CommonUtil.SearchGroupChild("objSprite_badge_base", transform);
        m_uiBG = foundObject.GetComponent<UISprite>();
    }

    /// <summary>
    /// Clamps to 0..999 first, so the text never has more than three digits: 1234 shows "999" at
    /// width DIGIT_3 (63), and 42 shows "42" at DIGIT_2 (53). A value of 0 or below is hidden
    /// unless isZero is true, in which case "0" is shown.
    /// </summary>
    public void SetData(int number, bool isZero = false)
    {
        if (number > 999) { number = 999; }
        if (number < 0) { number = 0; }

        m_uiNumber.text = number.ToString();

        // 桁数に合わせて背景を調整
        if (number > 99)
        {
            m_uiBG.transform.localScale = new Vector3(DIGIT_3, m_uiBG.transform.localScale.y, m_uiBG.transform.localScale.z);
        }
        else if (number > 9)
        {
            m_uiBG.transform.localScale = new Vector3(DIGIT_2, m_uiBG.transform.localScale.y, m_uiBG.transform.localScale.z);
        }
        else
        {
            m_uiBG.transform.localScale = new Vector3(DIGIT_1, m_uiBG.transform.localScale.y, m_uiBG.transform.localScale.z);
        }

        if ( (isZero == false) && (number <= 0) )
        {
            Hide(true);
        }
        else
        {
            Hide(false);
        }
    }

    /// <summary>
    /// 表示を非表示にします。
    /// </summary>
    /// <param name="isHidden"></param>
    public void Hide(bool isHidden)
    {
        if (m_uiNumber != null)
        {
            m_uiNumber.gameObject.SetActive(!isHidden);
        }

        if (m_uiBG != null)
        {
            m_uiBG.gameObject.SetActive(!isHidden);
        }
    }

    public void SetAlert(string mark)
    {
        m_uiNumber.text = mark;
        Hide(false);
        // Hide(false) above makes the badge visible first. A mark of length 0, or longer than 3,
        // then hides it again and leaves the width as it was.
        if (mark.Length == 3)
        {
            m_uiBG.transform.localScale = new Vector3(DIGIT_3, m_uiBG.transform.localScale.y, m_uiBG.transform.localScale.z);
        }
        else if (mark.Length == 2)
        {
            m_uiBG.transform.localScale = new Vector3(DIGIT_2, m_uiBG.transform.localScale.y, m_uiBG.transform.localScale.z);
        }
        else if (mark.Length == 1)
        {
            m_uiBG.transform.localScale = new Vector3(DIGIT_1, m_uiBG.transform.localScale.y, m_uiBG.transform.localScale.z);
        }
        else
        {
            Hide(true);
        }
    }
}
