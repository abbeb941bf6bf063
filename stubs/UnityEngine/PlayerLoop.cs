// Stand-in for Unity's player loop and scene: the live objects, the messages sent to scripts by reflection, coroutines, the frame, Destroy and level loading.
//
// The public API, for the host and the tests:
//   PlayerLoop.SceneBuilder         the host's delegate that makes the root objects of the named scene (Application.LoadLevel calls it).
//   PlayerLoop.LoadFirstScene(name) builds the first scene at once (Awake/OnEnable run; no OnLevelWasLoaded), then sends
//                                   OnApplicationPause(false) and OnApplicationFocus(true) as a starting application gets.
//   PlayerLoop.RunFrame() / RunFrames(n)  one frame: Time advances by FrameTime * Time.timeScale; Start for scripts that have not
//                                   started, Update, coroutines, LateUpdate, then Destroy takes effect and a level asked for is loaded.
//   PlayerLoop.Click(x, y)          puts the mouse at the world point (x, y) with the button down, and runs one frame.
//   PlayerLoop.Drag(x1, y1, x2, y2) presses at (x1, y1), moves the held mouse to (x2, y2) over DragFrames frames, and releases
//                                   it in the frame after (DragFrames + 2 frames in all).
//   PlayerLoop.Pinch(x, y, k)        two fingers about (x, y) move apart to k times their distance over DragFrames frames, then lift.
//   PlayerLoop.PressKey(key)        the key goes down for one frame, and that frame runs.
//   PlayerLoop.Send(go, method, arg)  SendMessage with an optional argument given as text (converted to the method's parameter type).
//   PlayerLoop.SendToAll(message, arg)  a message to every script of the active objects (OnApplicationPause, ...).
//   PlayerLoop.Quit()               sends OnApplicationQuit; PlayerLoop.QuitRequested tells whether the game called Application.Quit.
//   PlayerLoop.RootObjects()        the root objects of the scene, in the order they were made; FindActive(name) an active object by name;
//                                   Components(go) the components of an object.
//   PlayerLoop.FindType(name)       a type by its full name across the loaded assemblies (the game's are in "Game").
//   PlayerLoop.Exceptions           exceptions thrown by scripts: like Unity, the loop logs them and goes on.
//   PlayerLoop.Reset()              forgets (destroys) every object, coroutine, loaded asset and the clock (for tests; the state is static,
//                                   so tests using it must not run in parallel).
// While the host builds a scene, objects get no Awake; once all root objects exist, their scripts' null object
// fields are filled (see Deserialiser), then Awake and OnEnable run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		// The fixed frame time of the simulated clock, in seconds.
		public const float FrameTime = 1f / 30f;

		public static Action<string> SceneBuilder;

		public static readonly List<Exception> Exceptions = new List<Exception>();

		// Objects made while this is above zero are assets (Resources), not in the scene.
		internal static int makingAsset;
		internal static string pendingLevel;
		internal static bool quitRequested;
		private static bool buildingScene;
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Object> toDestroy = new List<Object>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static bool QuitRequested
		{
			get { return quitRequested; }
		}

		public static void LoadFirstScene(string name)
		{
			BuildScene(name);
			SendToAll("OnApplicationPause", false);
			SendToAll("OnApplicationFocus", true);
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !quitRequested; i++)
			{
				RunFrame();
			}
		}

		public static void RunFrame()
		{
			Time.frameCount++;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.clock += (double)FrameTime * Time.timeScale;

			RunStarts();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started && IsRunning(b))
				{
					Call(b, "Update");
				}
			}
			RunCoroutines();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started && IsRunning(b))
				{
					Call(b, "LateUpdate");
				}
			}
			ProcessDestroys();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		public static void Click(float x, float y)
		{
			Input.mousePosition = new Vector3(x, y, 0f);
			Input.mouseDownFrame = Time.frameCount + 1;
			RunFrame();
		}

		// The frames a drag moves over.
		public const int DragFrames = 10;

		public static void Drag(float x1, float y1, float x2, float y2)
		{
			Input.mousePosition = new Vector3(x1, y1, 0f);
			Input.mouseDownFrame = Time.frameCount + 1;
			Input.mouseHeldUntilFrame = Time.frameCount + 1 + DragFrames;
			RunFrame();
			for (int i = 1; i <= DragFrames; i++)
			{
				float k = (float)i / DragFrames;
				Input.mousePosition = new Vector3(x1 + (x2 - x1) * k, y1 + (y2 - y1) * k, 0f);
				RunFrame();
			}
			RunFrame();
		}

		// Two fingers about (x, y), 200 apart at first, moving apart (or together) to k times that over DragFrames frames.
		public static void Pinch(float x, float y, float k)
		{
			for (int i = 1; i <= DragFrames; i++)
			{
				float before = 100f * (1f + (k - 1f) * (i - 1) / DragFrames), after = 100f * (1f + (k - 1f) * i / DragFrames);
				Input.touches = new[]
				{
					new Touch { position = new Vector2(x - after, y), deltaPosition = new Vector2(before - after, 0f) },
					new Touch { position = new Vector2(x + after, y), deltaPosition = new Vector2(after - before, 0f) },
				};
				RunFrame();
			}
			Input.touches = new Touch[0];
			RunFrame();
		}

		public static void PressKey(KeyCode key)
		{
			Input.keyDown = key;
			Input.keyDownFrame = Time.frameCount + 1;
			RunFrame();
		}

		public static void Send(GameObject go, string methodName, string arg)
		{
			SendMessage(go, methodName, arg, arg != null, true);
		}

		public static void SendToAll(string message, object arg)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.awoken && IsRunning(b))
				{
					Call(b, message, arg);
				}
			}
		}

		public static void Quit()
		{
			SendToAll("OnApplicationQuit", null);
		}

		public static IEnumerable<GameObject> RootObjects()
		{
			return objects.Where(go => go.transform.parentValue == null).ToList();
		}

		public static Component[] Components(GameObject go)
		{
			return go.components.ToArray();
		}

		public static GameObject FindActive(string name)
		{
			foreach (GameObject go in objects)
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static Type FindType(string name)
		{
			foreach (Assembly assembly in Assemblies())
			{
				Type type = assembly.GetType(name);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}

		public static void Reset()
		{
			// The forgotten objects count as destroyed, so what still refers to them (a singleton) sees null, as after a new start.
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			objects.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			Exceptions.Clear();
			Resources.Clear();
			pendingLevel = null;
			quitRequested = false;
			buildingScene = false;
			makingAsset = 0;
			Time.frameCount = 0;
			Time.clock = 0.0;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Input.mouseDownFrame = -1;
			Input.mouseHeldUntilFrame = -1;
			Input.keyDownFrame = -1;
			Input.mousePosition = Vector3.zero;
			Application.loadedLevelName = "";
		}

		// ---- the scene ----

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static List<GameObject> LiveObjects()
		{
			return objects.ToList();
		}

		private static IEnumerable<Assembly> Assemblies()
		{
			List<Assembly> assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
			if (!assemblies.Any(a => a.GetName().Name == "Game"))
			{
				try
				{
					assemblies.Add(Assembly.Load("Game"));
				}
				catch (System.IO.IOException)
				{
				}
			}
			return assemblies;
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToList())
			{
				foreach (Component c in go.components)
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null)
					{
						list.Add(b);
					}
				}
			}
			return list;
		}

		private static bool IsRunning(MonoBehaviour b)
		{
			return !b.destroyed && b.enabledValue && b.gameObjectValue.live && b.gameObjectValue.activeInHierarchy;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectValue = go;
			go.components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
			{
				return c;
			}
			Deserialiser.FillDefaults(b);
			if (go.placeholder)
			{
				Deserialiser.FillObjectFields(b);
			}
			if (go.live && !buildingScene && go.activeInHierarchy && !b.destroyed)
			{
				Awaken(b);
			}
			return c;
		}

		private static void Awaken(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.enabledValue && !b.destroyed && b.gameObjectValue.activeInHierarchy)
			{
				Call(b, "OnEnable");
			}
		}

		// Awake/OnEnable or OnDisable through the object and its children that follow its new state.
		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (!go.live || buildingScene)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed)
				{
					continue;
				}
				if (active)
				{
					Awaken(b);
				}
				else
				{
					StopCoroutines(b, null);
					if (b.awoken && b.enabledValue)
					{
						Call(b, "OnDisable");
					}
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObjectValue.activeSelfValue && !child.destroyed)
				{
					ActivationChanged(child.gameObjectValue, active);
				}
			}
		}

		private static void AwakenTree(GameObject go)
		{
			if (!go.activeSelfValue || go.destroyed)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.destroyed && go.activeInHierarchy)
				{
					Awaken(b);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				AwakenTree(child.gameObjectValue);
			}
		}

		// Awake and OnEnable for a new hierarchy (Instantiate) if it is active.
		internal static void AwakenNew(GameObject root)
		{
			if (root.live && !buildingScene && root.activeInHierarchy)
			{
				AwakenTree(root);
			}
		}

		private static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour b in Behaviours())
				{
					if (!b.started && b.awoken && IsRunning(b))
					{
						b.started = true;
						any = true;
						object result = Call(b, "Start");
						IEnumerator routine = result as IEnumerator;
						if (routine != null)
						{
							StartCoroutine(b, routine, null);
						}
					}
				}
			}
		}

		private static void BuildScene(string name)
		{
			int first = objects.Count;
			buildingScene = true;
			try
			{
				if (SceneBuilder != null)
				{
					SceneBuilder(name);
				}
				List<GameObject> made = objects.Skip(first).Where(go => go.transform.parentValue == null).ToList();
				// A prefab placed in the scene (an instance, marked placeholder) had its references filled when it was read.
				foreach (GameObject root in made.Where(go => !go.placeholder))
				{
					foreach (Component c in root.components.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null)
						{
							Deserialiser.FillObjectFields(b, true);
						}
					}
				}
			}
			finally
			{
				buildingScene = false;
			}
			Application.loadedLevelName = name;
			foreach (GameObject go in objects.Skip(first).Where(go => go.transform.parentValue == null).ToList())
			{
				AwakenTree(go);
			}
		}

		private static void LoadLevelNow(string name)
		{
			foreach (GameObject root in RootObjects())
			{
				if (!root.keepOnLoad)
				{
					DestroyNow(root);
				}
			}
			BuildScene(name);
			SendToAll("OnLevelWasLoaded", null);
		}

		// ---- Destroy ----

		internal static void QueueDestroy(Object obj)
		{
			if ((object)obj != null && !toDestroy.Contains(obj))
			{
				toDestroy.Add(obj);
			}
		}

		private static void ProcessDestroys()
		{
			while (toDestroy.Count > 0)
			{
				Object obj = toDestroy[0];
				toDestroy.RemoveAt(0);
				if (obj is GameObject)
				{
					DestroyNow((GameObject)obj);
				}
				else if (obj is Component && !(obj is Transform))
				{
					DestroyComponent((Component)obj);
				}
				else
				{
					obj.destroyed = true;
				}
			}
		}

		private static void DestroyNow(GameObject go)
		{
			if (go.destroyed)
			{
				return;
			}
			bool wasActive = go.live && go.activeInHierarchy;
			DestroyTree(go, wasActive);
			Transform parent = go.transform.parentValue;
			if (parent != null)
			{
				parent.children.Remove(go.transform);
			}
		}

		private static void DestroyTree(GameObject go, bool active)
		{
			bool isActive = active && go.activeSelfValue;
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.gameObjectValue, isActive);
			}
			foreach (Component c in go.components.ToArray())
			{
				DestroyComponent(c, isActive);
			}
			go.destroyed = true;
			go.transform.destroyed = true;
			objects.Remove(go);
		}

		private static void DestroyComponent(Component c)
		{
			DestroyComponent(c, c.gameObjectValue.live && c.gameObjectValue.activeInHierarchy);
		}

		private static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed)
			{
				return;
			}
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				StopCoroutines(b, null);
				if (active && b.awoken && b.enabledValue)
				{
					Call(b, "OnDisable");
				}
				if (b.awoken)
				{
					Call(b, "OnDestroy");
				}
			}
			if (!(c is Transform))
			{
				c.gameObjectValue.components.Remove(c);
			}
			c.destroyed = true;
		}

		// ---- messages ----

		// The instance method of that name with that many parameters, whatever its access, most derived first.
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			string key = type.AssemblyQualifiedName + "|" + name + "|" + parameters;
			MethodInfo method;
			if (methods.TryGetValue(key, out method))
			{
				return method;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
					{
						method = m;
						break;
					}
				}
				if (method != null)
				{
					break;
				}
			}
			methods[key] = method;
			return method;
		}

		// Calls the message if the script has it; with an argument, a one-parameter method is preferred.
		internal static object Call(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo method = arg != null ? FindMethod(b.GetType(), name, 1) : null;
			object[] args = null;
			if (method != null)
			{
				args = new object[] { arg };
			}
			else
			{
				method = FindMethod(b.GetType(), name, 0);
			}
			if (method == null)
			{
				return null;
			}
			return Invoke(b, method, args);
		}

		private static object Invoke(MonoBehaviour b, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException, b.GetType().Name + "." + method.Name);
				return null;
			}
		}

		private static void Report(Exception e, string where)
		{
			Exceptions.Add(e);
			Console.WriteLine("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message);
			Console.Error.WriteLine(e);
		}

		internal static void SendMessage(GameObject go, string name, object value, bool withValue)
		{
			SendMessage(go, name, value, withValue, false);
		}

		private static void SendMessage(GameObject go, string name, object value, bool withValue, bool convertText)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed)
				{
					continue;
				}
				MethodInfo method = withValue ? FindMethod(b.GetType(), name, 1) : null;
				object[] args = null;
				if (method != null)
				{
					object arg = value;
					Type parameterType = method.GetParameters()[0].ParameterType;
					if (convertText && value is string && parameterType != typeof(string) && parameterType != typeof(object))
					{
						arg = Resources.ConvertValue((string)value, parameterType);
					}
					args = new object[] { arg };
				}
				else
				{
					method = FindMethod(b.GetType(), name, 0);
				}
				if (method != null)
				{
					received = true;
					Invoke(b, method, args);
				}
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObjectValue.live || !owner.gameObjectValue.activeInHierarchy || owner.destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, methodName);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner == (object)owner && (methodName == null || co.methodName == methodName))
				{
					co.done = true;
					coroutines.Remove(co);
				}
			}
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && co.yieldFrame < Time.frameCount && Ready(co))
				{
					Step(co);
				}
			}
		}

		private static bool Ready(Coroutine co)
		{
			object wait = co.waitFor;
			if (wait is WaitForSeconds)
			{
				// A millionth of a second's slack, so that a wait of whole frames ends on that frame.
				return Time.clock + 1e-6 >= co.resumeTime;
			}
			if (wait is Coroutine)
			{
				return ((Coroutine)wait).done;
			}
			if (wait is WWW)
			{
				// The request finishes within the frame, so a run of frames does not depend on the network's speed.
				((WWW)wait).WaitUntilDone();
			}
			return true;
		}

		// Runs the coroutine to its next yield; a yielded IEnumerator runs nested in it.
		private static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e, co.owner.GetType().Name + " coroutine");
					moved = false;
					co.stack.Clear();
				}
				if (co.done)
				{
					return;
				}
				if (!moved)
				{
					if (co.stack.Count > 0)
					{
						co.stack.Pop();
					}
					if (co.stack.Count == 0)
					{
						co.done = true;
						coroutines.Remove(co);
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.stack.Push((IEnumerator)current);
					continue;
				}
				co.waitFor = current;
				co.yieldFrame = Time.frameCount;
				if (current is WaitForSeconds)
				{
					co.resumeTime = Time.clock + ((WaitForSeconds)current).seconds;
				}
				return;
			}
		}
	}
}
