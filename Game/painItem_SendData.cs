/*
 * Request body naming one item by its ID.
 */
using System;

[Serializable]
public class painItem_SendData : painSendCoreData
{
	public int itemID;
}
