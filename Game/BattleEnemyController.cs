/*
 * Holds two screen-effect behaviours. SimpleBillboard turns its object every frame to face the
 * same way as the assigned camera. SonicEffect uses iTween to sweep trail renderers sideways
 * across a distance taken from the resolution passed to SetUp. Invoke picks the left or right
 * sweep from a step direction.
 */
using UnityEngine;

public class SimpleBillboard : MonoBehaviour {
	
	private Transform _watchCamera;
	
	public Transform watchCamera {
		set {_watchCamera = value;}
	}
	
	void Update() {
		if (_watchCamera) {
			transform.rotation = Quaternion.LookRotation(_watchCamera.transform.forward, Vector3.up);
		}
	}
}

public class SonicEffect : MonoBehaviour {

	public TrailRenderer RightTrail;
	public TrailRenderer LeftTrail;
	public TrailRenderer[] UpTrail;
	public TrailRenderer[] BackTrail;
	public float Speed = 0.5f;
	
    /// <summary>
    /// Used as the horizontal sweep distance in world units until SetUp replaces it.
    /// </summary>
    private Vector2 mResolution = new Vector2(640,1136);

    public void SetUp(Vector2 iResolution)
    {
        mResolution = iResolution;
        Debug.Log("SetUp : " + mResolution.x+", "+ mResolution.y);
    }
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Only LEFT and RIGHT start a sweep; any other direction is logged and nothing else happens.
	/// </summary>
	public void Invoke(StepDirection iDirection)
	{
		Debug.Log("iDirection : "+iDirection.ToString());
		switch(iDirection)
		{
		case StepDirection.LEFT:
			LeftStep();
		break;
		case StepDirection.RIGHT:
			RightStep();
		break;
		}
	}
	
	void UpStep()
	{
		UpTrail[0].transform.position = new Vector3(-mResolution.x,0,0); 
		iTween.MoveFrom(UpTrail[0].gameObject, new Vector3(0,0,0), Speed); 
		UpTrail[1].transform.position =  new Vector3(mResolution.x,0,0); 
		iTween.MoveFrom(UpTrail[1].gameObject, new Vector3(0,0,0), Speed); 
	}
		
		
	void BackStep()
	{
		BackTrail[0].transform.position = new Vector3(0,0,0);
		// The up trails move outward from the origin to ±x over Speed, while these two move inward
		// from ±x to the origin in half that time.
		iTween.MoveFrom(BackTrail[0].gameObject, new Vector3(-mResolution.x,0,0), Speed/2); 
		BackTrail[1].transform.position = new Vector3(0,0,0);
		iTween.MoveFrom(BackTrail[1].gameObject, new Vector3(mResolution.x,0,0), Speed/2); 
	}
	
	
	void LeftStep()
	{
		// MoveFrom animates from the given position to the one just set, so LeftTrail runs from -x
		// to +x.
		LeftTrail.transform.position = new Vector3(mResolution.x,0,0);
		iTween.MoveFrom(LeftTrail.gameObject, new Vector3(-mResolution.x,0,0), Speed);
	}
		
	void RightStep()
	{
		RightTrail.transform.position = new Vector3(-mResolution.x,0,0);
		iTween.MoveFrom(RightTrail.gameObject, new Vector3(mResolution.x,0,0), Speed);
	}
		
		
}
