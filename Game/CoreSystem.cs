/*
 * MonoBehaviour with no members besides an empty public constructor.
 */
using UnityEngine;

public class CoreSystem : MonoBehaviour {
  public CoreSystem(){
  }
}
