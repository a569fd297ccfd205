/*
 * Serializable event banner entry: type, texture ID, scene name and parameter.
 */
using System;

[Serializable]
public class painEventBannerData
{
	public int type;
	public string texID;
	public string sceneName;
	public int param;
}
