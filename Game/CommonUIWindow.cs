using UnityEngine;

/// <summary>
/// 共通、UIをWindow化
/// </summary>
public class CommonUIWindow : WindowBaseUI
{
	
}
