/*
 * Writes errors to the Unity console and can also forward each distinct one to a Discord webhook.
 * The Discord and General components on "Manager" are found lazily and cached in static fields.
 * Forwarding happens only when both exist and loadGraphicsDegree is positive.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Debug2
{
    private static Discord discord;
    private static General general;
    /// <summary>
    /// Grows by one entry per distinct forwarded message and is never cleared.
    /// </summary>
    private static List<string> sentErrors = new List<string>();

    public static void LogError(string str)
    {
        Debug.LogError(str);
        if (discord == null)
        {
            GameObject manager = GameObject.Find("Manager");
            if (manager)
            {
                discord = manager.GetComponent<Discord>();
            }
        }
        if (general == null)
        {
            GameObject manager = GameObject.Find("Manager");
            if (manager)
            {
                general = manager.GetComponent<General>();
            }
        }
        if (discord != null && general != null && general.loadGraphicsDegree > 0)
        {
            str = general.localPlayerName + "(" + general.localPlayerDiscordName + "#" + general.localPlayerDiscordTag + "): " + str;
            // The duplicate check uses the text with player identity but without build number or
            // timestamp, so a repeated error is sent once.
            if (!sentErrors.Contains(str))
            {
                sentErrors.Add(str);
                discord.SendChatToDiscord(discord.errorsWebHook, general.buildNumber + ": " + str + "(" + general.net.GetTimeStamp() + ")");
            }
        }
    }
}
