/*
 * Spawns a prefab loaded from Resources at prefabPath plus the effect's name, either once per
 * click of an on-screen button or automatically Times times. When parentPartsName is set, each
 * spawn is parented to the scene object with that name and placed at its position.
 */
using UnityEngine;

public class EffectTest : MonoBehaviour {
	public string parentPartsName;
	public GameObject effect;
	public string prefabPath;
    
	private  GameObject obj ;
	public bool ButtonSwitch;
	/// <summary>
	/// Counts automatic spawns and is never reset, so the non-button paths create Times instances
	/// over the component's whole life rather than per OnGUI call.
	/// </summary>
	private int i;
	public int Times = 1;

	private void OnGUI()
	{
		// Needs an effect and a prefabPath of at least 7 characters; otherwise every OnGUI call
		// logs a message instead.
		if (effect && prefabPath.Length >= 7)
		{
			if (parentPartsName.Length > 0)
			{
				if (ButtonSwitch)
				{
					if (GUI.Button (new Rect (50, 50, 100, 100),effect.name.ToString()))
					{
						GameObject parentPart = GameObject.Find(parentPartsName);
						obj = Instantiate(Resources.Load(prefabPath + "/" +effect.name.ToString())) as GameObject;
						obj.transform.parent = parentPart.transform;
						obj.transform.position = new Vector3(parentPart.transform.position.x, parentPart.transform.position.y, parentPart.transform.position.z);
						
					}
				}
				else
				{
					while (i < Times)
					{
						GameObject parentPart = GameObject.Find(parentPartsName);
						obj = Instantiate(Resources.Load(prefabPath + "/" +effect.name.ToString())) as GameObject;
						obj.transform.parent = parentPart.transform;
						obj.transform.position = new Vector3(parentPart.transform.position.x, parentPart.transform.position.y, parentPart.transform.position.z);
						i++;
					}
				}
			}
			else
			{
				if (ButtonSwitch)
				{
					if (GUI.Button (new Rect (50, 50, 100, 100),effect.name.ToString()))
					{
					Instantiate(Resources.Load(prefabPath + "/" + effect.name.ToString()));
					}
				}
				else
				{
					while (i < Times)
					{
						Instantiate(Resources.Load(prefabPath + "/" +effect.name.ToString()));
						i++;
					}
				}
			}
		}
		else
		{
			Debug.Log("None Effect or None Path");
		}
	}
}
