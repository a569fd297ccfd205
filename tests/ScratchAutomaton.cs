using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ScratchAutomaton
{
	static void Dump(Transform t, string ind) { Console.WriteLine("DUMP " + ind + t.name + (t.gameObject.activeSelf ? "" : " (off)")); foreach (Transform c in t) Dump(c, ind + "  "); }
	[Fact]
	public void Scratch()
	{
		var w = new StreamWriter("/tmp/i12/scratch.log") { AutoFlush = true };
		Console.SetOut(w); Console.SetError(w);
		try {
		GameRun.Boot("automaton-scratch");
		Assert.True(GameRun.RunUntil(() => GameObject.Find("Panel_startbutton_box02") != null));
		CommonSys.GetSystem().ChangeScene(PainSys.SCENE_AUTOMATON, null, true, true);
		GameRun.RunUntil(() => (CommonSys.GetSystem() as PainMainAutomaton)?.GetAutomatonData()?.formationInfo != null);
		for (int i = 0; i < 60; i++) GameStart.Frame(1f/30f);
		foreach (string line in File.ReadAllLines("/tmp/i12/taps.txt")) { GameStart.Line(line); if (EngineHost.errorCount > 0) break; }
		foreach (string n in new[]{"Panel_choice_right_automaton"}) { var o = GameObject.Find(n); if (o != null) Dump(o.transform, ""); }
		Assert.True(EngineHost.errorCount == 0, "logged: " + EngineHost.lastError);
		} finally { w.Flush(); }
	}
}
