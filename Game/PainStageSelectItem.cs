/*
 * One row of the stage list. It shows a stage's name, battle point cost and battle count, picks
 * one of two background sprites, and on click calls back with the row index it was given.
 */
using UnityEngine;

public class PainStageSelectItem : WindowBaseUI {
    public UILabel stageName;

    public UILabel battlePoint;
    public UILabel battleNum;
    public UIButtonMessage button;
    public UISprite bgFrame;

    int m_Index;
    System.Func<int, bool> m_ClickFunc;

    public override void Awake() {
		base.Awake();
		
        Create();
    }

    public void Create() {
        if (button != null) {
            button.target = this.gameObject;
            // UIButtonMessage calls OnClick on this object by name.
            button.functionName = "OnClick";
        }
    }

    public void SetData(int no, string name, int bp, int battleCount, System.Func<int, bool> func, bool specialBG = false) {
        m_Index = no;

        if (stageName != null) {
            stageName.text = name;
        }
        if (battlePoint != null) {
			// "{0:D}" prints the whole number without padding.
			battlePoint.text = string.Format("{0:D}", bp );
        }
        if (battleNum != null) {
			battleNum.text = string.Format("{0:D}", battleCount );
        }

        if (specialBG)
        {
            if (bgFrame != null)
            {
                bgFrame.spriteName = "ui_stgselect_box_bg2";
            }
        }
        else
        {
            if (bgFrame != null)
            {
                bgFrame.spriteName = "ui_stgselect_box_bg";
            }
        }


        // The callback is replaced on every SetData, so a reused row reports only to its latest
        // owner.
        m_ClickFunc = func;
    }

    public void OnClick() {
        if (m_ClickFunc != null) {
            // The callback's return value is ignored.
            m_ClickFunc(m_Index);
        }
    }
}
