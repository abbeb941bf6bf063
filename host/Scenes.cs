// The start: the root objects of each scene, as the game's code expects to find them (the engine scenes are not written).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

static class Scenes
{
	// A root object: its name, world position, components (type names in the Game assembly) and inspector values.
	// A component whose type is not in the build yet is skipped, so the scenes fill in as classes join the build.
	// A value "@Name" refers to the root object of that name (its GameObject, Transform or component of the field's
	// type); other values are numbers, booleans, strings or enum names. Fields left null are filled by the engine
	// stand-in (see stubs/UnityEngine/Deserialiser.cs).
	class Root
	{
		public string name;
		public Vector3 position;
		public string[] components;
		public string[][] values = new string[0][];
	}

	static readonly Dictionary<string, Root[]> scenes = new Dictionary<string, Root[]>
	{
		{
			"StartScene", new[]
			{
				// MainWorkflow's object is kept across levels (DontDestroyOnLoad in MainWorkflow.Awake), and with it the
				// managers registered once in GameService.
				new Root
				{
					name = "MainWorkflow",
					components = new[] { "MainWorkflow", "PurchaseManager", "SoundManager", "EffectManager", "CamerasManager", "DeviceKeysDispatcher", "FullScreenController" },
					values = new[] { new[] { "CamerasManager", "uiCamera", "@UI Camera" } },
				},
				// The menus are placed at y = 2000, where the UI camera looks.
				new Root { name = "UI Camera", position = new Vector3(0f, 2000f, -10f), components = new[] { "UnityEngine.Camera", "CameraInitializator" } },
			}
		},
		{
			"Level", new[]
			{
				new Root { name = "Game Camera", position = new Vector3(0f, 0f, -10f), components = new[] { "UnityEngine.Camera", "CameraInitializator" } },
				new Root
				{
					name = "UI Camera", position = new Vector3(0f, 2000f, -10f), components = new[] { "UnityEngine.Camera", "CameraInitializator" },
					values = new[] { new[] { "UnityEngine.Camera", "depth", "1" } },
				},
				new Root { name = "NewLevelManager", components = new[] { "NewLevelManager" } },
				new Root { name = "NewWaveManager", components = new[] { "NewWaveManager", "AttackMarkerManager" } },
				new Root { name = "TimeManager", components = new[] { "TimeManager" } },
				new Root { name = "OftenTemporaryObjectsManager", components = new[] { "OftenTemporaryObjectsManager" } },
				new Root
				{
					name = "WorldScaling", components = new[] { "WorldScaling" },
					values = new[] { new[] { "WorldScaling", "scaleCamera", "@Game Camera" } },
				},
				new Root { name = "Bastion", components = new[] { "Bastion" } },
				new Root
				{
					name = "ScreenUIController", position = new Vector3(0f, 2000f, 0f), components = new[] { "ScreenUIController", "BonusController" },
					values = new[] { new[] { "ScreenUIController", "uiCamera", "@UI Camera" } },
				},
				new Root { name = "UINetworkController", position = new Vector3(0f, 2000f, 0f), components = new[] { "UINetworkController" } },
				new Root { name = "TowerMenuPanelController", position = new Vector3(0f, 2000f, 0f), components = new[] { "TowerMenuPanelController" } },
				new Root { name = "TowerSlotMenuPanelController", position = new Vector3(0f, 2000f, 0f), components = new[] { "TowerSlotMenuPanelController" } },
			}
		},
	};

