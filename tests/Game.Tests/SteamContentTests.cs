using Steamworks;
using UnityEngine;
using Xunit;

public class SteamContentTests
{
	[Fact]
	public void AnAddOnThatSteamReportsInstalledIsRecorded()
	{
		SteamApps.SetDlcInstalledForTests(new AppId_t(0), true);
		try
		{
			PlayerScene.Run(manager =>
			{
				Program.Run(manager, "frames 300");
				Assert.Equal("0", manager.GetComponent<ManageDLCs>().GetInstalledDLCsString());
			});
		}
		finally
		{
			SteamApps.SetDlcInstalledForTests(new AppId_t(0), false);
		}
	}
}
