/*
 * Recording and posting entry points whose bodies are all empty, so every call does nothing.
 */
using UnityEngine;

public class RecWrapper 
{
	public	static void StartRecoding()
	{
	}

	public	static void StopRecoding()
	{
	}
	
	public static void PresentLobiPost()
	{
	}

	public void PresentLobiPlay()
	{
		
	}
}