	// The MainWorkflow inspector values that the code reads: the worlds of the map and the build's parameters. Its
	// statsMesh (the FPS and memory text) is left to the engine stand-in, which gives it a blank text mesh child.
	static void SetMainWorkflowValues(Component mainWorkflow)
	{
		MainWorkflow workflow = (MainWorkflow)mainWorkflow;
		// The single-player world: its levels are XML/Missions/SimpleMode.1-3, each paying up to three stars (medals);
		// no world follows it. A new profile gets a WorldData of three levels from it.
		workflow.worlds = new List<WorldDefinition>
		{
			new WorldDefinition
			{
				worldType = WorldTypes.SimpleMode, worldName = "SimpleMode", levelCount = 3, starsPerLevel = 3,
				spriteName = "world_1", levelSpritePrefix = "level_", nextWorld = WorldTypes.None, weatherName = "weather_world_0",
			},
		};
		// The free build with the store: its products are the packages the bank sells (BuyStarsButton) and the
		// beginner pack. Keys and ids of the services are local stand-ins.
		workflow.parameters = new Parameters
		{
			tk2dPlatformForAndroid = "1x",
			chartboostAppID = "local-chartboost-app",
			chartboostAppSignature = "local-chartboost-signature",
			twitterKey = "local-twitter-key",
			twitterSecret = "local-twitter-secret",
			androidPublicKey = "local-store-key",
			flurryID = "local-flurry-id",
			bundleID = "com.example.towerdefence.Free",
			Version = "1.0",
			freeVersion = true,
			withCheats = false,
			IAPConfig = new List<PurchaseDefinition>
			{
				new PurchaseDefinition(PurchasePackages.StarsPackage1, "stars_package_1"),
				new PurchaseDefinition(PurchasePackages.StarsPackage2, "stars_package_2"),
				new PurchaseDefinition(PurchasePackages.StarsPackage3, "stars_package_3"),
				new PurchaseDefinition(PurchasePackages.StarsPackage4, "stars_package_4"),
				new PurchaseDefinition(PurchasePackages.StarsPackage5, "stars_package_5"),
				new PurchaseDefinition(PurchasePackages.CrystallsPackage1, "crystalls_package_1"),
				new PurchaseDefinition(PurchasePackages.CrystallsPackage2, "crystalls_package_2"),
				new PurchaseDefinition(PurchasePackages.CrystallsPackage3, "crystalls_package_3"),
				new PurchaseDefinition(PurchasePackages.CrystallsPackage4, "crystalls_package_4"),
				new PurchaseDefinition(PurchasePackages.BeginnerPack, "beginner_pack"),
			},
		};
	}

	public static void Build(string scene)
	{
		Root[] roots;
		if (!scenes.TryGetValue(scene, out roots))
		{
			Console.WriteLine("error: no scene named " + scene);
			return;
		}
		Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
		foreach (Root root in roots)
		{
			GameObject go = new GameObject(root.name);
			go.transform.position = root.position;
			foreach (string typeName in root.components)
			{
				Type type = PlayerLoop.FindType(typeName);
				if (type != null)
				{
					Component c = (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
					if (type.Name == "MainWorkflow")
					{
						SetMainWorkflowValues(c);
					}
				}
			}
			made[root.name] = go;
		}
		foreach (Root root in roots)
		{
			foreach (string[] value in root.values)
			{
				SetValue(made, made[root.name], value[0], value[1], value[2]);
			}
		}
	}

	static void SetValue(Dictionary<string, GameObject> made, GameObject go, string componentType, string member, string text)
	{
		Type type = PlayerLoop.FindType(componentType);
		if (type == null)
		{
			return;
		}
		Component target = (Component)typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type).Invoke(go, null);
		if (target == null)
		{
			return;
		}
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		FieldInfo field = type.GetField(member, flags);
		PropertyInfo property = field == null ? type.GetProperty(member, flags) : null;
		Type memberType = field != null ? field.FieldType : property.PropertyType;
		object value;
		if (text.StartsWith("@"))
		{
			GameObject other = made[text.Substring(1)];
			if (memberType == typeof(GameObject))
			{
				value = other;
			}
			else if (memberType == typeof(Transform))
			{
				value = other.transform;
			}
			else
			{
				value = typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(memberType).Invoke(other, null);
			}
		}
		else if (memberType == typeof(string))
		{
			value = text;
		}
		else if (memberType.IsEnum)
		{
			value = Enum.Parse(memberType, text, true);
		}
		else
		{
			value = Convert.ChangeType(text, memberType, CultureInfo.InvariantCulture);
		}
		if (field != null)
		{
			field.SetValue(target, value);
		}
		else
		{
			property.SetValue(target, value);
		}
	}
}
