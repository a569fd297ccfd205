/*
 * Each frame, positions this object so it tracks a target by turning the target's world offset
 * from this object's parent into a scaled local position.
 */
using UnityEngine;

// フレーム毎にターゲットの位置へ追従してくれるコンポーネント
// 原理：対象物のワールド座標をアタッチしているオブジェクトの親からの
// localPosition値で再現しているだけのスクリプト
public class PainFollowTransform : MonoBehaviour
{
	// フォローするターゲット
	Transform m_TransFollow;
	Vector3 m_ScaleFollow;
	float m_FitScale;

	bool scaleFollowValid;
	float fitScaleRatio;

	public void Awake()
	{
	}

	// 位置の補間を行う時の基準となる値を設定するインターフェース
	public void SetData( Transform transFollow, Vector3 transScale, float fitScale )
	{
		m_TransFollow = transFollow;
		m_ScaleFollow = transScale;
		// Stored as a reciprocal, so a fitScale of 2 gives 0.5.
		m_FitScale = 1.0f / fitScale;

		// A zero component would make Update divide by zero, so following stays off in that case.
		scaleFollowValid = ( m_ScaleFollow.x != 0f && m_ScaleFollow.y != 0f && m_ScaleFollow.z != 0f );

		fitScaleRatio = m_FitScale;

		PainSys painSys = CommonSys.GetSystem() as PainSys;
		if( painSys != null )
		{
			GameObject cameraObj = CommonUtil.SearchGroupChild( "3DCamera", painSys.transform );
			if( cameraObj != null )
			{
				Common3DScale scale3D = cameraObj.GetComponent<Common3DScale>();
				if( scale3D != null )
				{
					// x and y are further divided by the 3D camera's y scale when a Common3DScale
					// is found. For example, 0.5 with a camera scale of 2 gives 0.25. z keeps
					// m_FitScale.
					fitScaleRatio = m_FitScale / scale3D.gameObject.transform.localScale.y;
				}
			}
		}
	}

	public void Update()
	{
		if( m_TransFollow && scaleFollowValid )
		{
			// 目標物から自分（このコンポーネントがついたオブジェクトから親を引いている）を引けば距離になる
			// 親からの相対位置を取る
			Vector3 vecTargetLocalPos = m_TransFollow.position - this.transform.parent.position;
			Vector3 vecTargetLocalPosNew = new Vector3( vecTargetLocalPos.x / m_ScaleFollow.x * fitScaleRatio, vecTargetLocalPos.y / m_ScaleFollow.y * fitScaleRatio, vecTargetLocalPos.z / m_ScaleFollow.z * m_FitScale );

			// ローカルのPositionをセットするので回転の影響を受けないように逆回転させて終わり
			this.transform.localPosition = this.transform.parent.InverseTransformDirection( vecTargetLocalPosNew );
		}
	}
}
