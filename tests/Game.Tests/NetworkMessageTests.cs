/*
 * Sends order, settings and chat messages through the generated network writers and readers using
 * Wire, which can also check how many bytes were written. The checks show that arrays and strings
 * left unset or null come back empty, that negative and extreme values survive, and that each
 * constructor argument lands in the expected field.
 */
using System;
using Unity;
using UnityEngine.Networking;
using Xunit;

public class NetworkMessageTests
{
	static T Wire<T>(T value, Action<NetworkWriter, T> write, Func<NetworkReader, T> read, int size = -1)
	{
		NetworkWriter w = new NetworkWriter();
		write(w, value);
		if (size >= 0) Assert.Equal(size, w.ToArray().Length);
		return read(new NetworkReader(w.ToArray()));
	}

	[Fact]
	public void OrdersKeepNegativesAndReadEmptyArraysAsEmpty()
	{
		OrderList[] ls = Wire(new[] {
			new OrderList { lockStepId = 7, playerNetId = -1, playerIdInCasePlayerNetNotExist = 200, orderType = new byte[] { 3, 255 }, i1 = new[] { -1, int.MaxValue }, xTimesK = new[] { -2500, 12000 }, idsCombined = new[] { "4,5", "" }, runtimeAverage = 40 },
			new OrderList { lockStepId = 8 } }, GeneratedNetworkCode._WriteArrayOrderList_None, GeneratedNetworkCode._ReadArrayOrderList_None);
		Assert.Equal((7, -1, (byte)200, 40), (ls[0].lockStepId, ls[0].playerNetId, ls[0].playerIdInCasePlayerNetNotExist, ls[0].runtimeAverage));
		Assert.Equal(new byte[] { 3, 255 }, ls[0].orderType);
		Assert.Equal(new[] { -1, int.MaxValue }, ls[0].i1);
		Assert.Equal(new[] { -2500, 12000 }, ls[0].xTimesK);
		Assert.Equal(new[] { "4,5", "" }, ls[0].idsCombined);
		// b was never set in the first list, yet it reads back as an empty array, not null.
		Assert.Empty(ls[0].b);
		// The second list sets only lockStepId, and every one of its array fields reads back
		// empty.
		Assert.Equal(8, ls[1].lockStepId);
		Assert.Empty(ls[1].orderType);
		Assert.Empty(ls[1].i2);
		Assert.Empty(ls[1].idsCombined);

		// Eight one-byte fields, -1 in five bytes, a two-byte zero count for ids.
		Order o = Wire(new Order(9, 2, 1, 4, -1, 6, 1, 7, 8, null), GeneratedNetworkCode._WriteOrder_None, GeneratedNetworkCode._ReadOrder_None, 15);
		// The constructor arguments map in order to lockStepId, playerNetId,
		// playerIdInCasePlayerNetNotExist, orderType, i1, i2, b, xTimesK, yTimesK and ids.
		Assert.Equal((9, 2, (byte)1, (byte)4, -1, 6, (byte)1, 7, 8), (o.lockStepId, o.playerNetId, o.playerIdInCasePlayerNetNotExist, o.orderType, o.i1, o.i2, o.b, o.xTimesK, o.yTimesK));
		// ids was passed as null and reads back empty.
		Assert.Empty(o.ids);
	}

	[Fact]
	public void SettingsAndChatReadBackInFieldOrder()
	{
		GameSettings s = Wire(new GameSettings { mapSizeId = 2, multiplayerSeed = uint.MaxValue, checkSumParameters = new byte[] { 1, 0, 9 },
			playerNetPlayerIds = new[] { 0, -1 }, playerNetNames = new[] { "Ann", "Bö" }, playerNetSteamIds = new ulong[] { 76561198000000001, ulong.MaxValue },
			password = "pw", mapName = "Isle", cheatsAllowed = 1, seeAIMoves = -1, publishedItemIDS = new ulong[] { 3000000000 } },
			GeneratedNetworkCode._WriteGameSettings_None, GeneratedNetworkCode._ReadGameSettings_None);
		// lobbyName was never set and reads back as an empty string, while uint.MaxValue and -1
		// survive intact.
		Assert.Equal((2, uint.MaxValue, "pw", "", "Isle", (byte)1, -1), (s.mapSizeId, s.multiplayerSeed, s.password, s.lobbyName, s.mapName, s.cheatsAllowed, s.seeAIMoves));
		Assert.Equal(new byte[] { 1, 0, 9 }, s.checkSumParameters);
		Assert.Equal(new[] { 0, -1 }, s.playerNetPlayerIds);
		Assert.Empty(s.playerNetRaceIds);
		Assert.Equal(new[] { "Ann", "Bö" }, s.playerNetNames);
		Assert.Empty(s.playerNetDiscordNamesAndTags);
		Assert.Equal(new ulong[] { 76561198000000001, ulong.MaxValue }, s.playerNetSteamIds);
		Assert.Equal(new ulong[] { 3000000000 }, s.publishedItemIDS);

		ChatMessage c = Wire(new ChatMessage(-1, "Ann", "gg, wp ✓", 3, 12.5f), GeneratedNetworkCode._WriteChatMessage_None, GeneratedNetworkCode._ReadChatMessage_None);
		// The constructor takes the recipient id before the receive time, so 3 lands in recipentId
		// and 12.5f in receivedMomentAppRuntime; the comma and the non-ASCII text pass through
		// unchanged.
		Assert.Equal((-1, "Ann", "gg, wp ✓", 12.5f, 3), (c.playerId, c.playerName, c.text, c.receivedMomentAppRuntime, c.recipentId));
	}
}
