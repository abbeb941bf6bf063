// The start: the root objects of each scene, as the game's code expects to find them (the engine scenes are not written).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

static class Scenes
{
	// A root object: its name, world position, components (type names in the Game assembly) and inspector values.
	// A component whose type is not in the build is skipped.
	// A value "@Name" refers to the root object of that name (its GameObject, Transform or component of the field's
	// type), "@Name/a/b" to the child at that path under it (made, with the component asked for, where missing) (for a
	// List field each such value adds one item, for an array "@A, @B/c, ..." lists them all); other
	// values are numbers, booleans, strings or enum names. Fields left null are filled by the engine stand-in (see
	// stubs/UnityEngine/Deserialiser.cs).
	class Root
	{
		public string name;
		public Vector3 position;
		public string[] components = new string[0];
		public string[][] values = new string[0][];
		// A root that is an instance of Resources/<prefab>.prefab (a prefab placed in the scene), renamed to its name.
		public string prefab;
		// False for a root the scene keeps inactive until the code shows it.
		public bool active = true;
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
					components = new[] { "MainWorkflow", "PurchaseManager", "SoundManager", "EffectManager", "CamerasManager", "FullScreenController" },
					values = new[] { new[] { "CamerasManager", "uiCamera", "@UI Camera" } },
				},
				// The menus are placed at y = 2000, where the UI camera looks.
				new Root { name = "UI Camera", position = new Vector3(0f, 2000f, -10f), components = new[] { "UnityEngine.Camera", "CameraInitializator" } },
				// The back key's dispatcher, one in each scene: the MainWorkflow root that a reload of StartScene builds again
				// stays beside the kept one, so a dispatcher on it would act twice for one press.
				new Root { name = "DeviceKeysDispatcher", components = new[] { "DeviceKeysDispatcher" } },
				// The debug panel of the menus and the map (its handlers are on ZombieMap); it shows itself only in a build with cheats.
				new Root { name = "CheatBlock", position = new Vector3(0f, 2000f, 0f), components = new[] { "CheatBlock" } },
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
				// The level's builder: the first bastion of the level is the scene's Bastion, the others are copies of it.
				new Root
				{
					name = "NewLevelManager", components = new[] { "NewLevelManager" },
					values = new[] { new[] { "NewLevelManager", "boxSprite", "@Bastions/Bastion" }, new[] { "NewLevelManager", "boxOverlaySprite", "@Bastions/Bastion/BoxOverlay" }, new[] { "NewLevelManager", "towerTargetPrefab", "Resources/tower.target" } },
				},
				new Root { name = "NewWaveManager", components = new[] { "NewWaveManager", "AttackMarkerManager" } },
				new Root { name = "TimeManager", components = new[] { "TimeManager" } },
				new Root { name = "OftenTemporaryObjectsManager", components = new[] { "OftenTemporaryObjectsManager" } },
				new Root
				{
					name = "WorldScaling", components = new[] { "WorldScaling" },
					values = new[]
					{
						new[] { "WorldScaling", "scaleCamera", "@Game Camera" },
						// The view: 2048 x 1536 (the levels' back size), one unit a pixel at scale 1 (384 = half the screen's
						// 768), zoomed in down to scale 0.5; it is dragged on the level's scroll plane.
						new[] { "WorldScaling", "defaultScale", "384" }, new[] { "WorldScaling", "maxScale", "0.5" },
						new[] { "WorldScaling", "worldWidth", "2048" }, new[] { "WorldScaling", "worldHeight", "1536" },
						new[] { "WorldScaling", "mouseReceiver", "@ScrollReceiver" },
					},
				},
				// The level's scroll plane (level.scroll.receiver: a MouseEventReceiver with a 2048 x 1536 box collider), at
				// x = 5000, where WorldScaling and DraggableTower expect the drags on the level (x above 3000).
				new Root { name = "ScrollReceiver", position = new Vector3(5000f, 0f, 10f), prefab = "level.scroll.receiver" },
				// The player's bastion (level.bastion: the castle sprite with its Bastion script and the overlay child
				// "BoxOverlay"), under a root of its own, so that sprites the code leaves unset are not taken for it.
				new Root { name = "Bastions", prefab = "level.bastion" },
				new Root
				{
					name = "ScreenUIController", position = new Vector3(0f, 2000f, 0f), components = new[] { "ScreenUIController" },
					values = new[] { new[] { "ScreenUIController", "uiCamera", "@UI Camera" }, new[] { "ScreenUIController", "heroesMovablePanel", "@HeroesPanel" }, new[] { "ScreenUIController", "tournBlock", "@TournBlock" }, new[] { "ScreenUIController", "purchasePanel", "@PurchasePanel" } },
				},
				// The towers' purchase panel (level.purchase.panel: a button for each tower type, at the bottom of the screen);
				// a tower is dragged from its button onto a free place.
				new Root { name = "PurchasePanel", position = new Vector3(0f, 2000f, 0f), prefab = "level.purchase.panel" },
				// The tournament's score against the leader (ScreenUIController.tournBlock, shown in a tournament level only).
				new Root { name = "TournBlock", position = new Vector3(0f, 2000f, 0f), components = new[] { "TournCounter" }, active = false },
				// The hero slots' panel (ScreenUIController.heroesPanel, ui.heroes.panel: the first slot free, the others
				// bought for stars in order); after a win a tower tapped is kept in the next free slot.
				new Root { name = "HeroesPanel", position = new Vector3(0f, 2000f, 0f), prefab = "ui.heroes.panel" },
				// The waves' list of the screen (ScreenUIController.waveAttackersBlock) with its first item, which it copies for
				// each enemy type of each wave.
				new Root
				{
					name = "WaveAttackersBlock", position = new Vector3(0f, 2000f, 0f), components = new[] { "WaveAttackersBlock", "MovablePanel" },
					values = new[] { new[] { "WaveAttackersBlock", "items", "@WaveAttackersBlockItem" }, new[] { "WaveAttackersBlock", "separatorPrefab", "Resources/ui.wave.separator" } },
				},
				new Root { name = "WaveAttackersBlockItem", position = new Vector3(0f, 2000f, 0f), components = new[] { "WaveAttackersBlockItem" } },
				// The lives' heart of the screen (ScreenUIController.heart) with its three stars of the level's result.
				new Root
				{
					name = "ScreenHeart", position = new Vector3(0f, 2000f, 0f), components = new[] { "ScreenHeart" },
					values = new[] { new[] { "ScreenHeart", "levelStars", "@ScreenHeart/star1, @ScreenHeart/star2, @ScreenHeart/star3" } },
				},
				// The commanders' panel (ScreenUIController.friendsPanel, level.friends.panel: its scroll panel of friend slots).
				new Root { name = "FriendsPanel", position = new Vector3(0f, 2000f, 0f), prefab = "level.friends.panel" },
				// The supplies' panel (ScreenUIController.bonusController): an object of its own, which it hides while no supply
				// is bought, and which slides away as the friends' and heroes' panels slide in; level.bonus.panel: its icons, one a supply.
				new Root { name = "BonusController", position = new Vector3(0f, 2000f, 0f), prefab = "level.bonus.panel" },
				// The network HUD (level.network.panel): UINetworkController with the PvP panel of buy-unit buttons, one per unit type.
				new Root { name = "UINetworkController", position = new Vector3(0f, 2000f, 0f), prefab = "level.network.panel" },
				// The tower menu and the build menu of a tower place (ui.tower.menu and ui.tower.slot.menu: the panel with its menu
				// script, buttons and blocks); each registers itself as its window in Awake.
				new Root { name = "TowerMenuPanelController", position = new Vector3(0f, 2000f, 0f), prefab = "ui.tower.menu" },
				new Root { name = "TowerSlotMenuPanelController", position = new Vector3(0f, 2000f, 0f), prefab = "ui.tower.slot.menu" },
				new Root { name = "DeviceKeysDispatcher", components = new[] { "DeviceKeysDispatcher" } },
				// The level's debug panel (its handlers are on NewWaveManager); it shows itself only in a build with cheats.
				new Root { name = "CheatBlock", position = new Vector3(0f, 2000f, 0f), components = new[] { "CheatBlock" } },
			}
		},
	};

	// The MainWorkflow inspector values that the code reads: the worlds of the map and the build's parameters. Its
	// statsMesh (the FPS and memory text) is left to the engine stand-in, which gives it a blank text mesh child.
	static void SetMainWorkflowValues(Component mainWorkflow)
	{
		MainWorkflow workflow = (MainWorkflow)mainWorkflow;
		// The single-player world: its levels are XML/Missions/SimpleMode.1-20, each paying up to three stars (medals);
		// no world follows it. A new profile gets a WorldData of twenty levels from it.
		workflow.worlds = new List<WorldDefinition>
		{
			new WorldDefinition
			{
				worldType = WorldTypes.SimpleMode, worldName = "SimpleMode", levelCount = 20, starsPerLevel = 3,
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
			// A build with the debug panels when the environment variable GAME_CHEATS is 1.
			withCheats = Environment.GetEnvironmentVariable("GAME_CHEATS") == "1",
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
			GameObject go = root.prefab != null ? (GameObject)UnityEngine.Object.Instantiate(Resources.Load(root.prefab)) : new GameObject(root.name);
			go.name = root.name;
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
			go.SetActive(root.active);
		}
		foreach (Root root in roots)
		{
			foreach (string[] value in root.values)
			{
				SetValue(made, made[root.name], value[0], value[1], value[2]);
			}
		}
	}

	// The root object of that name, or the child at a path under it ("Name/a/b"), made where missing; a child made for a
	// component field gets that component.
	static GameObject Find(Dictionary<string, GameObject> made, string path, Type memberType)
	{
		string[] parts = path.Split('/');
		GameObject go = made[parts[0]];
		for (int i = 1; i < parts.Length; i++)
		{
			Transform child = go.transform.FindChild(parts[i]);
			if (child == null)
			{
				GameObject created = new GameObject(parts[i]);
				created.transform.parent = go.transform;
				created.transform.localPosition = Vector3.zero;
				Type type = memberType.IsGenericType ? memberType.GetGenericArguments()[0] : memberType;
				if (i == parts.Length - 1 && typeof(Component).IsAssignableFrom(type) && type != typeof(Transform))
				{
					typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(created, null);
				}
				child = created.transform;
			}
			go = child.gameObject;
		}
		return go;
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
		if (text.StartsWith("Resources/"))
		{
			// A prefab asset (an inspector field pointing to a prefab): Resources/<name>.prefab.
			value = Resources.Load(text.Substring("Resources/".Length));
		}
		else if (text.StartsWith("@"))
		{
			if (memberType.IsArray)
			{
				// An array field: "@A, @B/c, ..." holds those objects' components of the array's element type.
				string[] parts = text.Split(',');
				Array array = Array.CreateInstance(memberType.GetElementType(), parts.Length);
				for (int i = 0; i < parts.Length; i++)
				{
					GameObject element = Find(made, parts[i].Trim().Substring(1), memberType.GetElementType());
					array.SetValue(typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(memberType.GetElementType()).Invoke(element, null), i);
				}
				value = array;
			}
			else
			{
				GameObject other = Find(made, text.Substring(1), memberType);
				if (memberType.IsGenericType && memberType.GetGenericTypeDefinition() == typeof(List<>))
				{
					// A list field: "@Name" adds that root's component of the list's element type.
					Type elementType = memberType.GetGenericArguments()[0];
					object list = field != null ? field.GetValue(target) : property.GetValue(target);
					memberType.GetMethod("Add").Invoke(list, new[] { typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(elementType).Invoke(other, null) });
					return;
				}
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
