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
			return Server;
		}

		public static void RegisterAssets()
		{
			EngineHost.RegisterPrefab("OGBackdoorKnob", new[] { typeof(OGBackdoorKnobScript) });
			EngineHost.RegisterPrefab("OGBackdoorPanel", new[] { typeof(OGBackdoorPanelScript) });
			EngineHost.RegisterPrefab("OGBackdoorButton", new[] { typeof(Button) }, "Text");
			EngineHost.RegisterPrefab("OGBackdoorTitle", new[] { typeof(Text), typeof(OGBackdoorTitleScript) });
			EngineHost.RegisterPrefab("OGBackdoorSpacing", Type.EmptyTypes);
			EngineHost.RegisterPrefab("OGBackdoorInputField", new[] { typeof(InputField) }, "Placeholder");
			EngineHost.RegisterPrefab("OGRateUsTutorialPrefab", new[] { typeof(OGRateUsTutorialController) });
			EngineHost.RegisterPrefab("OGCrossSellAdPrefab", new[] { typeof(OGCrossSellPrefabScript) });
			EngineHost.RegisterPrefab("Fabric", Type.EmptyTypes, "Fabric", "Crashlytics");

			EngineHost.RegisterPrefab("HomeScene.TournamentInfoPrefab", new[] { typeof(TournamentInfo) });
			EngineHost.RegisterPrefab("RivalModeScene.EndingPrefab", new[] { typeof(RivalModeEnding) });
			EngineHost.RegisterPrefab("RivalModeScene.ToturialPrefab", new[] { typeof(RivalModeTutorial) });
			EngineHost.RegisterPrefab("RivalModeScene.RuleGroup", new[] { typeof(RivalModeRule) }, "Alert Group");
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
				}
				else if (root.name == "EndlessModeListGroup")
				{
					// The eyesight entry animates its eight "E" images by index (EyesightModeListComponent.cs:49-75).
					var eImages = new Image[8];
					for (int i = 0; i < eImages.Length; i++)
					{
						var e = new GameObject("EImage" + (i + 1));
						e.transform.SetParent(root.transform, false);
						eImages[i] = e.AddComponent<Image>();
					}
					root.GetComponent<EyesightModeListComponent>().EImages = eImages;
					root.SetActive(false);
				}
			}
			return roots;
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
}
