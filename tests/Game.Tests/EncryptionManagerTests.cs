/*
 * Checks that EncryptionManager's cipher depends on the STEAM_USER_ID environment variable when
 * the scene is built, and restores the variable afterwards.
 */
using System;
using UnityEngine;
using Xunit;

public class EncryptionManagerTests
{
	static EncryptionManager ForSteamUser(string id)
	{
		EngineLoop.Reset();
		// The variable is set before BuildScene, so the new manager is built with this id.
		Environment.SetEnvironmentVariable("STEAM_USER_ID", id);
		return Program.BuildScene().GetComponent<EncryptionManager>();
	}

	[Fact]
	public void TextReadsBackOnlyForTheSameSteamUser()
	{
		string old = Environment.GetEnvironmentVariable("STEAM_USER_ID");
		try
		{
			EncryptionManager mine = ForSteamUser("76561198000000001");
			string text = "{\"challenge\":7,\"name\":\"Bö\"}";
			string cipher = mine.EncryptForSteamUser(text);

			Assert.NotEqual(text, cipher);
			Assert.Equal(text, mine.DecryptForSteamUser(cipher));
			Assert.Contains("+", cipher);
			// The text still decrypts after its plus signs are turned into spaces, as form
			// decoding does.
			Assert.Equal(text, mine.DecryptForSteamUser(cipher.Replace("+", " ")));
			Assert.Equal("", mine.DecryptForSteamUser("not base64!"));
			Assert.NotEqual(text, ForSteamUser("76561198000003115").DecryptForSteamUser(cipher));
		}
		finally
		{
			Environment.SetEnvironmentVariable("STEAM_USER_ID", old);
			EngineLoop.Reset();
		}
	}
}
