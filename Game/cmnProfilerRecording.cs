using UnityEngine;

/// <summary>
/// Adds up the real time between paired Start and Stop calls under an id and counts the starts. An
/// unbalanced call logs an error but still goes on, and Reset clears the totals.
/// </summary>
internal class cmnProfilerRecording {

	public string m_id;

	int m_count;
	float m_startTime;
	float m_accumulatedTime;
	bool m_started;

	public cmnProfilerRecording(string id) {
		m_id = id;
	}

	public void Start() {
		if (m_started) {
			BalanceError();
		}

		m_count++;
		m_started = true;
		m_startTime = Time.realtimeSinceStartup;
	}

	public void Stop() {
		float stopTime = Time.realtimeSinceStartup;
		if (!m_started) {
			BalanceError();
		}

		m_started = false;

		// On an unmatched Stop, m_startTime is still the last start, or 0 if there was none, so
		// that span is added anyway.
		float timeSinceStart = stopTime - m_startTime;
		m_accumulatedTime += timeSinceStart;
	}

	public void Reset() {
		m_accumulatedTime = 0.0f;
		m_count = 0;
		m_started = false;
	}

	void BalanceError() {
		Debug.LogError("cmnProfilerRecording start/stops not balanced for '" + m_id + "'");
	}

	public float Seconds {
		get { return m_accumulatedTime; }
	}

	public int Count {
		get { return m_count; }
	}
}
