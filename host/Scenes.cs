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

	// The MainWorkflow inspector values that the jobs read (worlds, parameters) are set here (issue 4).
	static void SetMainWorkflowValues(Component mainWorkflow)
	{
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
