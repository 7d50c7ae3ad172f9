using System;

/// <summary>
/// The main save game (TechMgr.Datastore.GameDb), stored as XML or JSON. A new one is schema 2,
/// virgin, with sound on and the bias values of the default tuner set.
/// </summary>
[Serializable]
public class GameDb
{
	//-----Schema and flags-----
	public int gameDbSchemaVersion = 2;
	public bool isVirginDb = true;
	public bool IsEnableSfx = true;
	public bool IsRemoveAds = false;

	//-----Progress-----
	public bool isTutorialStart = false;
	public bool Tutorial_IsFirstPartPass = false;
	public bool isTutorialPass = false;
	public bool isImReadyClick = false;
	public int Tutorial_RetryCount = 0;
	/// <summary>
	/// Ladder stage 0 to 9.
	/// </summary>
	public int OutterStageOrder = 0;
	/// <summary>
	/// Tournament stage 0 to 5.
	/// </summary>
	public int OGTournamentStageOrder = 0;
	/// <summary>
	/// Tournament rivals on the bridge, one per tournament stage.
	/// </summary>
	public int ExtraRivalCount = 6;
	public bool IsRivalModeComplete = false;
	public bool isAllLevelComplete = false;
	public bool isTournamentModeEnter = false;
	public bool isTournamentModeComplete = false;
	public bool isEndlessModeShow = false;
	public bool isEndlessModeEnter = false;
	public bool isEndlessEndterAnyMode = false;
	public bool HomeScene_FirstTimeAlertShow = false;
	public bool isWin3BallToPassShow = false;
	public bool isWin5BallToPassShow = false;
	public bool isLevel5RatusShow = false;
	public bool IsBridgeScrolledByUser = false;

	//-----Difficulty-----
	/// <summary>
	/// 0 until the level test sets 1 to 4.
	/// </summary>
	public int UserLevelType = 0;
	public float UserBiasPercentage = 0.45f;
	public float BiasPercentagePivot = 10f;
	public float Slow_BiasPercentage = 0.7f;
	public float Middle_BiasPercentage = 0.45f;
	public float MiddleHigh_BiasPercentage = 0.45f;
	public float Fast_BiasPercentage = 0.3f;
	public float TutorialBias = 1f;

	//-----Retry counts-----
	/// <summary>
	/// Indexed by OutterStageOrder * 5 + PlayerScore: 10 stages of up to 5 points.
	/// </summary>
	public int[] StageRetryCount = new int[50];
	/// <summary>
	/// Indexed by OutterStageOrder.
	/// </summary>
	public int[] OutterStageRetryCount = new int[10];
	/// <summary>
	/// Indexed by OutterStageOrder.
	/// </summary>
	public int[] ReviveCount = new int[10];

	//-----Share and rate-----
	/// <summary>
	/// One flag per share GIF (index 0 to 7); 10 slots since schema 2.
	/// </summary>
	public bool[] RivalMode_GifShare = new bool[10];
	public int RivalMode_CurShareGIFIndex = 0;
	public int RivalMode_LastShareShowsUp = 0;
	public int NumOfRateUsShow = 0;
	public int NumOfShareShow = 0;
	public int NumOfShareShare = 0;
	public int NumOfShareClose = 0;

	//-----Ads-----
	public int NumOfHomeSceneShow = 0;
	public int NumOfInterstitialShow = 0;
	public int NumOfCrossSellShow = 0;
	public int LastInterstitialShowTimeInSeconds = 0;
	public int NumOfTodayVideoWatch = 0;
	public bool RunOutOfVideoQuota = false;
	/// <summary>
	/// year * 372 + month * 31 + day of the day the quota last ran out or was renewed.
	/// </summary>
	public int RunOutOfVideoQuotaDate = 0;
	public int NumOfReviveShow = 0;
	public int NumOfReviveWatch = 0;
	public int NumOfReviveClose = 0;

	//-----Endless modes-----
	public EndlessModeData EyesightData = new EndlessModeData();
	public EndlessModeData ConcentrateData = new EndlessModeData();
	public EndlessModeData InvertData = new EndlessModeData();
}
