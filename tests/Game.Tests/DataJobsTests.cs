/*
 * Drives the save, remote config, geoip, tuner, stats, analytics, cloud data and promotion
 * plug-ins through boots, pauses and restarts. Each test checks the results against the test
 * server's request log and the game's stored state. PauseAndRestart plays the app being killed in
 * the background, so only what the pause handling persists carries over to the next Boot.
 * RequestsTo counts server hits per path, which lets a test tell a cached result from a fresh
 * download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameStart;
using NOGCloudData;
using UnityEngine;
using Xunit;

public class DataJobsTests : GameTest
{
	/// <summary>
	/// Counts the test server's logged requests with exactly this path; tests take a count before
	/// an action and compare it after.
	/// </summary>
	static int RequestsTo(string path) => GameSetup.Server.Requests.Count(r => r.Path == path);

	// What the app does when it goes to the background and is killed there.
	void PauseAndRestart()
	{
		EngineHost.SendApplicationPause(true);
		// The short run lets the pause handling finish over a few frames before Boot starts the
		// game over; SaveDataSurvivesARestart makes no explicit save, so its values reach the next
		// boot only through this pause.
		Run(0.2f);
		Boot();
	}

	[Fact]
	public void SaveDataSurvivesARestart()
	{
		// The volume button turns sound effects off, which is checked after the restart.
		Singleton<GameMgr>.Instance.Settings.OnVolumeBtnDown();
		Db.OutterStageOrder = 4;
		PauseAndRestart();
		Assert.False(Db.IsEnableSfx);
		Assert.Equal(4, Db.OutterStageOrder);
		// Each boot counts one more home showing and one more session, so the second boot reads 2
		// for both.
		Assert.Equal(2, Db.NumOfHomeSceneShow);
		Assert.Equal(2, TechMgr.Stats.db.numOfSessions);
	}

	[Fact]
	public void DamagedSaveStartsOnFreshDefaults()
	{
		Db.OutterStageOrder = 4;
		// A good save holding stage 4 is written first, then replaced in PlayerPrefs by truncated
		// XML, so the boot cannot fall back on the older values.
		TechMgr.Datastore.SaveGameDbToDiskIfOk();
		PlayerPrefs.SetString("GameDb", "<GameDb><gameDbSchemaVersion>oops");
		Boot();
		Assert.NotNull(Find<HomeScene>());
		// Stage 0 and a showing count of 1 show the damaged save was dropped for defaults, not
		// merged with them.
		Assert.Equal(0, Db.OutterStageOrder);
		Assert.Equal(1, Db.NumOfHomeSceneShow);
		// The object read here as Db must be the one the datastore saves, so that changes made
		// through Db reach later saves.
		Assert.Same(Db, TechMgr.Datastore.GetModel<GameDb>());
	}

	[Fact]
	public void SchemaOneSaveIsUpgradedOnStart()
	{
		// Writes a schema 1 save with a five-entry RivalMode_GifShare array; the upgrade on boot
		// pads it to ten entries with false and keeps the first five.
		Db.gameDbSchemaVersion = 1;
		Db.RivalMode_GifShare = new[] { true, false, true, false, true };
		TechMgr.Datastore.SaveGameDbToDiskIfOk();
		Boot();
		Assert.Equal(2, Db.gameDbSchemaVersion);
		Assert.Equal(new[] { true, false, true, false, true, false, false, false, false, false }, Db.RivalMode_GifShare);
		// The upgraded save is written back on boot, so PlayerPrefs already holds version 2
		// without any further save call.
		Assert.Contains("<gameDbSchemaVersion>2<", PlayerPrefs.GetString("GameDb"));
	}

	[Fact]
	public void RemoteConfigIsDownloadedCachedAndUsedAfterRestart()
	{
		// The first boot downloaded config version 2 from the test server and cached it as
		// RemoteConfig.xml under the data path.
		Assert.Equal(2, TechMgr.Remote.Config.ConfigVersion);
		Assert.Contains("<ConfigVersion>2<", File.ReadAllText(Path.Combine(DataPath, "OGRemote", "RemoteConfig.xml")));
		int downloads = RequestsTo("/remote/config");
		Db.isTutorialPass = true;
		Db.OutterStageOrder = 2;
		// These values are in place before the restart, so the boot evaluates isEndlessModeShow
		// with them under the cached config.
		TechMgr.Stats.db.dateTimeFirstActive = DateTime.UtcNow.AddDays(-2);
		PauseAndRestart();
		Assert.Equal("live", TechMgr.Remote.Config.ConfigSource);
		// No download happened on the restart because the cached file was still fresh, yet the
		// source still reads live.
		Assert.Equal(downloads, RequestsTo("/remote/config"));
		// The live config opens the endless modes from stage 2; the built-in default waits for stage 3.
		Assert.True(Db.isEndlessModeShow);
	}

	[Fact]
	public void StaleRemoteConfigIsDownloadedAgainOnResume()
	{
		int downloads = RequestsTo("/remote/config");
		// Pausing and resuming right away with a fresh cache must not fetch the config again.
		EngineHost.SendApplicationPause(true);
		EngineHost.SendApplicationPause(false);
		Run(0.5f);
		Assert.Equal(downloads, RequestsTo("/remote/config"));
		// A cache file last written seven hours ago counts as stale, so the next resume downloads
		// once more within three seconds.
		File.SetLastWriteTime(Path.Combine(DataPath, "OGRemote", "RemoteConfig.xml"), DateTime.Now.AddHours(-7));
		EngineHost.SendApplicationPause(true);
		EngineHost.SendApplicationPause(false);
		Assert.True(RunUntil(() => RequestsTo("/remote/config") == downloads + 1, 3f));
	}

	[Fact]
	public void GeoipCountryIsDetectedOnceAndKept()
	{
		Assert.True(TechMgr.Geoip.m_db.isDetectSuccess);
		Assert.Equal(GameSetup.Server.Country, TechMgr.Geoip.m_db.country.iso_code);
		Assert.False(string.IsNullOrEmpty(TechMgr.Geoip.m_db.country.names.en));
		int asked = RequestsTo("/geoip");
		// Boot reuses the stored country: the iso code stays the server's and the /geoip count is
		// unchanged.
		Boot();
		Assert.Equal(GameSetup.Server.Country, TechMgr.Geoip.m_db.country.iso_code);
		Assert.Equal(asked, RequestsTo("/geoip"));
	}

	[Fact]
	public void TunerSetSwitchesAreKeptInAnalyticsAutoDb()
	{
		AnalyticsAutoDB auto = TechMgr.Analytics.m_autoDb;
		int first = auto.tunerSelectedSetOrder;
		Assert.Equal(2, TechMgr.Tuner.TunerDB.ABSet.Count);
		Assert.Same(TechMgr.Tuner.TunerDB.ABSet[first], TechMgr.Tuner.selectedABSet);
		// Switching records the new set order and its difficulty level in the analytics auto db at
		// once, before any restart.
		TechMgr.Tuner.SwitchSet(true);
		// With exactly two sets, 1 - first maps 0 to 1 and 1 to 0, so the switch lands on the
		// other set.
		int next = 1 - first;
		Assert.Equal(next, auto.tunerSelectedSetOrder);
		Assert.Equal(TechMgr.Tuner.selectedABSet.difficultyLevel, auto.tunerSelectedDifficultyLevel);
		PauseAndRestart();
		Assert.Equal(next, TechMgr.Analytics.m_autoDb.tunerSelectedSetOrder);
		Assert.Same(TechMgr.Tuner.TunerDB.ABSet[next], TechMgr.Tuner.selectedABSet);
		// After the restart the switch still moves between the two sets, bringing back the first
		// order.
		TechMgr.Tuner.SwitchSet(false);
		Assert.Equal(first, TechMgr.Analytics.m_autoDb.tunerSelectedSetOrder);
	}

	[Fact]
	public void TunerLoadsItsSetsFromTheSheet()
	{
		// GetSheetValue loads set data from the sheet asynchronously; the name Sheet-B shows slot
		// 1 now holds the sheet's set, whose difficulty 3 is recorded.
		TechMgr.Tuner.SelectSet(1);
		TechMgr.Tuner.GetSheetValue();
		Assert.True(RunUntil(() => TechMgr.Tuner.selectedABSet.name == "Sheet-B", 5f));
		Assert.Equal(3, TechMgr.Analytics.m_autoDb.tunerSelectedDifficultyLevel);
		TechMgr.Tuner.SwitchSet(true);
		PauseAndRestart();
		// After a switch and a restart a set is still selected.
		Assert.NotNull(TechMgr.Tuner.selectedABSet);
	}

	[Fact]
	public void StatsCountAppTimeSessionsAndDays()
	{
		OGStatsDb stats = TechMgr.Stats.db;
		float appTime = stats.appTimeInSeconds;
		Run(2f);
		// Two seconds of frames add about two seconds of app time; the band allows for the frame
		// steps.
		Assert.InRange(stats.appTimeInSeconds - appTime, 1.9f, 2.1f);
		Assert.True(stats.isUserAlreadyBeSampled);
		Assert.True(stats.isUserInSampleRange);
		EngineHost.SendApplicationPause(true);
		// Backdating first and last activity while paused makes the resume see a new day, so one
		// active day is counted.
		stats.dateTimeLastActive = DateTime.UtcNow.AddDays(-1);
		stats.dateTimeFirstActive = DateTime.UtcNow.AddDays(-3);
		EngineHost.SendApplicationPause(false);
		Assert.Equal(1, stats.numOfDaysActive);
		float saved = stats.appTimeInSeconds;
		PauseAndRestart();
		// Read again after Boot, as the restarted plug-in may hold a different stats object.
		stats = TechMgr.Stats.db;
		Assert.Equal(2, stats.numOfSessions);
		// First activity backdated three days gives 3 days installed, while active days stay at 1.
		Assert.Equal(3, stats.numOfDaysInstalled);
		Assert.Equal(1, stats.numOfDaysActive);
		Assert.True(stats.appTimeInSeconds >= saved);
	}

	[Fact]
	public void AnalyticsArePostedFromTheSecondLaunch()
	{
		string guid = TechMgr.Analytics.m_autoDb.userGuid;
		// Counts only posts whose form carries this user's guid, ignoring posts from any other
		// guid.
		Func<int> posts = () => GameSetup.Server.AnalyticsReceived.Count(p => p.Form.TryGetValue("user_guid", out string g) && g == guid);
		// The first launch posts nothing; after the restart one post arrives, its data field
		// holding the AnalyticsAutoDB XML.
		Assert.Equal(0, posts());
		PauseAndRestart();
		Assert.True(RunUntil(() => posts() == 1, 3f));
		Assert.Contains("<AnalyticsAutoDB", GameSetup.Server.AnalyticsReceived.Last(p => p.Form["user_guid"] == guid).Form["data"]);
		// Out of the sample range, a direct post request sends nothing.
		TechMgr.Stats.db.isUserInSampleRange = false;
		TechMgr.Analytics.PostDataToServerIfOk();
		Run(0.5f);
		Assert.Equal(1, posts());
		// The stale config forces a download on this restart, yet the user stays out of the sample
		// and no post is sent.
		File.SetLastWriteTime(Path.Combine(DataPath, "OGRemote", "RemoteConfig.xml"), DateTime.Now.AddHours(-7));
		PauseAndRestart();
		Run(2f);
		Assert.False(TechMgr.Stats.db.isUserInSampleRange);
		Assert.Equal(1, posts());
	}

	[Fact]
	public void CloudDataPutAndGetSingleAndMultiple()
	{
		// Reached only from the backdoor's entries, which call these plug-in methods.
		OGCloudData cloud = TechMgr.CloudData;
		var results = new List<string>();
		string got = null;
		Dictionary<string, string> gotMany = null;
		// Callbacks receive an error string, empty on success; the server stores each key prefixed
		// with the SKU and a colon.
		cloud.PutUserData("best", "42", e => results.Add(e));
		cloud.PutMultipleUserData(new Dictionary<string, string> { { "k1", "one" }, { "k2", "two" } }, e => results.Add(e));
		Assert.True(RunUntil(() => results.Count == 2, 3f));
		Assert.Equal("42", GameSetup.Server.CloudStore[OGKey.Sku + ":best"]);
		cloud.GetUserData("best", (e, d) => { results.Add(e); got = d; });
		cloud.GetUserData("none", (e, d) => results.Add(e));
		cloud.GetMultipleUserData(new List<string> { "k1", "k2", "none" }, (e, d) => { results.Add(e); gotMany = d; });
		Assert.True(RunUntil(() => results.Count == 5, 3f));
		Assert.Equal(new[] { "", "", "" }, results.Take(3));
		// A lookup of an unknown key reports DataNotFound.
		Assert.Contains("DataNotFound", results);
		Assert.Equal("42", got);
		// Asking for k1, k2 and the unknown none yields only k1 and k2 in the dictionary.
		Assert.Equal(new Dictionary<string, string> { { "k1", "one" }, { "k2", "two" } }, gotMany);
	}

	[Fact]
	public void PromotionCodesAreRefusedByTheServerAndUsedCodesLocally()
	{
		// Reached only from the backdoor's "Promotion Code" entry, which calls Redeem.
		OGPromotion promotion = Find<OGPromotion>();
		var answers = new List<(string code, bool ok, bool used)>();
		OGPromotionDel done = (code, ok, used, sku, disabled, exceed, limit, expired, date, qty, cur) => answers.Add((code, ok, used));
		int asked = RequestsTo("/api/promotion/redeem");
		// Redeem asks for the code on the on-screen keyboard; the short run gives it frames before
		// the answer is typed.
		promotion.Redeem(done);
		Run(0.1f);
		Assert.True(TouchScreenKeyboard.HostAnswer("fresh7"));
		Assert.True(RunUntil(() => answers.Count == 1, 3f));
		// The typed code reaches the server upper-cased; the server refuses it, so ok and used are
		// false and nothing is stored under the code in PlayerPrefs.
		Assert.Equal(("FRESH7", false, false), answers[0]);
		Assert.Equal(asked + 1, RequestsTo("/api/promotion/redeem"));
		Assert.Equal(0, PlayerPrefs.GetInt("FRESH7"));
		// A PlayerPrefs entry of 1 under a code marks it used locally: the answer reports used
		// with the code as typed, and no request reaches the server.
		PlayerPrefs.SetInt("GIFT42", 1);
		promotion.Redeem(done);
		Run(0.1f);
		Assert.True(TouchScreenKeyboard.HostAnswer("gift42"));
		Assert.True(RunUntil(() => answers.Count == 2, 3f));
		Assert.Equal(("gift42", false, true), answers[1]);
		Assert.Equal(asked + 1, RequestsTo("/api/promotion/redeem"));
	}
}
