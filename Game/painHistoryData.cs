/*
 * History response: titled entries, each with an advFileName.
 */
using System;

[Serializable]
public class PainHistoryData : painGetCoreData
{
    public PainHistoryElement[] histories;
}

public class PainHistoryElement
{
    public string title;
    public string advFileName;
}
