using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the pings of the lobby list, a few at a time; a ping that gets no answer within pingTimeOut seconds is killed
/// so that its host can be pinged again.
/// </summary>
public class PingManager : MonoBehaviour
{
	List<PingCustom> runningPings = new List<PingCustom>();
	public int maxRunningPings = 8;
	public float pingTimeOut = 3;

	public PingCustom TryStartNewPing(string ip)
	{
		if (string.IsNullOrEmpty(ip) || runningPings.Count >= maxRunningPings)
		{
			return null;
		}
		PingCustom p = new PingCustom(ip);
		runningPings.Add(p);
		return p;
	}

	void Update()
	{
		for (int i = runningPings.Count - 1; i >= 0; i--)
		{
			PingCustom p = runningPings[i];
			p.timeAlive += Time.unscaledDeltaTime;
			if (p.ping.isDone || p.timeAlive > pingTimeOut)
			{
				// A finished ping keeps its result for the lobby line to read.
				if (!p.ping.isDone)
				{
					p.Kill();
				}
				runningPings.RemoveAt(i);
			}
		}
	}

	public void RemoveAllPings()
	{
		foreach (PingCustom p in runningPings)
		{
			p.Kill();
		}
		runningPings.Clear();
	}
}
