/*
 * Posts text and optional binary attachments to Discord webhooks as multipart form requests run in
 * coroutines, and counts failures and successes. SendFileToDiscord and SendChatToDiscord both
 * start PostRequestCoroutine. SendStringListToDiscordAsFile serializes a string list, builds a
 * file name from match data, and picks the singleplayer, coop or pvp webhook by the number of
 * human players. Sibling components are cached in Awake, so the sending methods depend on Awake
 * having run.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Networking;

//Mostly for sending files/imgs to discord

public class Discord : MonoBehaviour
{
	public string replaysSingleplayerWebHook = "https://discord.com/api/webhooks/SINGLEPLAYER_WEBHOOK_ID/SINGLEPLAYER_WEBHOOK_TOKEN";
	public string replaysCoopWebHook = "https://discord.com/api/webhooks/COOP_WEBHOOK_ID/COOP_WEBHOOK_TOKEN";
	public string replaysPvpWebHook = "https://discord.com/api/webhooks/PVP_WEBHOOK_ID/PVP_WEBHOOK_TOKEN";
	public string replaysDesyncedWebHook = "https://discord.com/api/webhooks/DESYNCED_WEBHOOK_ID/DESYNCED_WEBHOOK_TOKEN";
	public string errorsWebHook = "https://discord.com/api/webhooks/ERRORS_WEBHOOK_ID/ERRORS_WEBHOOK_TOKEN";
	public string ingameFeedbackWebHook = "https://discord.com/api/webhooks/FEEDBACK_WEBHOOK_ID/FEEDBACK_WEBHOOK_TOKEN";
	public string tsWebHook = "https://discord.com/api/webhooks/TS_WEBHOOK_ID/TS_WEBHOOK_TOKEN";
	

	/// <summary>
	/// Incremented on every request that completes without a network error, so any value above zero
	/// means at least one send got through.
	/// </summary>
	public int discordSendingHasEverSucceeded;
	/// <summary>
	/// Counts every network failure, but only the first ten are logged.
	/// </summary>
	public int nrOfDiscordErrors;

    private General general;
	private ManageReplays manageReplays;
	private Net net;
	
	private void Awake() //awake and not start due to that it's used in launchbugshredfeedback
    {
		general = GetComponent<General>();
		manageReplays = GetComponent<ManageReplays>();
		net = GetComponent<Net>();
	}

	public void SendFileToDiscord(string webHookUrl, string str, byte[] data, string prefix, byte[] playerLogData = null)
	{
		// Returns at once. The request finishes later inside the coroutine, and its outcome shows
		// up only in the two counters.
		StartCoroutine(PostRequestCoroutine(webHookUrl, str, data, playerLogData, prefix));
	}

	public void SendChatToDiscord(string webHookUrl, string str)
	{
		StartCoroutine(PostRequestCoroutine(webHookUrl, str, null, null, ""));
	}

	IEnumerator PostRequestCoroutine(string webHookToUse, string str, byte[] data, byte[] playerLogData, string prefix)
	{ 
        WWWForm form = new WWWForm();

        form.AddField("content", str); //discord w hooks takes in multiple vars so we could add more data (datestamp, playerlist, something about desyncs) if we want

        form.AddField("filename.png", str);
		// Null or empty attachments are left out, so a chat post carries only the text fields.
		if (data != null && data.Length > 0) {
			// prefix is used as the form field name for the attachment.
			form.AddBinaryData(prefix, data);
		}

		if (playerLogData != null && playerLogData.Length > 0) {
			form.AddBinaryData("playerlog", playerLogData);
		}

		UnityWebRequest www = UnityWebRequest.Post(webHookToUse, form);
		// Suspends the coroutine across frames until the response or a failure arrives.
		yield return www.SendWebRequest();

		if (www.isNetworkError)
		{
			nrOfDiscordErrors++;
			if (nrOfDiscordErrors <= 10)
			{
				Debug.LogError($"Discord webhook request failed: {www.error}");
			}
		}
		else
		{
			discordSendingHasEverSucceeded++;
			// The response body is logged only in debug mode.
			if (general.debugModeCE > 0)
			{
				Debug.Log($"Response: {www.downloadHandler.text}");
			}
		}
	}

	public void SendStringListToDiscordAsFile(List<string> tlist)
	{
		// The list is copied into an array inside a [Serializable] wrapper, which BinaryFormatter
		// can serialize.
		var serializableStringList = new SerializableStringList(tlist.ToArray());

		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, serializableStringList);
		byte[] outBytes = ms.ToArray();

		int desynced = 0;
		// Any checksum mismatch marks the log as desynced, which goes into the file name.
		if (net.checkSumMissMatches > 0) { desynced = 1; }

		int nrOfHumanPlayers = 0;
		// Counting starts at firstPlayerIdThatsHumanOrAI, so player slots below it are never
		// counted.
		for (int s = general.firstPlayerIdThatsHumanOrAI; s < general.players.Count; s++)
		{
			if (general.players[s].isHumanPlayer > 0) { nrOfHumanPlayers++; }
		}

		string fileName = manageReplays.CreateFilenameFromGameData("local_log", nrOfHumanPlayers, desynced);
		fileName = general.ClearFileName(fileName);

		// Example: one human with any number of AI players goes to the singleplayer hook, and zero
		// humans goes there too. With two or more humans, coopMode above zero picks the coop hook;
		// otherwise the pvp hook is used.
		if(nrOfHumanPlayers <= 1) { //SP
			SendFileToDiscord(replaysSingleplayerWebHook, fileName, outBytes, "local_log");
		}
		else {
			if (general.coopMode > 0) {
				SendFileToDiscord(replaysCoopWebHook, fileName, outBytes, "local_log");
			}
			else {
				SendFileToDiscord(replaysPvpWebHook, fileName, outBytes, "local_log");
			}
		}
	}
}

[System.Serializable]
public class SerializableStringList
{
	public string[] strings;
	public SerializableStringList(string[] strings)
	{
		this.strings = strings;
	}
}
