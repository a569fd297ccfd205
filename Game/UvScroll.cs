/*
 * Scrolls the material's texture vertically in FixedUpdate, in one of three modes chosen by the
 * flags; rollBackFlag takes precedence over scrollLoopFlag.
 */
using UnityEngine;
public class UvScroll : MonoBehaviour
{
	
	float offset;
	
	public bool rollBackFlag;
	public bool scrollLoopFlag;
	bool returnTime;
	
	float setValue = 0.2f;
	public float scrollSpeed = 0.25f;
	public float rollBackTime=0.5f;
	public float loopTime=0.5f;
    // Update is called once per frame
    void FixedUpdate ()
	{
		if(rollBackFlag==false&&scrollLoopFlag==false)
		{
	        // setValue grows by 0.02 per step, so offset rises by 0.02 × scrollSpeed, which is
	        // 0.005 at the default.
	        offset =setValue*scrollSpeed;
			setValue += 0.02f;
			gameObject.renderer.material.mainTextureOffset=new Vector2(0,offset);        
		}
		else if(rollBackFlag==true)
		{
			offset = setValue*scrollSpeed;
			setValue+=0.02f;
			if(offset>=rollBackTime)
			{
				setValue=0;
			}
			gameObject.renderer.material.mainTextureOffset=new Vector2(0,offset);
		}
		else if(scrollLoopFlag)
		{
			// Ping-pongs: offset climbs until it reaches loopTime, then falls until it drops below
			// zero.
			if(offset>=loopTime)
			{
				returnTime=true;
			}
			if(offset<0f)
			{
				returnTime=false;
			}
			if(returnTime==false)
			{
				offset = setValue*scrollSpeed;
				setValue+=0.02f;
			}
			else
			{
				offset = setValue*scrollSpeed;
				setValue-=0.02f;
			}
			gameObject.renderer.material.mainTextureOffset=new Vector2(0,offset);
		}
    }
}
