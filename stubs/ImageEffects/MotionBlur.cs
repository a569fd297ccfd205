// Stand-in for MotionBlur, a camera image effect from Unity's standard assets (a renderer part, not rebuilt):
// a plain component whose enabled flag the game switches.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
}
