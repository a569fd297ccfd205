/*
 * Request body with a tutorial number, zero by default.
 */
using System;

[Serializable]
public class painTutorial_SendData : painSendCoreData
{
    public int tutorialNo;

    public painTutorial_SendData()
    {
        tutorialNo = 0;
    }
}
