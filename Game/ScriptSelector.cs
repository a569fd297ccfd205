/*
 * Shows names from the script_list text resource on nine buttons, pages through them nine at a
 * time, and starts the ADV scene with the chosen name. Start splits the text and fills the labels,
 * PrevButton and NextButton move m_Offset, and each ButtonN handler passes its number to
 * PushButton, which sets the name, skip flag and return scene on the ADVModeSingleton component
 * before loading the scene.
 */
using UnityEngine;

public class ScriptSelector : PainSys {
    public string[] m_Strings;
    public int m_Offset;

    private void SetLabel()
    {
        int i;
        int strno = m_Offset;
        UILabel label;
        // Fills the labels of Button1 to Button9 in order, and strno moves forward only when a
        // non-empty entry is placed.
        for (i = 1; i < 10; i++)
        {
            string s = strno < m_Strings.Length ? m_Strings[strno] : string.Empty;
            s = s.Trim();
            if (s.Length == 0)
            {
                // An empty entry, either blank after Trim or past the end of the array, clears
                // this label and all later ones when strno is not beyond the array length.
                if (m_Strings.Length >= strno)
                {
                    for (; i < 10; i++)
                    {
                        label = (UILabel)GameObject.Find("Button" + i).transform.FindChild("Label").gameObject.GetComponent("UILabel");
                        label.text = string.Empty;
                    }
                    break;
                }
            } else {
                label = (UILabel)GameObject.Find("Button" + i).transform.FindChild("Label").gameObject.GetComponent("UILabel");
                label.text = s;
                strno++;
            }
        }
    }
	// Use this for initialization
	void Start () {
        TextAsset textasset = (TextAsset)CommonResources.Load("script_list");
        string resstr = textasset.text;
        // Split() with no arguments breaks on any whitespace and keeps empty pieces, so
        // consecutive separators give blank entries.
        m_Strings = resstr.Split();
        Debug.Log(resstr);

        SetLabel();

        GameObject cam1 = GameObject.Find("Main Camera");
        // Keeps the camera alive across the scene load started by PushButton.
        DontDestroyOnLoad(cam1);
    }

    public override void Update()
    {
        base.Update();
    }

	void PrevButton () {
        if (m_Offset > 0)
        {
            m_Offset -= 9;
        }
        else
        {
            m_Offset = 0;
        }
        SetLabel();
    }

	void NextButton () {
        // Moves forward only if the next page starts inside the array; with 20 entries the offset
        // goes 0, 9, 18 and then stops.
        if (m_Offset + 9 < m_Strings.Length)
        {
            m_Offset += 9;
        }
        SetLabel();
    }

	void Button1 () {
        PushButton(1);
    }

    void Button2()
    {
        PushButton(2);
    }

    void Button3()
    {
        PushButton(3);
    }

    void Button4()
    {
        PushButton(4);
    }

    void Button5()
    {
        PushButton(5);
    }

    void Button6()
    {
        PushButton(6);
    }

    void Button7()
    {
        PushButton(7);
    }

    void Button8()
    {
        PushButton(8);
    }

    void Button9()
    {
        PushButton(9);
    }

    void PushButton(int number)
    {
        // Buttons are numbered from 1, so Button1 maps to m_Offset, and a button past the end of
        // the list does nothing.
        --number;
        ADVModeSingleton singleton
            = (ADVModeSingleton)GameObject.Find("Singleton").GetComponent("ADVModeSingleton");
        if (m_Offset + number >= m_Strings.Length)
        {
            return;
        }
        singleton.Filename = m_Strings[m_Offset+number];
        singleton.IsSkipEnable = true;
        singleton.ReturnScene = "ScriptSelector";
        Application.LoadLevel(SCENE_ADV); 
    }
}
