using UnityEngine;

public enum MailType
{
    /// <summary>
    /// None is zero and Max marks the end of the list, so they are not real mail kinds.
    /// </summary>
    None = 0,
    Present, // プレゼント受け取りメール
    Notice,  // お知らせ
    Mail,    // 通常メール
    Max,
}
