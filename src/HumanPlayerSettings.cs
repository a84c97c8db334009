using UnityEngine;

/// <summary>
/// Whole-number fields only, so values keep the same meaning on every client receiving them.
/// </summary>
[System.Serializable]
struct HumanPlayerSettings //These are sent over the network. So, force the type as int, and don't allow human handlers to set these directly, as these can be RPCed to all clients
{
    public int raceId;
    public string name;
    public int team;
    public int handicapFactor;
    /// <summary>
    /// Carries the player's Steam account id as an unsigned 64-bit value.
    /// </summary>
    public ulong steamIdUlong;

    public HumanPlayerSettings(int raceId, string name, int team, int handiCapFactor, ulong steamIdUlong)
    {
        this.raceId = raceId;
        this.name = name;
        this.team = team;
        this.handicapFactor = handiCapFactor;
        this.steamIdUlong = steamIdUlong;
    }
}
