/*
 * Counts Update calls, and each time more than one real-time second has passed it stores that
 * count as the FPS; the value starts at 60.
 */
using UnityEngine;

public class cmnFPS : MonoBehaviour {
	private float m_time;
	private int m_count;
	public bool m_Disp = true;
	
	private int m_FPS = 60;

	public void Start() {
		m_time = Time.realtimeSinceStartup;
	}

	public void Update() {
		m_count++;

		if((Time.realtimeSinceStartup - m_time) > 1.0f) {

			m_FPS =m_count;

			m_time = Time.realtimeSinceStartup;
			m_count = 0;
		}
	}

	public int GetFPS() {
		return m_FPS;
	}
}
