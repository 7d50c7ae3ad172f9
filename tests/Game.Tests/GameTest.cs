// Shared set-up for the tests: each test boots the game the way the start does (GameSetup.Boot: the server stand-in,
// the asset table, the first scene) in a fresh data folder, then drives it with game-time frames.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameStart;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	static GameTest()
	{
		// A free port of this machine's own, so that a running start does not answer the tests.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Environment.SetEnvironmentVariable("OG_SERVER_PORT", ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
		listener.Stop();
	}

	protected GameTest()
	{
		Boot();
	}

	// Boots (again) on the same data folder, as a restart of the app would.
	protected void Boot()
	{
		EngineHost.Reset();
		GameSetup.Boot(DataPath);
		RunUntil(() => UnityEngine.Object.FindObjectOfType<HomeScene>() != null, 10f);
		Run(1f);
	}

	protected static GameDb Db => TechMgr.Datastore.GameDb;

	protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	// Game time only; a short real pause each frame lets the server stand-in's answers arrive.
	protected static void Run(float seconds, float deltaTime = 0.05f)
	{
		for (float t = 0; t < seconds; t += deltaTime)
			Frame(deltaTime);
	}

	protected static bool RunUntil(Func<bool> done, float maxSeconds, float deltaTime = 0.05f)
	{
		for (float t = 0; t < maxSeconds; t += deltaTime)
		{
			if (done())
				return true;
			Frame(deltaTime);
		}
		return done();
	}

	// The player's return through Core: when the hit window opens, the scene's hit button on the side that the ball
	// comes to (GoLeft for A1, GoRight for A2 and A3), or on the other side.
	protected static void Return(BaseScene scene, bool wrongSide = false)
	{
		var core = (Core)scene.GetType().GetField("BTCore").GetValue(scene);
		Assert.True(RunUntil(() => core.IsAbleToHitBack, 10f), "no hit window opened");
		scene.GetType().GetMethod((core.ManAHitPos == "A1") != wrongSide ? "GoLeft" : "GoRight").Invoke(scene, null);
		RunUntil(() => !core.IsInSwingColddown, 2f);
	}

	// Returns each ball until done (e.g. the rival misses and the score moves).
	protected static void ReturnUntil(BaseScene scene, Func<bool> done)
	{
		var core = (Core)scene.GetType().GetField("BTCore").GetValue(scene);
		while (!done())
		{
			Return(scene);
			RunUntil(() => done() || core.IsAbleToHitBack, 5f);
		}
	}

	static void Frame(float deltaTime)
	{
		EngineHost.Frame(deltaTime);
		Thread.Sleep(1);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
