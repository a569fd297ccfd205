/*
 * Places a battle camera relative to a player and an enemy in each LateUpdate. This happens only
 * once both transforms are set and no animation on the camera or its parent is playing.
 * PainSys.GetCameraType picks the mode. Bend orbits the player at a side angle that SetSide
 * chooses and UpdateSide eases toward. The other mode eases the camera behind the player and stops
 * it at layer 10 geometry. Both modes blend a near offset and a far offset by how far apart the
 * two characters are.
 */
using UnityEngine;

public class PlayerToEnemyCamera : MonoBehaviour
{
	private enum SideType {
		Right = 0,
		Left = 1,
	};
	
	public float cameraMovility = 0.4f;
	public Vector3 nearOffset;
	public float nearDistance;
	public Vector3 farOffset;
	public float farDistance;
	public Vector3 nearTargetOffset;
	public Vector3 farTargetOffset;
	
	public float cameraRate = 1.0f;
	
	public float angleLeftLimite = 3.3f;
	public float angleRightLimite = 2.8f;
	public float cameraPlayerRate = 1.0f;
	public float cameraEnemyRate = 1.0f;
	private float mAngleCamera;
	private SideType mSide;
	private MotionBlur mMotionBlur;
	
	private Transform _player;
	public Transform enemy {
		set {_enemy = value;}
	}
	public Transform player {
		set {_player = value;}
	}
	
	private Transform _enemy;
	
	/// <summary>
	/// Stops both animations so that LateUpdate can take over, since it yields while either one
	/// plays; motion blur starts off.
	/// </summary>
	void Awake () {
		animation.playAutomatically = false;
		animation.Stop();
		transform.parent.animation.playAutomatically = false;
		transform.parent.animation.Stop();
		
		mMotionBlur = gameObject.GetComponent<MotionBlur>();
		
		SetMotionBlur(false);
		
		// The angle is in radians, and the camera starts on the right side.
		mAngleCamera = angleRightLimite;
		mSide = SideType.Right;
	}
	
