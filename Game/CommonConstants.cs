using UnityEngine;

/// <summary>
/// 
/// 共通の定数用クラス 
/// 
/// 
/// </summary>
public class CommonConstants {
	
	
	/// <summary>
	/// Holds a fixed constant shared across the project.
	/// </summary>
	public const float SIN45 = 0.8509035f;
	
}
