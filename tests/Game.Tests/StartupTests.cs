// Part of the Unity-player stand-in's tests: the start-up job through the host,
// with no server running (the portal requests just fail).
using Player;
using Xunit;

public class StartupTests
{
    public StartupTests()
    {
        TestSetup.FreshDataDir();
    }

    [Fact]
    public void StartShowsLoginPageWithVersion()
    {
        Host.Boot();
        Assert.True(Host.Wait(2f));

        Assert.Equal("LoginPage", Host.CurrentPage());
        UILabel version = Host.Find("MenuManager/LoginPage/VersionLabel").GetComponent<UILabel>();
        Assert.Equal("V1.0.0", version.text);
    }
}
