using UnityEngine;
using System.Collections;

/// <summary>
/// System class for nick name input scene.
/// </summary>
public class PainInputName : PainSys
{

    public void Start()
    {
        BeforeStart();
        
        SetActiveMenu(false, true); 
        StartCoroutine(Create());
    }
    
    public IEnumerator Create()
    {
        // Send the data here after acquiring it.
        yield return StartCoroutine(AfterStart());
        yield break;
    }

    /// <summary>
    /// Stores the registered account and saves it at once, so the next scene reads these values
    /// from disk.
    /// </summary>
    public void NewUserEntry( string user_id, string user_name, string friend_code )
    {
		PainSys.SetUserID(user_id);
		PainSys.SetUserName(user_name);
		PainSys.SetFriendCode( friend_code );
    	PainSys.Save();

		//fox3 Mode
		if( this.GetFoxSDK() == FOX3_BIT_ON )
		{
		}

    }
}