	void LateUpdate () {
		if (_player == null || _enemy == null) return;
		if(animation.isPlaying) return;
		if(transform.parent.animation && transform.parent.animation.isPlaying) return;
		
		if (PainSys.GetCameraType() == PainSys.CAMERA_TYPE.Bend) {
			
			float tRateGlobalY = 1.0f;
			Vector3 tNear0 = nearOffset * cameraPlayerRate * 1.5f;
			float tBetweenDistance = Vector3.Distance(_player.position, _enemy.position);
			// Closer than 15 units lowers the height factor linearly, with a floor of 0.5: 9 units
			// gives 0.6 and 6 units gives 0.5.
			if (tBetweenDistance < 15.0f) tRateGlobalY = tBetweenDistance / 15.0f;
			tRateGlobalY = Mathf.Clamp(tRateGlobalY, 0.5f, 1.0f);
			tNear0.y*= Mathf.Clamp(tRateGlobalY,0.6f,1.0f);
			
			Vector3 tDirTo1From0 = _enemy.position - _player.position;
			Quaternion tRotDir = Quaternion
				.LookRotation(tDirTo1From0);
			float tDistanceNear = nearDistance * cameraPlayerRate;
			float tNearSQ = tDistanceNear * tDistanceNear;
			float tFarSQ = farDistance * cameraPlayerRate * farDistance * cameraPlayerRate;
			// This is 0 at the near distance and 1 at the far one. Values outside that range can
			// occur, but Vector3.Lerp clamps them.
			float tRateDistance = (tDirTo1From0.sqrMagnitude - tNearSQ) / (tFarSQ - tNearSQ);
			Vector3 tOffsetTo1FromLookationPoint 
				= tRotDir 
					* Vector3.Lerp(	tNear0
									, farOffset * cameraPlayerRate
									, tRateDistance
									);
			
			UpdateSide();
			Vector3 tPositionCamera = Vector3.zero;

        // The camera sits on a horizontal circle around the player. Its angle is mAngleCamera plus
        // the player's yaw converted from degrees to radians, and its radius comes from
        // GetCameraDistance.
        tPositionCamera.x = Mathf.Sin((mAngleCamera + _player.rotation.eulerAngles.y * 0.0174532924F)) *GetCameraDistance(tRateDistance) + _player.position.x;
        tPositionCamera.z = Mathf.Cos((mAngleCamera + _player.rotation.eulerAngles.y * 0.0174532924F)) *GetCameraDistance(tRateDistance) + _player.position.z;
        tPositionCamera.y = _player.position.y + tOffsetTo1FromLookationPoint.y;
			
			tPositionCamera.y = Mathf.Clamp(tPositionCamera.y, 0.1f, 10.0f);
			
			transform.position = tPositionCamera;
			
			// Aims at the midpoint between the two characters, raised by cameraEnemyRate minus
			// one.
			Vector3 tLookatPoint = (_player.position - _enemy.position) * 0.5f + _enemy.position;
			tLookatPoint.y += cameraEnemyRate - 1.0f;
			transform.LookAt(tLookatPoint);
			
		} else {
			
			float tBetweenDistance = Vector3.Distance(_player.position, _enemy.position);
			float tRateGlobalY = 1.0f;
			if (tBetweenDistance < 15.0f) tRateGlobalY = tBetweenDistance / 15.0f;
			tRateGlobalY = Mathf.Clamp(tRateGlobalY, 0.5f, 1.0f);
			
			Vector3 tNear0 = nearOffset * cameraRate;
			tNear0.y *= Mathf.Clamp(tRateGlobalY, 0.6f, 1.0f);
			
			Vector3 tDirTo1From0 = _enemy.position - _player.position;
			
			float tDistanceNear = nearDistance * cameraRate;
			float tNearSQ = tDistanceNear * tDistanceNear;
			float tFarSQ = farDistance * cameraRate * farDistance * cameraRate;
			float tRateDistance = (tDirTo1From0.sqrMagnitude - tNearSQ) / (tFarSQ - tNearSQ);
			
			Quaternion tRotDir = Quaternion.LookRotation( tDirTo1From0 );
			Vector3 tOffsetTo1FromLookationPoint = tRotDir * Vector3.Lerp( tNear0, farOffset * cameraRate, tRateDistance );
			
			RaycastHit tRaycastHit = new RaycastHit();	
			Vector3 tPositionCamera = transform.position;
			// Only layer 10 (the background) is tested. On a hit the camera moves toward the hit
			// point but keeps its own height.
			if ( Physics.Raycast(_player.position, tOffsetTo1FromLookationPoint, out tRaycastHit, tOffsetTo1FromLookationPoint.magnitude, 1 << 10)) {
	            tPositionCamera = Vector3.Lerp(tPositionCamera, new Vector3(tRaycastHit.point.x, tPositionCamera.y, tRaycastHit.point.z), cameraMovility);
	        } else {
	            // Each frame covers cameraMovility of the gap from the current position, so the
	            // camera eases toward its goal rather than snapping.
	            tPositionCamera = Vector3.Lerp(tPositionCamera, _player.position + tOffsetTo1FromLookationPoint, cameraMovility);
	        }
	        tPositionCamera.y = Mathf.Clamp(tPositionCamera.y, 0.1f, 10.0f);
			
			transform.position = tPositionCamera;
		
			tNear0 = nearTargetOffset * cameraRate;
			// The target height uses tRateGlobalY directly, so it can fall to 0.5, while the
			// camera offset above stopped at 0.6.
			tNear0.y *= tRateGlobalY;
			transform.LookAt(_enemy.position + tRotDir * Vector3.Lerp(tNear0, farTargetOffset * cameraRate, tRateDistance)); 		
		}
	}
	
	private float GetCameraDistance(float iTargetDistance) {
		// Reaches the 5-unit maximum at a rate of 0.05. For example, 0.04 gives 4, and any rate at
		// or below 0.03 gives 3.
		return Mathf.Clamp(iTargetDistance * 100.0f, 3.0f, 5.0f);
	}
	
	private void UpdateSide(){
		float tTargetAngle = 0;
		switch(mSide)
		{
		case SideType.Right:
			tTargetAngle = angleRightLimite;
		break;
		case SideType.Left:
			tTargetAngle = angleLeftLimite;
		break;
		}
		
		// Closes 10% of the remaining gap per call, so a side switch is spread over many frames.
		mAngleCamera = (tTargetAngle - mAngleCamera) * 0.1f + mAngleCamera;
	}
	
	public void SetSide(StepDirection iDirection)
	{
		switch(iDirection)
		{
		case StepDirection.LEFT:
			// A LEFT step moves the camera to the Right side and a RIGHT step to the Left side.
			mSide = SideType.Right;
		break;
		case StepDirection.RIGHT:
			mSide = SideType.Left;
		break;
		}
	}
	
	public void HitEffect(BattleCharacterCore battleCharacter, float crashRate) {
		var isEnemy = !battleCharacter.isPlayerCharacter;
		if (isEnemy)
		{
			var orgPos = transform.position;
			// Scales the world position about the origin, and only when the hit character is not
			// the player; a crashRate of 1 leaves it unchanged.
			transform.position = new Vector3(orgPos.x * crashRate, orgPos.y * crashRate, orgPos.z * crashRate);
		}
		
	}
	
	public void SetMotionBlur(bool iEnable) {
		mMotionBlur.enabled = iEnable;
	}

}
