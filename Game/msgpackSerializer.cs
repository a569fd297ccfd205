/*
 * Serializer that encodes post bodies and decodes responses with MessagePack. It creates one
 * ObjectPacker on first use, and GetData unpacks the last received m_ByteData into T, returning
 * default when no bytes have been received.
 */
using UnityEngine;
using System;
using MsgPack;

/// <summary>
/// MessagePackシリアライザクラス
/// </summary>
public class msgpackSerializer : cmnSerializer
{

    #region メンバ変数
    private ObjectPacker m_ObjectPacker;
    #endregion

    #region private & protected 関数

    protected override Byte[] SerializePostData(object sendData)
    {
        //初期化されていない場合は、初期化する
        if (m_ObjectPacker == null)
        {
            m_ObjectPacker = new ObjectPacker();
        }
        Byte[] packed = m_ObjectPacker.Pack(sendData);
        return packed;
    }
    #endregion

    public override T GetData <T>()
    {
        if (m_ByteData == null) { return default(T); }
        if (m_ObjectPacker == null)
        {
            m_ObjectPacker = new ObjectPacker();
        }
        T data = m_ObjectPacker.Unpack<T>(m_ByteData);
        return data;
    }
}
