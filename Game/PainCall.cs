/*
 * Forwards calls to spawn a prefab under m_Target (or this object when it is unset), play a sound
 * effect by number, or change scene.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class PainCall : MonoBehaviour
{
	public Transform m_Target;
	public void CallPrefab( string name )
	{
		// For "a/b/Foo" the last segment "Foo" is passed as the second argument.
		string[] names = Regex.Split( name, "/" );
		if( names.Length > 0 )
		{
			GameObject prefab = CommonUtil.InstantiatePrefub( name, names[ names.Length - 1 ], ( m_Target == null ) ? this.transform : m_Target );
		}
	}
	public void CallPlaySE( int seNo )
	{
		CommonSys.PlaySE( seNo );
	}
	public void CallChangeScene( string sceneName )
	{
		CommonSys.GetSystem().ChangeScene( sceneName );
	}
}
