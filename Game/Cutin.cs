/*
 * Puts a cut-in texture, loaded by a path built from charaName, onto this object's UITexture, and
 * falls back to a fixed character when the load fails.
 */
using UnityEngine;


/// <summary>
/// Unitcutin カットイン
/// </summary>
public class Cutin : MonoBehaviour {
    private UITexture cutinTexture;
	public string charaName = string.Empty;

    private void Awake()
    {
        cutinTexture = GetComponent<UITexture>();
    }
	// Use this for initialization
	void Start () {	
	}


    public void ChangeTexture(bool iForce = false)
    {
        string path = "Textures/Battle/battle_cutin/" + charaName + "_cutin";
        Debug.Log(path);
        Texture2D texture = CommonResources.Load(path, typeof(Texture2D)) as Texture2D;
        // A failed unforced load replaces charaName and retries once with iForce true; the forced
        // call assigns even a null texture and leaves the object hidden in that case.
        if (iForce || texture != null)
        {
            cutinTexture.mainTexture = texture;
        }
        else
        {
            charaName = "ch_clea_x01";
            ChangeTexture(true);
            return;
        }
        gameObject.SetActive(texture != null);
    }
	
    public void ChangeSubTexture(bool iForce = false)
    {
        gameObject.SetActive(false);
	}
}
