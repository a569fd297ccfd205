/*
 * Binds one area row to its areaDetailInfo and forwards button clicks to a callback. Create, run
 * from Awake, points the UIButtonMessage at this object. SetData later stores the entry, index and
 * callback that OnClick uses.
 */
using UnityEngine;
using System;

/// <summary>
/// エリア選択のアイテム
/// </summary>
public class PainAreaSelectItem : WindowBaseUI
{
    public UILabel areaName = null;
    public UIButtonMessage button = null;
    public UISprite bgFrame = null;     // エリアアイコン枠の背景画像
    public string backgroundSpriteName; // enableの時アトラスから表示するalterntive画像名
    areaDetailInfo areaDetail = null;
    private int m_Index = 0;
    private Func<areaDetailInfo, bool> m_ClickFunc = null;

    public PainAreaSelectItem()
        : base()
    {
    }

    public override void Awake()
    {
        base.Awake();
        Create();
    }

    /// <summary>
    /// クラス生成
    /// </summary>
    public void Create()
    {
        if (button != null)
        {
            // UIButtonMessage sends the message named by functionName to target, so this name must
            // match the OnClick method below.
            button.target = gameObject;
            button.functionName = "OnClick";
        }
    }

    /// <summary>
    /// 画面設定
    /// </summary>
    public void SetData(int no, areaDetailInfo areaData, Func<areaDetailInfo, bool> func, string spriteName = null)
    {
        m_Index = no;
        areaDetail = areaData;
        if (areaName != null)
        {
            areaName.text = areaData.areaName;
        }
        if (bgFrame != null)
        {
            // A non-empty spriteName replaces the stored backgroundSpriteName for this and later
            // calls; otherwise the name set on the component is used.
            if (!string.IsNullOrEmpty(spriteName))
            {
                backgroundSpriteName = spriteName;
            }
            bgFrame.spriteName = backgroundSpriteName;
        }

        m_ClickFunc = func;
    }

    /// <summary>
    /// メッセージ受けてからのクリックイベント呼び出し
    /// </summary>
    public void OnClick()
    {
        // Does nothing until SetData has supplied a callback; the callback's bool result is
        // ignored.
        if (m_ClickFunc != null)
        {
            m_ClickFunc(areaDetail);
        }
    }
}
