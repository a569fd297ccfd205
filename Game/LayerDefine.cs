/*
 * Names the layer indices the game uses and the matching bit masks for camera culling masks and
 * raycast layer masks.
 */
using UnityEngine;


//	レイヤー定義クラス

public class LayerDefine {

	//	Layerの各アドレスのmaskデータ、制作時点でのunity定義のもののみ
	
	//	以下、レイヤーのインデックス値
	public const int INDEX_DEFAULT = 0;
	public const int INDEX_TRANSPARENT_FX = 1;
	public const int INDEX_IGNORE_RAYCAST = 2;
	public const int INDEX_WATER = 4;
	public const int INDEX_UI = 8;
	public const int INDEX_UI2 = 9;		//jobUIカスタム
	
	//	背景用カメラより手前,UIより奥と言った描画するためのLAYER
	public const int INDEX_BACKGROUND = 10;
	public const int INDEX_MASK = 11;
	public const int INDEX_TOP = 12;

	//	BATTLE等フィールド上の間UI以外
	public const int INDEX_PLAYER = 13;
	public const int INDEX_ENEMY = 14;
	public const int INDEX_PLAYER_PROJECTILE = 15;
	public const int INDEX_ENEMY_PROJECTILE = 16;
	
	
	///	それぞれのLayerの値
	public const int MASK_DEFAULT = 1 << LayerDefine.INDEX_DEFAULT;
	public const int MASK_TRANSPARENT_FX = 1 << LayerDefine.INDEX_TRANSPARENT_FX;
	public const int MASK_IGNORE_RAYCAST = 1 << LayerDefine.INDEX_IGNORE_RAYCAST;
	public const int MASK_WATER = 1 << LayerDefine.INDEX_WATER;
	/// <summary>
	/// Each mask is 1 shifted left by its index so masks can be OR-ed into one combined mask:
	/// INDEX_UI 8 gives 256 here, and INDEX_PLAYER 13 gives 8192 below.
	/// </summary>
	public const int MASK_UI = 1 << LayerDefine.INDEX_UI;
	public const int MASK_UI2 = 1 << LayerDefine.INDEX_UI2;		//	jobUIカスタム
	
	//	背景用カメラより手前,UIより奥と言った描画するためのLAYER
	public const int MASK_BACKGROUND= 1 << LayerDefine.INDEX_BACKGROUND;
	public const int MASK_MASK		= 1 << LayerDefine.INDEX_MASK;			// ※checked スクロールビュー用マスクレイヤー
	public const int MASK_TOP		= 1 << LayerDefine.INDEX_TOP;			// チュートリアル最前線
	
	//	BATTLE等フィールド上の間UI以外
	public const int MASK_PLAYER = 1 << LayerDefine.INDEX_PLAYER;
	public const int MASK_ENEMY = 1 << LayerDefine.INDEX_ENEMY;
	/// <summary>
	/// Player and enemy projectiles have separate layers, so a mask can select one side's
	/// projectiles without the other's.
	/// </summary>
	public const int MASK_PLAYER_PROJECTILE = 1 << LayerDefine.INDEX_PLAYER_PROJECTILE;
	public const int MASK_ENEMY_PROJECTILE = 1 << LayerDefine.INDEX_ENEMY_PROJECTILE;
	
}
