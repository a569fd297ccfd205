/*
 * Builds a debug overlay every frame. Update asks SetData for FPS, memory, popup count and any
 * user texts, appends the profiler text and stores the result; OnGUI draws it in a box scaled to
 * the screen. Start adds cmnFPS and cmnCodeProfiler when the object lacks them. Subclasses
 * override SetData, OnGUI and Clear to add their own content.
 */
using UnityEngine;
using System.Collections;
using System;

public class cmnDebugDisp : MonoBehaviour {
	class DebugText{
		public int no;
		public string text;
		
		public DebugText(int n, string t){
			no = n;
			text = t;
		}
	}
	

	private cmnFPS m_FPS				= null;
	private cmnCodeProfiler m_Prof		= null;

	private long m_maxGcTotalMemory;
	private uint m_maxUsedHeapSize;

	public Rect m_displayRect = new Rect(10, 10, 460, 300);
	public float m_Scale = 1.0f;

	private string m_text;


	public virtual void Start() {
		m_FPS = gameObject.GetComponent<cmnFPS>();
		if(m_FPS == null) {
			m_FPS = gameObject.AddComponent<cmnFPS>();
		}
		
		m_Prof = gameObject.GetComponent<cmnCodeProfiler>();
		if(m_Prof == null) {
			m_Prof = gameObject.AddComponent<cmnCodeProfiler>();
		}
	}

	public virtual string SetData() {
		string dispText = "[Debug Disp]";
		if(m_FPS) {
			// Replaces the default heading rather than appending to it, so the heading shows only
			// when no cmnFPS is present.
			dispText = ("FPS:" + ((int)m_FPS.GetFPS()).ToString("00"));
		}

		if (m_maxGcTotalMemory < System.GC.GetTotalMemory(false)) {
			m_maxGcTotalMemory = System.GC.GetTotalMemory(false);
		}
		if (m_maxUsedHeapSize < UnityEngine.Profiler.usedHeapSize) {
			m_maxUsedHeapSize = UnityEngine.Profiler.usedHeapSize;
		}

		// Sizes are shown in megabytes by dividing by 1048576. The max values are the peaks this
		// instance has seen.
		dispText += ("\nMemory : " + ((int)System.GC.GetTotalMemory(false) / 1048576));
		dispText += (" / " + (UnityEngine.Profiler.usedHeapSize / 1048576u));
		dispText += (" / " + UnityEngine.SystemInfo.systemMemorySize.ToString() + " MB");

		dispText += (" : max(" + (m_maxGcTotalMemory / 1048576L));
		dispText += (" / " + (m_maxUsedHeapSize / 1048576u) + ")");
		
		dispText += ("\nPopupCount=" + WindowBaseUI.g_PopupZCount.ToString());
		
		foreach(DebugText t in g_UserText){
			dispText += ("\nUserText"+t.no.ToString("00")+":"+t.text);
		}

		return dispText;
	}

	public virtual void Clear() {
	}

	/// <summary>
	/// Shared by all instances. SetText updates the entry with a matching number or appends a new
	/// one, so each number appears once.
	/// </summary>
	static ArrayList g_UserText = new ArrayList();
	public static void SetText(string text, int no = 0){
		DebugText d= SearchText(no);
		if(d != null){
			d.text = text;
		}else{
			g_UserText.Add(new DebugText(no,text));
		}
	}
	static DebugText SearchText(int no){
		foreach(DebugText d in g_UserText){
			if(no == d.no){
				return d;
			}
		}
		return null;
	}

	public void Update() {	
		m_displayRect.x = transform.position.x;
		m_displayRect.y = transform.position.y;

		string dispText = SetData();

		if(m_Prof) {
			dispText += ("\n" + m_Prof.Text);
		}

		m_text = dispText;
	}

	public virtual void OnGUI() {
		float scale = 1.0f;
        
        // Scale is screen width over 480, never below 1, times m_Scale; for example, a
        // 960-pixel-wide screen gives 2.
        scale = Screen.width/480.0f;
        if(scale < 1.0f){
            scale = 1.0f;
        }
        Vector3 scaleVector = new Vector3(scale*m_Scale, scale*m_Scale, 1);
        GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.identity,scaleVector);

		GUI.depth = (int)-transform.position.z;
		GUI.Box(m_displayRect, string.Empty);
		GUI.Label(m_displayRect, m_text);
	}
}
