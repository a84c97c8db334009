/*
 * Builds the scene and adds one player and one thing. It then checks that a CheckSum survives the
 * generated network writer and reader, and that ListCheckSumDifferences names an hp that has
 * changed.
 */
using Unity;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class CheckSumTests
{
	[Fact]
	public void SameStateAgreesAfterTheWireAndAChangedHpIsNamed()
	{
		EngineLoop.Reset();
		General general = Program.BuildScene().GetComponent<General>();
		EngineLoop.RunFrames(2);
		Player p = new Player(0);
		general.players.Add(p);
		p.resources[0] = 120;
		GameObject go = new GameObject("thing");
		go.SetActive(false);
		Thing t = go.AddComponent<Thing>();
		t.currentPos = new V2Int(3000, 4000);
		t.hp = 50;
		general.manageMatch.battleThings.Add(t);
		p.thingsBattle.Add(t);

		CheckSum a = new CheckSum(0, 6, "AI");
		NetworkWriter w = new NetworkWriter();
		// A second CheckSum, built from the same unchanged state, is the one sent over the wire,
		// so equal sums also show that building a CheckSum gives the same sum each time.
		GeneratedNetworkCode._WriteCheckSum_None(w, new CheckSum(0, 6, "AI"));
		CheckSum received = GeneratedNetworkCode._ReadCheckSum_None(new NetworkReader(w.ToArray()));
		Assert.Equal(a.sum, received.sum);
		Assert.Equal("", general.ListCheckSumDifferences(a, received));
		// thingPositions is 3000 + 4000, the x and y of the single thing's position.
		Assert.Equal((120, 7000, 50L, 1), (a.resourcesTotal, a.thingPositions, a.thingHps, a.playerThingsCounts[0]));

		t.hp = 49;
		CheckSum b = new CheckSum(0, 6, "AI");
		Assert.NotEqual(a.sum, b.sum);
		Assert.Equal("hps 50/49 ", general.ListCheckSumDifferences(a, b));
		EngineLoop.Reset();
	}
}
