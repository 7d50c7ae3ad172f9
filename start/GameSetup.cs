// The host's part that a Unity build would hold in its scene and prefab files: the first scene's root objects and
// the asset table (prefabs that src loads by name or reaches through a scene's GameObject fields). The start and the
// tests both boot the game through Boot().
using System;
using OGServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameStart
{
	public static class GameSetup
	{
		public static StandInServer Server { get; private set; }

		// Root objects of the first scene, each with the scripts it carries. The four game scenes sit here already
		// (the code only ever finds them); HomeScene comes from Resources/Prefabs/Scenes/HomeScene.
		public static readonly (string name, Type[] scripts)[] FirstScene =
		{
			("Main Camera", new[] { typeof(Camera) }),
			("EventSystem", new[] { typeof(EventSystem) }),
			("OGTech", new[] { typeof(OGTech) }),
			("GameMgr", new[] { typeof(GameMgr) }),
			("RivalModeScene", new[] { typeof(RivalModeScene) }),
			("EyesightModeScene", new[] { typeof(EyesightModeScene) }),
			("ConcentrateModeScene", new[] { typeof(ConcentrateModeScene) }),
			("InvertModeScene", new[] { typeof(InvertModeScene) }),
			("EndlessModeListGroup", new[] { typeof(EndlessController), typeof(EyesightModeListComponent),
				typeof(ConcentrateModeListComponent), typeof(InvertModeListComponent) }),
		};

		static readonly string[] PreplacedScenes = { "RivalModeScene", "EyesightModeScene", "ConcentrateModeScene", "InvertModeScene" };

		// Starts the server stand-in (once per process), points the engine stand-in at its data folder when one is
		// given (else GAME_DATA_PATH or the engine's default), registers the asset table and loads the first scene.
		// Frames are the caller's: the plug-ins and GameMgr start on the first EngineHost.Frame.
		public static GameObject[] Boot(string dataPath = null)
		{
			if (dataPath != null)
				Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
			StartServer();
			RegisterAssets();
			return LoadFirstScene();
		}

		public static StandInServer StartServer()
		{
			if (Server == null || !Server.IsRunning)
			{
				Server = new StandInServer();
				Server.Start();
			}
			WWW.HostRedirect("https://sheets.googleapis.com", Server.Root);
			return Server;
		}

		public static void RegisterAssets()
		{
			EngineHost.RegisterPrefab("OGBackdoorKnob", new[] { typeof(OGBackdoorKnobScript) });
			EngineHost.RegisterPrefab("OGBackdoorPanel", new[] { typeof(OGBackdoorPanelScript) });
			EngineHost.RegisterPrefab("OGBackdoorButton", new[] { typeof(Button) }, "Text");
			EngineHost.RegisterPrefab("OGBackdoorTitle", new[] { typeof(Text), typeof(OGBackdoorTitleScript), typeof(Button), typeof(BackdoorTitleClick) });
			EngineHost.RegisterPrefab("OGBackdoorSpacing", Type.EmptyTypes);
			EngineHost.RegisterPrefab("OGBackdoorInputField", new[] { typeof(InputField) }, "Placeholder");
			EngineHost.RegisterPrefab("OGRateUsTutorialPrefab", new[] { typeof(OGRateUsTutorialController) });
			EngineHost.RegisterPrefab("OGCrossSellAdPrefab", new[] { typeof(OGCrossSellPrefabScript) });
			EngineHost.RegisterPrefab("Fabric", Type.EmptyTypes, "Fabric", "Crashlytics");

			EngineHost.RegisterPrefab("HomeScene.TournamentInfoPrefab", new[] { typeof(TournamentInfo) });
			EngineHost.RegisterPrefab("RivalModeScene.EndingPrefab", new[] { typeof(RivalModeEnding) });
			EngineHost.RegisterPrefab("RivalModeScene.ToturialPrefab", new[] { typeof(RivalModeTutorial) });
			EngineHost.RegisterPrefab("RivalModeScene.RuleGroup", new[] { typeof(RivalModeRule) }, "Alert Group");
			EngineHost.RegisterPrefab("HowToPlayPanel", new[] { typeof(HowToPlayInstruction) });
			foreach (string gif in new[] { "GIFPrefab001_BoxStep", "GIFPrefab002_TwistingBum", "GIFPrefab003_HandUpDown", "GIFPrefab004_A3Cut" })
				EngineHost.RegisterPrefab("ShareGIF." + gif, new[] { typeof(GIFComponent) });

			// Components that src asks for on a prefab's children (the children the loader made for GameObject and
			// Canvas fields, or the named ones above).
			Child("OGBackdoorKnob", "canvas").AddComponent<CanvasScaler>();
			Child("OGBackdoorPanel", "canvas").AddComponent<CanvasScaler>();
			Child("OGBackdoorButton", "Text").AddComponent<Text>();
			Child("OGBackdoorInputField", "Placeholder").AddComponent<Text>();
			Child("OGCrossSellAdPrefab", "canvas").AddComponent<CanvasScaler>();
			Child("OGCrossSellAdPrefab", "adImage").AddComponent<Image>();
			Child("OGRateUsTutorialPrefab", "Phone").AddComponent<Image>();
			Child("OGRateUsTutorialPrefab", "PhoneShadow").AddComponent<Image>();
			Child("OGRateUsTutorialPrefab", "IOSReviewImage2").AddComponent<Image>();
			Child("OGRateUsTutorialPrefab", "ActionPanelText").AddComponent<Text>();
			Child("OGRateUsTutorialPrefab", "ActionGoAppStoreBtn").AddComponent<Text>();
			// HomeScene: Scenes.ShowScene gives its canvas the main camera; the ball image is the ball's body
			// (HomeScene.HomeBallAnimation reads Home_BallImage.GetComponent<Rigidbody2D>()).
			HomeScene home = Asset("Prefabs/Scenes/HomeScene").GetComponent<HomeScene>();
			home.m_canvas.AddComponent<Canvas>();
			home.Home_BallRig2d = home.Home_BallImage.gameObject.AddComponent<Rigidbody2D>();
		}

		public static GameObject[] LoadFirstScene()
		{
			GameObject[] roots = EngineHost.LoadScene(FirstScene);
			foreach (GameObject root in roots)
			{
				// The pre-placed game scenes wait with their canvas hidden; the endless list is a closed popup.
				if (Array.IndexOf(PreplacedScenes, root.name) >= 0)
				{
					GameObject canvas = root.GetComponent<BaseScene>().m_canvas;
					canvas.AddComponent<Canvas>();
					canvas.SetActive(false);
					// The ball trails that Core, the scenes and the tutorial find by child name (Core.cs:230-255): each
					// name the code builds from Core's position table, a ball to the player (From, its slow serve, its
					// miss) or back to the rival (To, the rival's miss), and the serve's.
					foreach (Core core in root.GetComponentsInChildren<Core>())
					{
						foreach (Core.ManStandingInfo p in core.ManStandingInfoList_Galaxy)
							foreach (string to in new[] { p.ToLeft, p.ToRight })
							{
								Trail<BallTrail_Lose>(core, "Lose-" + p.From + "-" + to);
								if (p.From.StartsWith("A"))
									Trail<BallTrail_To>(core, "To-" + p.From + "-" + to);
								else
								{
									Trail<BallTrail_From>(core, "From-" + p.From + "-" + to);
									Trail<BallTrail_From>(core, "From-" + p.From + "-" + to + "-Slow");
								}
							}
						Trail<BallTrail_From>(core, "FirstBallTrail");
					}
					// The ladder's art: a blank portrait for each of the 25 rivals' SpriteIndex (RivalModeModel.cs:188-246,
					// read e.g. at RivalModeScene.cs:2955) and the bridge's ten rival and "defeated" images
					// (RivalModeBridge.cs:79-86).
					RivalModeBridge bridge = root.GetComponent<RivalModeScene>()?.Bridge;
					if (bridge != null)
					{
						// BridgeGroup is the bridge's own object: the lose screen activates only it, then runs coroutines on the bridge.
						bridge.BridgeGroup = bridge.gameObject;
						bridge.BridgeEnemySprites = bridge.BridgeEnemyUnknowSprites = Array.ConvertAll(new int[25], i => Blank());
						bridge.RivalBridgeImages = Array.ConvertAll(new int[10], i => new GameObject("RivalBridgeImage").AddComponent<Image>());
						bridge.DefeatedImages = Array.ConvertAll(new int[10], i => new GameObject("DefeatedImage").AddComponent<Image>());
						foreach (Image image in bridge.RivalBridgeImages)
							image.transform.SetParent(bridge.RivalBridgeScrollContent, false);
						foreach (Image image in bridge.DefeatedImages)
							image.transform.SetParent(bridge.RivalBridgeScrollContent, false);
					}
					// An endless result page fades its own background image in (ResultPageBase.cs:144).
					foreach (ResultPageBase page in root.GetComponentsInChildren<ResultPageBase>())
						page.gameObject.AddComponent<Image>();
					// Invert's ones, tens and hundreds pads are three pads (InvertModeScene.cs:398-412); the loader's one
					// object per script type gave all three fields the same one.
					InvertModeScene invert = root.GetComponent<InvertModeScene>();
					if (invert != null)
					{
						invert.ScorePad_ten = UnityEngine.Object.Instantiate(invert.ScorePad_one, invert.ScorePad_one.transform.parent);
						invert.ScorePad_hundred = UnityEngine.Object.Instantiate(invert.ScorePad_one, invert.ScorePad_one.transform.parent);
					}
				}
				else if (root.name == "GameMgr")
				{
					// The settings menu's panels: the how-to-play demo (Settings.cs:440) and the credits' scroll view (Settings.cs:392).
					Settings settings = root.GetComponent<GameMgr>().Settings;
					UnityEngine.Object.Destroy(settings.HowToPlayPanel);
					settings.HowToPlayPanel = (GameObject)UnityEngine.Object.Instantiate(Asset("HowToPlayPanel"), settings.transform, false);
					settings.HowToPlayPanel.SetActive(false);
					settings.CreditPanel.AddComponent<ScrollRect>();
				}
				else if (root.name == "EndlessModeListGroup")
					root.SetActive(false);
			}
			return roots;
		}

		// One frame of missing art.
		static Sprite Blank() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

		// A trail's blank art, with placeholders for the prefab's frame values: a ball to the player runs 30 frames,
		// touches the table and opens the hit window at frame 10, shows the lose image at 18 and closes the window at 20
		// (Core.cs:403); a return touches the rival's table at frame 24 of 30; a miss runs 20 frames at 0.03 s.
		static void Trail<T>(Core core, string name) where T : BallTrail
		{
			var go = new GameObject(name + " Image");
			go.transform.SetParent(core.transform, false);
			BallTrail trail = go.AddComponent<T>();
			trail.TrailImage = go.AddComponent<Image>();
			trail.SpriteSequence = Array.ConvertAll(new int[trail is BallTrail_Lose ? 20 : 30], i => Blank());
			if (trail is BallTrail_From from)
			{
				from.TouchTableFrame = from.HitBackStartFrame = 10;
				from.ChangeToLoseTrailFrame = 18;
				from.HitBackEndFrame = 20;
			}
			else if (trail is BallTrail_To back)
				back.TouchTableFrame = 24;
			else
				((BallTrail_Lose)trail).FrameInterval = 0.03f;
		}

		static GameObject Asset(string prefab)
		{
			GameObject asset = Resources.Load<GameObject>(prefab);
			if (asset == null)
				throw new InvalidOperationException("asset table: no prefab " + prefab);
			return asset;
		}

		static GameObject Child(string prefab, string child)
		{
			Transform t = Asset(prefab).transform.Find(child);
			if (t == null)
				throw new InvalidOperationException("asset table: prefab " + prefab + " has no child " + child);
			return t.gameObject;
		}
	}

	// The backdoor title's click, as its prefab would set it: the title folds and unfolds the entries under it.
	public sealed class BackdoorTitleClick : MonoBehaviour
	{
		void Awake() => GetComponent<Button>().onClick.AddListener(GetComponent<OGBackdoorTitleScript>().OnTitleClick);
	}
}
