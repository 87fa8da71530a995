// Not a stand-in: the queue through which the service stand-ins (Photon, PlayFab, Ads, Store) answer on the next frame, run at EngineHost.FrameStart.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class NextFrame
{
	private static readonly List<Action> pending = new List<Action>();

	static NextFrame()
	{
		EngineHost.FrameStart += Run;
		EngineHost.Resetting += pending.Clear;
	}

	public static void Add(Action action)
	{
		pending.Add(action);
	}

	// What these answers queue again runs a frame later.
	private static void Run()
	{
		if (pending.Count == 0)
			return;
		var now = pending.ToArray();
		pending.Clear();
		foreach (var action in now)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
