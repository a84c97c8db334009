using UnityEngine;

/// <summary>
/// One round-trip measurement to a lobby host; killed when it takes too long or the lobby list is cleared.
/// </summary>
public class PingCustom
{
	public Ping ping;
	public int hasBeenKilled;
	public float timeAlive;

	public PingCustom(string ip)
	{
		ping = new Ping(ip);
	}

	public void Kill()
	{
		if (hasBeenKilled <= 0)
		{
			hasBeenKilled = 1;
			ping.DestroyPing();
		}
	}
}
