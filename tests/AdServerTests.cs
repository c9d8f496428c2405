/*
 * Runs the socket clients and the in-game advert flow against a local AdServer whose replies come
 * from a JSON file keyed by command name. The asynchronous tests poll the shared GameData and
 * captured console output, because replies arrive on another thread. The in-game tests point the
 * Android bridge at the server, load the garage scene, and check what the menu saves to
 * PlayerPrefs and keeps as the current config. The web tests read the scripts that
 * Application.ExternalEval recorded.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class AdServerTests : EngineTest, IDisposable
{
	readonly AdServer server;
	readonly string file = Path.GetTempFileName();

	public AdServerTests()
	{
		File.WriteAllText(file, "{\"LOAD_AD_CONFIG\":{\"adverts\":[{\"advertise_type\":\"Interstail\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"display_percentage\":100,\"display_status\":true},{\"name\":\"AppLovin\",\"display_percentage\":0,\"display_status\":false}]}]},"
			+ "\"ADVERTISE_CODE\":{\"an\":\"topSlot\",\"ac\":\"42\",\"ap\":\"T\",\"ah\":90}}");
		// Points the game's ad server address at the local machine, where the AdServer listens.
		GameData.AD_SERVER_ADDRESS = "127.0.0.1";
		server = new AdServer(file);
	}

	public void Dispose()
	{
		server.Dispose();
		File.Delete(file);
	}

	static ClientRequest Request(RequestCommand command)
	{
		ClientRequest req = new ClientRequest(15);
		req.setCommand(command);
		return req;
	}

	[Fact]
	public void AsynchronousClientLoadsTheServerConfigAndReadsAnAdvertiseProperty()
	{
		AdvertiseConfig before = GameData.currentAdConfig;
		AsynchronousClient.sendData(Request(RequestCommand.LOAD_AD_CONFIG));
		// Polls every 50 ms for up to 5 seconds, until the reply replaces the config object held
		// by GameData.
		for (int i = 0; i < 100 && GameData.currentAdConfig == before; i++) Thread.Sleep(50);
		Assert.NotSame(before, GameData.currentAdConfig);
		// Of the two advertisers in the file, the one with display status false and weight 0 is
		// absent from the loaded list.
		Assert.Equal(new[] { "ADMob" }, GameData.currentAdConfig.getAdvertiseItemByType("Interstail").getAdvertiserItems().Select(a => a.getName()));

		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			AsynchronousClient.sendData(Request(RequestCommand.ADVERTISE_CODE));
			for (int i = 0; i < 100 && !log.ToString().Contains("topSlot"); i++) Thread.Sleep(50);
		}
		finally { Console.SetOut(console); }
		// The advertise-code reply is logged as name, code and height on separate lines. Carriage
		// returns are stripped so that the match also holds with Windows line endings.
		Assert.Contains("topSlot\n42\n90", log.ToString().Replace("\r", ""));

		// Two requests at once: each applies its own reply.
		before = GameData.currentAdConfig;
		log = new StringWriter();
		Console.SetOut(log);
		try
		{
			AsynchronousClient.sendData(Request(RequestCommand.ADVERTISE_CODE));
			AsynchronousClient.sendData(Request(RequestCommand.LOAD_AD_CONFIG));
			for (int i = 0; i < 100 && (GameData.currentAdConfig == before || !log.ToString().Contains("topSlot")); i++) Thread.Sleep(50);
		}
		finally { Console.SetOut(console); }
		Assert.Contains("topSlot\n42\n90", log.ToString().Replace("\r", ""));
		Assert.Equal(new[] { "ADMob" }, GameData.currentAdConfig.getAdvertiseItemByType("Interstail").getAdvertiserItems().Select(a => a.getName()));

		// A server that closes without a reply: the previous reply is not applied again.
		server.Dispose();
		AdvertiseConfig loaded = GameData.currentAdConfig;
		// Binding DefaultPort again works only because Dispose above released it. This listener
		// accepts one connection and closes it without answering.
		TcpListener empty = new TcpListener(IPAddress.Loopback, AdServer.DefaultPort);
		empty.Start();
		AsynchronousClient.sendData(Request(RequestCommand.LOAD_AD_CONFIG));
		empty.AcceptSocket().Close();
		empty.Stop();
		Thread.Sleep(500);
		Assert.Same(loaded, GameData.currentAdConfig);

		// No server: the failed request ends, and the next one is answered.
		AsynchronousClient.sendData(Request(RequestCommand.LOAD_AD_CONFIG));
		// Gives the failed connection time to end before a server exists again.
		Thread.Sleep(500);
		using (new AdServer(file))
		{
			AsynchronousClient.sendData(Request(RequestCommand.LOAD_AD_CONFIG));
			for (int i = 0; i < 100 && GameData.currentAdConfig == loaded; i++) Thread.Sleep(50);
		}
		Assert.NotSame(loaded, GameData.currentAdConfig);
	}

	[Fact]
	public void SynchronousClientReturnsTheServersReply()
	{
		ServerResponse reply = Newtonsoft.Json.JsonConvert.DeserializeObject<ServerResponse>(SynchronousSocketClient.Connect(Request(RequestCommand.ADVERTISE_CODE)));
		Assert.True(reply.isSuccess());
		Assert.Equal(ResponseMessage.OK, reply.getMessage());
		Assert.Contains("topSlot", reply.getData());
		// ADVERTISE_CONFIG has no entry in the file, so the reply is unsuccessful.
		ServerResponse unknown = Newtonsoft.Json.JsonConvert.DeserializeObject<ServerResponse>(SynchronousSocketClient.Connect(Request(RequestCommand.ADVERTISE_CONFIG)));
		Assert.False(unknown.isSuccess());
	}
}

public class WebAdTests : EngineTest
{
	[Fact]
	public void InjectRunsTheSlotScriptAndSkipsAMissingSlot()
	{
		AdvertisePropertyHolder holder = Newtonsoft.Json.JsonConvert.DeserializeObject<AdvertisePropertyHolder>(
			"{\"apl\":[{\"ap\":\"T\",\"as\":\"top();\"},{\"ap\":\"L\",\"as\":\"left();\"}]}");
		WebScriptHelper web = new WebScriptHelper();
		web.injectAd(holder, "T");
		// Slot B has no script in the holder, so it evaluates nothing and the recorded list stays
		// top, then left.
		web.injectAd(holder, "B");
		web.injectAd(holder, "L");
		Assert.Equal(new[] { "top();", "left();" }, Application.evaluatedScripts);
	}

	[Fact]
	public void TestScriptRunsItsPageScriptAndEscapesQuotes()
	{
		TestScript script = new GameObject("page").AddComponent<TestScript>();
		// One frame is enough for the component to evaluate exactly one page script.
		PlayerLoop.RunFrame();
		Assert.Single(Application.evaluatedScripts);
		Assert.Contains("document.getElementById('unityPlayer')", Application.evaluatedScripts[0]);
		Assert.Equal("it\\'s", script.EncodeJsString("it's"));
	}
}

public class AdServerInTheGameTests : GameTest, IDisposable
{
	/// <summary>
	/// The path climbs four folders up from the test output to reach the stub server's JSON file.
	/// </summary>
	readonly AdServer server = new AdServer(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/ad-server.json"));

	public void Dispose() { server.Dispose(); }

	[Fact]
	public void TheMainMenusRequestReachesTheServerWhoseConfigIsSavedUsedAndLoadedAtTheNextStart()
	{
		// Calls sent through the Android bridge go to this endpoint, which is how the garage's
		// ADVERTISE_CONFIG request reaches the local server.
		AndroidJavaObject.adServer = new IPEndPoint(IPAddress.Loopback, AdServer.DefaultPort);
		PlayerLoop.LoadLevelNow("GarageScene");
		Frames(30);
		Assert.Contains(AndroidJavaObject.calls, c => c.StartsWith("sendServer") && c.Contains("ADVERTISE_CONFIG"));
		// The reply is saved under ad_config, and the same object serves as both the server config
		// and the current config.
		Assert.Contains("InterstailHome", PlayerPrefs.GetString("ad_config"));
		Assert.Same(GameData.serverAdConfig, GameData.currentAdConfig);
		Assert.Equal(new[] { "ADMob" }, GameData.currentAdConfig.getAdvertiseItemByType("Interstail").getAdvertiserItems().Select(a => a.getName()));
		Click("racerBtn");
		Assert.Empty(PlayerLoop.errors);
		Assert.Contains("showAd()", AndroidJavaObject.calls);

		// With no server and the config cleared, reloading the garage must rebuild the config from
		// the saved prefs, which contain InterstailHome.
		AndroidJavaObject.adServer = null;
		GameData.currentAdConfig = null;
		GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_MAINMENU;
		PlayerLoop.LoadLevelNow("GarageScene");
		Frames(30);
		Assert.Equal(new[] { "ADMob" }, GameData.currentAdConfig.getAdvertiseItemByType("InterstailHome").getAdvertiserItems().Select(a => a.getName()));
	}

	[Fact]
	public void AReplyWithoutAConfigLeavesTheBuiltInConfigAndSavesNothing()
	{
		server.Dispose();
		string file = Path.GetTempFileName();
		// An empty command map gives an unsuccessful reply, so the built-in default stays current
		// and no ad_config key is written.
		File.WriteAllText(file, "{}");
		using (new AdServer(file))
		{
			AndroidJavaObject.adServer = new IPEndPoint(IPAddress.Loopback, AdServer.DefaultPort);
			PlayerLoop.LoadLevelNow("GarageScene");
			Frames(30);
		}
		File.Delete(file);
		Assert.Contains(AndroidJavaObject.calls, c => c.StartsWith("sendServer") && c.Contains("ADVERTISE_CONFIG"));
		Assert.False(PlayerPrefs.HasKey("ad_config"));
		Assert.Same(GameData.defaultAdConfig, GameData.currentAdConfig);
		Assert.Empty(PlayerLoop.errors);
	}
}
