/*
 * After one boot, checks that the plug-ins started, home's canvas is active after one showing, and
 * config is live.
 */
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void OGTechStartsEveryPluginThenGameMgrShowsHome()
	{
		Assert.NotNull(TechMgr.Datastore);
		Assert.NotNull(TechMgr.CrossSell);
		Assert.True(Find<HomeScene>().m_canvas.activeInHierarchy);
		Assert.Equal(1, Db.NumOfHomeSceneShow);
		Assert.Equal("live", TechMgr.Remote.Config.ConfigSource);
	}
}
