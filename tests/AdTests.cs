/*
 * Tests the ad library through the host commands that the Fresh base supplies (Run, Find, log,
 * data). Start can write a local properties document and point the AdServer plugin at
 * AdServerStandIn before it runs the first frame. After that, tests advance frames, send native
 * callback messages and press Back with Run. AdEvents is attached to the AdServer object to record
 * which notifications arrive, and Java counts bridge calls in the captured log, so each count is a
 * running total for the test. Until polls frames for up to five seconds where the server's answer
 * arrives on another thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Velvovex;
using Xunit;
using Kind = Velvovex.AdServer.AdServerInterstitialType;

/// <summary>
/// Records the messages AdServer sends to its object.
/// </summary>
public class AdEvents : MonoBehaviour {
	/// <summary>
	/// Each handler only appends a fixed word, so tests check which notifications arrived and how
	/// often.
	/// </summary>
	public List<string> got = new List<string>();
	void AdServer_OnLoadActualParameters() { got.Add("loaded"); }
	void AdServerNewHotLinkLoaded() { got.Add("icon"); }
	void AdServer_OnInterstitialOpen() { got.Add("open"); }
	void AdServer_OnInterstitialClosed() { got.Add("closed"); }
	void AdServer_OnStartupInterstitialClosed() { got.Add("startup closed"); }
	void AdServer_OnIntervalInterstitialOpen() { got.Add("interval open"); }
	void AdServer_OnIntervalInterstitialClose() { got.Add("interval closed"); }
}

/// <summary>
/// The ad library's jobs (A1-A8) and the rules they rest on: properties, the interstitial choice, the helpers' close paths.
/// </summary>
public class AdTests : Fresh {
	/// <summary>
	/// Start attaches this after the first frame, so it is null before Start and misses anything
	/// sent during that frame.
	/// </summary>
	AdEvents events;
	/// <summary>
	/// This is the saved local copy of the properties: A1 finds the packed default here after the
	/// first frame and the server's document once it has loaded.
	/// </summary>
	string local { get { return Path.Combine(data, "1d", "_p"); } }


	/// <summary>
	/// Builds a minimal document with an enabled app named Local and the given screen_ads entries;
	/// Doc("") has an empty list, which the parser still accepts.
	/// </summary>
	static string Doc(string screenAds) {
		return "{\"app\": {\"enable\": 1, \"id\": 1, \"name\": \"Local\"}, \"screen_ads\": [" + screenAds + "]}";
	}

	// Runs the first frame (the plugins start), without the Chartboost and AdBuddiz plugins if asked; doc, if given, is the saved local copy and the server answers with server + "/api/app/1".
	void Start(string doc = null, string server = "/none?", bool plugins = true) {
		// Plugins are removed before the first frame runs, since that frame starts them.
		PluginsManager pm = PluginsManager.Instance;
		if (!plugins)
			pm.plugins.RemoveAll(p => p is ChartboostPM || p is AdBuddizPM);
		if (doc != null) {
			Directory.CreateDirectory(Path.GetDirectoryName(local));
			File.WriteAllText(local, doc);
			pm.plugins.OfType<AdServerPM>().First().ServerAddress = AdServerStandIn.Address + server;
		}
		Run("frames 1");
		events = Find("PluginsManager/AdServerCM").AddComponent<AdEvents>();
	}

	// The server's answer (or its failure) has been handled.
	static bool Loaded() {
		return (bool)typeof(AdServer).GetField("DataLoadedFromServer", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
	}

	/// <summary>
	/// ok is checked before each frame, so no frame runs when it already holds; the limit is
	/// wall-clock time, and the final assert fails the test if ok still does not hold after five
	/// seconds.
	/// </summary>
	static void Until(Func<bool> ok) {
		for (DateTime end = DateTime.Now.AddSeconds(5); DateTime.Now < end && !ok(); Thread.Sleep(10))
			Run("frames 1");
		Assert.True(ok());
	}

	// Calls made on the Java bridges so far.
	int Java(string call) {
		// Counts log lines that start with "Java ", a bridge name and a dot, then the escaped
		// call, so Java("ShowInterstitial(") matches that call on any bridge with any arguments;
		// Multiline lets ^ match at every line.
		return Regex.Matches(log.ToString(), "^Java [^ ]*\\." + Regex.Escape(call), RegexOptions.Multiline).Count;
	}

	void NoErrors() {
		// The Debug class here writes "Error: " before each error and exception, so this catches
		// any logged error.
		Assert.DoesNotContain("Error:", log.ToString());
	}

	[Fact]
	public void A1_Start_PackedDefaultThenServerPropertiesSavedAndIconDownloaded() {
		Start();
		// After the first frame the local copy is still the packed default; the server's answer
		// replaces it only after the Until below.
		Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, AdServer.PACKED_FILE_PATH)), File.ReadAllText(local));
		Until(Loaded);
		Assert.Equal(AdServerStandIn.Document, File.ReadAllText(local));
		Assert.Equal("Stand-in app", AdServer.AppProperties.AppName);
		Assert.Equal(AdServerStandIn.Address + "/icon.png", PlayerPrefs.GetString("AdServerLastHotLink"));
		// Texture2D.LoadImage here reads only a PNG header's size, so a width of 2 shows that the
		// saved _hli file holds the expected icon.
		Texture2D icon = new Texture2D(0, 0);
		icon.LoadImage(File.ReadAllBytes(Path.Combine(data, "1d", "_hli")));
		Assert.Equal(2, icon.width);
		// The list is sorted because the icon and load notices may arrive in either order.
		Assert.Equal(new[] { "icon", "loaded" }, events.got.OrderBy(e => e));
		NoErrors();
	}

	[Fact]
	public void A2_HotLink_ButtonShowsIconAndOpensLink() {
		// A server that answers only after the 4 s startup timeout has raised the load.
		TcpListener slow = new TcpListener(IPAddress.Loopback, 0);
		slow.Start();
		PluginsManager.Instance.plugins.OfType<AdServerPM>().First().ServerAddress = "http://127.0.0.1:" + ((IPEndPoint)slow.LocalEndpoint).Port;
		Start();
		Run("frames 130");
		// The load notice here can only have come from the timeout, since the server has not
		// answered yet.
		Assert.Contains("loaded", events.got);
		UITexture button = Find("ApplicationIconContainer").GetComponent<UITexture>();
		// Until the icon arrives, the button holds a texture of width 1.
		Assert.Equal(1, button.mainTexture.width);
		using (TcpClient client = slow.AcceptTcpClient()) {
			NetworkStream stream = client.GetStream();
			StreamReader request = new StreamReader(stream);
			// Reads the request headers up to the blank line, then sends a minimal HTTP/1.1 reply;
			// Content-Length and Connection: close let the client finish reading when the using
			// block closes the socket.
			while (request.ReadLine() != "") { }
			byte[] body = Encoding.UTF8.GetBytes(AdServerStandIn.Document);
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}
		slow.Stop();
		// Width 2 means the downloaded icon replaced the placeholder; png holds the raw bytes that
		// were loaded, so they must match the saved file.
		Until(() => button.mainTexture.width == 2);
		Assert.Equal(File.ReadAllBytes(Path.Combine(data, "1d", "_hli")), ((Texture2D)button.mainTexture).png);
		Run("send HotLinkButton OnClick");
		Assert.Equal("https://play.google.com/store/apps/details?id=com.example.othergame", Application.lastOpenedURL);
		NoErrors();
	}

	[Fact]
	public void A3_Interstitials_StartupAfterDelayNamedAndOnClosing() {
		Start();
		Until(Loaded);
		// Twenty frames are too few for the startup delay and fifteen more are enough, so the
		// delay falls between the two.
		Run("frames 20");
		Assert.False(AdServer.StartInterstitialsOpened);
		Run("frames 15");
		// start: Chartboost and AdBuddiz in random order; AdBuddiz has no ad, so Chartboost is on screen either way.
		Assert.True(AdServer.StartInterstitialsOpened && AdServer.isInterstitialOpened);
		Run("send ChartboostManager didCloseInterstitial");
		Assert.False(AdServer.isInterstitialOpened);
		Assert.Contains("startup closed", events.got);

		// menu: every call, Queue of Chartboost, AdBuddiz (fails), AdMob.
		Assert.Equal("ShowInterstitial(menu): True", Run("ad show menu"));
		Run("send ChartboostManager didCloseInterstitial");
		Assert.Contains("AdBuddiz error interstitial", log.ToString());
		// The menu callback runs only after the last helper in the queue, AdMob, closes.
		Assert.DoesNotContain("menu closed", log.ToString());
		Run("send AdMobManager onAdClosed");
		Assert.Contains("menu closed", log.ToString());
		// A name with no screen ad returns false.
		Assert.Equal("ShowInterstitial(nosuch): False", Run("ad show nosuch"));

		// end: shown once on the first Back, then the app may close.
		Assert.Equal("OnCloseInterstitial: False", Run("ad back"));
		// False keeps the app open while the end interstitial is on screen, and a second Back
		// while it is still open also returns False.
		Assert.True(AdServer.isInterstitialOpened);
		Assert.Equal("OnCloseInterstitial: False", Run("ad back"));
		Run("send ChartboostManager didCloseInterstitial");
		Assert.Equal("OnCloseInterstitial: True", Run("ad back"));
		Assert.Equal(3, events.got.Count(e => e == "closed"));
		NoErrors();
	}

	[Fact]
	public void A3_IntervalInterstitials_AfterTimeAndTaps() {
		Start(Doc("{\"name\": \"interval\", \"enable\": 1, \"info\": {\"interval\": 1, \"Chartboost\": 50, \"AdBuddiz\": 50}},"
			+ "{\"name\": \"tap\", \"enable\": 1, \"info\": {\"count\": 2, \"Chartboost\": 50, \"AdBuddiz\": 50}}"));
		// With interval 1 the ad opens somewhere between 25 and 35 frames.
		Run("frames 25");
		Assert.DoesNotContain("interval open", events.got);
		Run("frames 10");
		Assert.Equal(1, events.got.Count(e => e == "interval open"));
		// 50/50: Chartboost stays on screen, AdBuddiz has no ad and closes at once.
		if (AdServer.isInterstitialOpened)
			Run("send ChartboostManager didCloseInterstitial");
		Assert.False(AdServer.isInterstitialOpened);
		// Each tap spans two frames, finger down and then lifted; with count 2, three taps give
		// exactly one more interval ad.
		for (int i = 0; i < 3; i++) {
			Run("touch 5 5");
			Run("frames 1");
			Run("touch off");
			Run("frames 1");
		}
		Assert.Equal(2, events.got.Count(e => e == "interval open"));
	}

	[Fact]
	public void A4_FindAdProperties_ByName() {
		Start();
		Until(Loaded);
		// .Value throws if no screen ad is named menu.
		AdServer.AdServerProperty menu = AdServer.FindScreenAdProperties("menu").Value;
		Assert.Equal(1, menu.scrAd_Custom_period);
		Assert.Equal(AdServer.AdServerShowType.Queue, menu.scrAd_StartShowType);
		// The type is a set of flags, and the queue lists the same helpers in showing order.
		Assert.Equal(Kind.Chartboost | Kind.AdBuddiz | Kind.AdMob, menu.scrAd_InterstitialType);
		Assert.Equal(new[] { Kind.Chartboost, Kind.AdBuddiz, Kind.AdMob }, menu.scrAd_Queue);
		// main has a banner but no screen ad.
		Assert.Null(AdServer.FindScreenAdProperties("main"));
		Assert.Equal("banner main: shift 0 10, pivot Bottom", Run("ad banner main"));
		Assert.Equal("no banner menu", Run("ad banner menu"));
	}

	[Fact]
	public void A5_Pushes_ScheduledFromTheServerProperties() {
		Start();
		Until(Loaded);
		// Assert.Single fails unless exactly one notification was scheduled.
		LocalNotifications.Notification n = Assert.Single(LocalNotifications.Scheduled);
		Assert.Equal(("Come back", "The office is waiting for you!", 1, 24, 3, 1), (n.Title, n.Text, n.Group, n.RepeatHours, n.Count, n.Priority));
		// The notification fires about 24 hours ahead; the lower bound allows for the time the
		// test takes.
		Assert.InRange((n.FireTime - DateTime.Now).TotalHours, 23.9, 24);
	}

	[Fact]
	public void A6_AdMob_InitLoadStartupShowAndReload() {
		Start();
		// Start makes one listener registration and one init call, and leaves a single
		// AdMobManager object.
		Assert.Equal(1, Java("SetListenerName(AdMobManager)"));
		Assert.Equal(1, Java("Init(test-unit)"));
		Assert.Single(Engine.Objects, g => g.name == "AdMobManager");
		Run("send AdMobManager onInitComplete");
		Assert.True(AdMob.isInited);
		// Loading starts only once init completes, and the startup interstitial is shown when that
		// load completes.
		Assert.Equal(1, Java("LoadInterstitial("));
		Run("send AdMobManager onAdLoaded");
		Assert.Equal(1, Java("ShowInterstitial("));
		Run("send AdMobManager onAdClosed");
		Run("send AdMobManager onAdFailedToLoad offline");
		// A close and a failed load each start a new load, which makes three, but the next load
		// completes without showing anything by itself.
		Assert.Equal(3, Java("LoadInterstitial("));
		Run("send AdMobManager onAdLoaded");
		Assert.Equal(1, Java("ShowInterstitial("));
		List<bool> got = new List<bool>();
		// Opening by hand shows the loaded ad and reports true on close.
		AdMobDummy.AdMobPlugin.OpenInterstitial(got.Add);
		Assert.Equal(2, Java("ShowInterstitial("));
		Run("send AdMobManager onAdClosed");
		Assert.Equal(new[] { true }, got);
		NoErrors();
	}

	[Fact]
	public void A7_Chartboost_InterstitialMoreAppsCanCloseAndStop() {
		Start();
		Assert.Equal((1, 1), (Java("Init(test-app, test-signature)"), Java("SetListenerName(ChartboostManager)")));
		ChartboostInterstititalHelper cb = AdBuddizChartboostInterstitialDummy.ChartBoostHelper;
		List<bool> got = new List<bool>();
		cb.OpenInterstitial(got.Add);
		Assert.Equal(1, Java("ShowInterstitial("));
		Run("send ChartboostManager didCloseInterstitial");
		cb.OpenMoreApps(got.Add);
		Assert.Equal(1, Java("ShowMoreApps("));
		Assert.Equal(2, Java("CacheMoreApps("));
		Run("send ChartboostManager didCloseMoreApps");
		Assert.Equal(new[] { true, true }, got);
		Assert.False(cb.CanCloseMoreApps());
		Run("frames 2");
		// Pausing stops Chartboost and resuming starts it again, so StartCB reaches 2 counting the
		// call made at start.
		Run("pause on");
		Assert.Equal(1, Java("StopCB("));
		Run("pause off");
		Assert.Equal(2, Java("StartCB("));
		NoErrors();
	}

	[Fact]
	public void A8_AdBuddiz_InterstitialFailsToShowAndReportsFalse() {
		Start();
		List<bool> got = new List<bool>();
		AdBuddizChartboostInterstitialDummy.AdBuddizHelper.OpenInterstitial(got.Add);
		// AdBuddiz has no ad, which is logged at once, and the false result comes with adHidden.
		Assert.Contains("AdBuddiz error interstitial: no ad to show", log.ToString());
		Run("send AdBuddizManager adHidden");
		Assert.Equal(new[] { false }, got);
	}

	[Fact]
	public void Properties_ParsedWithDefaultsForMissingKeys() {
		AdServer.AdServerProperty? app, links;
		AdServer.AdServerProperty[] ads, banners, pushes;
		// Types and queue entries are flag numbers given as strings: "9" gives Chartboost and
		// AdMob, and the queue "8", "x", "1" gives AdMob then Chartboost, dropping x.
		AdServerUtils.ParseProperties("{\"app\": {\"id\": 7}, \"screen_ads\": [{\"name\": \"menu\", \"type\": \"9\", \"info\": {\"showtype\": 1}, \"q\": [\"8\", \"x\", \"1\"]}, {}],"
			+ " \"banners\": [{}], \"pushes\": [{}]}", out app, out ads, out banners, out pushes, out links);
		Assert.Equal(7, app.Value.ID);
		// An app without enable is disabled, and a document without hot-link keys still gives
		// links with empty defaults.
		Assert.False(app.Value.isEnabled);
		Assert.Equal("", links.Value.lnk_CurrentHotLink);
		Assert.Null(links.Value.lnk_CurrentHotLink_Icon);
		Assert.Equal(-1, links.Value.lnk_CurrentHotLink_IconVersion);
		Assert.Equal(Kind.Chartboost | Kind.AdMob, ads[0].scrAd_InterstitialType);
		Assert.Equal(AdServer.AdServerShowType.Queue, ads[0].scrAd_StartShowType);
		Assert.Equal(new[] { Kind.AdMob, Kind.Chartboost }, ads[0].scrAd_Queue);
		AdServer.AdServerProperty bare = ads[1];
		// An entry with no keys gets these defaults.
		Assert.Equal((false, (Kind)0, AdServer.AdServerShowType.One, 0f, 60f, 15, 0, 0f), (bare.isEnabled, bare.scrAd_InterstitialType, bare.scrAd_StartShowType,
			bare.scrAd_StartDelay, bare.scrAd_TimeInterval_interval, bare.scrAd_TapInterval_interval, bare.scrAd_Custom_period, bare.scrAd_Interval_Chance(Kind.Chartboost)));
		Assert.True(bare.scrAd_isCustom);
		Assert.Empty(bare.scrAd_Queue);
		Assert.Equal((AdServer.AdServerBannerPivot.Center, 0, 0), (banners[0].ban_Pivot, banners[0].ban_Xoffset, banners[0].ban_Yoffset));
		Assert.Equal((24, 0, 0, ""), (pushes[0].push_Period, pushes[0].push_Length, pushes[0].push_StartTime, pushes[0].push_Name));
	}

	[Theory]
	[InlineData("not json")]
	[InlineData("[1, 2]")]
	[InlineData("{\"screen_ads\": []}")]
	public void Properties_BadAnswerRejected(string answer) {
		// Text that is not JSON, a JSON array and an object without app are all rejected, while a
		// bare Doc passes.
		Assert.False(AdServerUtils.ParseReceivedPropertiesWithoutErrors(answer, "url"));
		Assert.True(AdServerUtils.ParseReceivedPropertiesWithoutErrors(Doc(""), "url"));
	}

	[Fact]
	public void Properties_BadServerAnswerLeavesTheSavedOnes() {
		// The stand-in answers "/icon.png?/api/app/1" with its icon: not a properties document.
		Start(Doc(""), "/icon.png?");
		Until(Loaded);
		Assert.Contains("Wrong answer from", log.ToString());
		// The rejected answer leaves the saved copy, the loaded properties and PlayerPrefs
		// untouched.
		Assert.Equal(Doc(""), File.ReadAllText(local));
		Assert.Equal("Local", AdServer.AppProperties.AppName);
		Assert.False(PlayerPrefs.HasKey("AdServerLastHotLink"));
	}

	/// <summary>
	/// Both entries have type 17 and queue 1, 16; the Java counts below show that 1 opens a
	/// Chartboost interstitial and 16 opens Chartboost More Apps.
	/// </summary>
	const string OneAndQueue = "{\"name\": \"one\", \"enable\": 1, \"type\": 17, \"info\": {\"showtype\": 0}, \"q\": [\"1\", \"16\"]},"
		+ "{\"name\": \"queue\", \"enable\": 1, \"type\": 17, \"info\": {\"showtype\": 1}, \"q\": [\"1\", \"16\"]}";

	[Fact]
	public void ShowTypes_QueueShowsEachInOrder_OneStopsAtTheFirstThatCloses() {
		Start(Doc(OneAndQueue));
		int closed = 0;
		// queue shows the interstitial first and More Apps only after it closes; the callback runs
		// once, after both.
		Assert.True(AdServer.ShowInterstitial("queue", () => closed++));
		Assert.Equal((1, 0), (Java("ShowInterstitial("), Java("ShowMoreApps(")));
		Run("send ChartboostManager didCloseInterstitial");
		Assert.Equal((1, 1, 0), (Java("ShowInterstitial("), Java("ShowMoreApps("), closed));
		Run("send ChartboostManager didCloseMoreApps");
		Assert.Equal(1, closed);

		// One: a random first; a failure passes to the other, a close ends the show.
		Assert.True(AdServer.ShowInterstitial("one", () => closed++));
		// The random first choice is read back from the counts: More Apps at 2 means it went
		// first.
		bool moreAppsFirst = Java("ShowMoreApps(") == 2;
		Assert.Equal(3, Java("ShowInterstitial(") + Java("ShowMoreApps("));
		// A failure moves on to the other helper without running the callback.
		Run("send ChartboostManager " + (moreAppsFirst ? "didFailToLoadMoreApps" : "didFailToLoadInterstitial"));
		Assert.Equal((2, 2, 1), (Java("ShowInterstitial("), Java("ShowMoreApps("), closed));
		Run("send ChartboostManager " + (moreAppsFirst ? "didCloseInterstitial" : "didCloseMoreApps"));
		Assert.Equal(2, closed);
		Assert.True(AdServer.ShowInterstitial("one", () => closed++));
		Assert.Equal(5, Java("ShowInterstitial(") + Java("ShowMoreApps("));
		// Extra close messages show nothing more and do not run the callback again.
		Run("send ChartboostManager didCloseInterstitial");
		Run("send ChartboostManager didCloseMoreApps");
		Assert.Equal(5, Java("ShowInterstitial(") + Java("ShowMoreApps("));
		Assert.Equal(3, closed);
		Assert.False(AdServer.isInterstitialOpened);
	}

	[Theory]
	[InlineData(1, 0, "TTTT")]
	[InlineData(1, 3, "TFFT")]
	[InlineData(0, 0, "FFFF")]
	public void NamedInterstitial_ShownEveryPeriodCalls(int enable, int everycall, string shown) {
		// Type and queue 2 name a helper that closes within the call, so closed rises at once for
		// each shown ad, while refused calls do not run the callback; with everycall 3 the first
		// call shows and then every third one, giving TFFT.
		Start(Doc("{\"name\": \"menu\", \"enable\": " + enable + ", \"type\": 2, \"info\": {\"everycall\": " + everycall + "}, \"q\": [\"2\"]}"));
		int closed = 0;
		string got = "";
		for (int i = 0; i < 4; i++)
			got += AdServer.ShowInterstitial("menu", () => closed++) ? "T" : "F";
		Assert.Equal(shown, got);
		Assert.Equal(shown.Count(c => c == 'T'), closed);
	}

	[Theory]
	[InlineData("Chartboost", "ChartboostManager didCloseInterstitial")]
	[InlineData("ChartboostAppWall", "ChartboostManager didCloseMoreApps")]
	[InlineData("AdMob", "AdMobManager onAdClosed")]
	[InlineData("AdBuddiz", null)]
	public void IntervalInterstitial_ChancesChooseTheHelper(string helper, string close) {
		// A chance of 100 always picks that helper; AdBuddiz has no ad and closes at once, so no
		// message is needed.
		Start(Doc("{\"name\": \"interval\", \"enable\": 1, \"info\": {\"interval\": 1, \"" + helper + "\": 100}}"));
		Run("frames 35");
		Assert.Contains("interval open", events.got);
		Assert.Equal(close != null, AdServer.isInterstitialOpened);
		if (close != null)
			Run("send " + close);
		Assert.Equal(new[] { "interval open", "interval closed" }, events.got.Where(e => e.StartsWith("interval")));
	}

	[Fact]
	public void NoNetwork_InterstitialsCanceledAndOnCloseCalled() {
		Start(Doc(OneAndQueue + ", {\"name\": \"end\", \"enable\": 1, \"type\": 1, \"q\": [\"1\"]}"));
		Until(Loaded);
		Run("online off");
		bool closed = false;
		// Offline, the queue is refused but its callback still runs, and Back lets the app close
		// at once because end is not shown.
		Assert.False(AdServer.ShowInterstitial("queue", () => closed = true));
		Assert.True(closed);
		Assert.True(AdServer.OnCloseInterstitial());
		Assert.False(AdServer.isInterstitialOpened);
		Assert.Equal(0, Java("ShowInterstitial(") + Java("ShowMoreApps("));
	}

	[Theory]
	[InlineData(false, "didCloseInterstitial", true)]
	[InlineData(false, "didClickInterstitial", true)]
	[InlineData(false, "didFailToLoadInterstitial", false)]
	[InlineData(true, "didCloseMoreApps", true)]
	[InlineData(true, "didClickMoreApps", true)]
	[InlineData(true, "didFailToLoadMoreApps", false)]
	public void ChartboostHelper_ReportsEachCloseOnce(bool moreApps, string message, bool result) {
		Start(Doc(""));
		List<bool> got = new List<bool>();
		ChartboostInterstititalHelper cb = AdBuddizChartboostInterstitialDummy.ChartBoostHelper;
		if (moreApps) cb.OpenMoreApps(got.Add);
		else cb.OpenInterstitial(got.Add);
		// Whatever the first message is, later messages of every kind must not add a second
		// result; a click counts as success.
		Run("send ChartboostManager " + message);
		foreach (string then in moreApps ? new[] { "didCloseMoreApps", "didClickMoreApps", "didFailToLoadMoreApps" } : new[] { "didCloseInterstitial", "didClickInterstitial", "didFailToLoadInterstitial" })
			Run("send ChartboostManager " + then);
		Assert.Equal(new[] { result }, got);
	}

	[Theory]
	[InlineData("onAdClosed", true)]
	[InlineData("onAdFailedToLoad", false)]
	public void AdMobHelper_ReportsEachCloseOnce(string message, bool result) {
		Start(Doc(""));
		List<bool> got = new List<bool>();
		AdMobDummy.AdMobPlugin.OpenInterstitial(got.Add);
		// A failed load reports false, and the later messages add nothing.
		Run("send AdMobManager " + message);
		Run("send AdMobManager onAdClosed");
		Run("send AdMobManager onAdFailedToLoad");
		Assert.Equal(new[] { result }, got);
	}

	[Fact]
	public void AdHelpers_WithoutTheirPlugins_ReportFalseAtOnce() {
		// Without their plugins the helpers report false at once, CanCloseMoreApps returns true,
		// and pausing sends nothing to Chartboost.
		Start(Doc(""), plugins: false);
		List<bool> got = new List<bool>();
		ChartboostInterstititalHelper cb = AdBuddizChartboostInterstitialDummy.ChartBoostHelper;
		cb.OpenInterstitial(got.Add);
		cb.OpenMoreApps(got.Add);
		AdBuddizChartboostInterstitialDummy.AdBuddizHelper.OpenInterstitial(got.Add);
		Assert.Equal(new[] { false, false, false }, got);
		Assert.True(cb.CanCloseMoreApps());
		Run("pause on");
		Assert.Equal(0, Java("ShowInterstitial(") + Java("ShowMoreApps(") + Java("StopCB("));
		Assert.DoesNotContain("AdBuddiz error", log.ToString());
	}
}
