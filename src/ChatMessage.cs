using System;

[Serializable]
public struct ChatMessage
{
    public int playerId;
    public string playerName;
    public string text;
    /// <summary>
    /// Local app runtime; -1 by default, meaning no time has been set.
    /// </summary>
    public float receivedMomentAppRuntime;//only works locally
    public int recipentId;//The message was received at this player perspectives telling of who it was sent to

    public ChatMessage(int playerId, string playerName, string text, int recipentId, float receivedMomentAppRuntime = -1)
    {
        this.playerId = playerId;
        this.playerName = playerName;
        this.text = text;

        this.receivedMomentAppRuntime = receivedMomentAppRuntime;
        this.recipentId = recipentId;
    }

    public string ToStringCustom()
    {
        return "playerid: " + playerId
            + " receivedmoment: " + receivedMomentAppRuntime
            + " text: " + text;
    }
}
