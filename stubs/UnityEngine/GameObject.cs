// Stand-in for UnityEngine's GameObject: a named, layered node of the hierarchy holding components, with its active state and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		// In the scene (false for assets loaded by Resources, which get no messages).
		internal bool live;
		// Stands for a prefab or art that is not written: asked for a component or child it lacks, it gets one,
		// and its new components have their null object fields filled.
		internal bool placeholder;
		// A root kept by DontDestroyOnLoad.
		internal bool keepOnLoad;
		// How many placeholders deep this object was made to fill fields (see Deserialiser).
		internal int placeholderDepth;
		private readonly Transform transformValue;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transformValue = new Transform();
			transformValue.gameObjectValue = this;
			components.Add(transformValue);
			live = PlayerLoop.makingAsset == 0;
			if (live)
			{
				PlayerLoop.Register(this);
			}
		}

		public Transform transform
		{
			get { return transformValue; }
		}

		public int layer { get; set; }

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform t = transformValue;
				while (t != null)
				{
					if (!t.gameObjectValue.activeSelfValue)
					{
						return false;
					}
					t = t.parentValue;
				}
				return true;
			}
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			activeSelfValue = value;
			bool now = activeInHierarchy;
			if (was != now)
			{
				PlayerLoop.ActivationChanged(this, now);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)PlayerLoop.AddComponent(this, typeof(T));
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			if (placeholder && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type))
			{
				// A placeholder's collider is a box (a unit one unless its size is set).
				return PlayerLoop.AddComponent(this, type == typeof(Collider) ? typeof(BoxCollider) : type);
			}
			return null;
		}

		// Searches this object, then its active children depth first.
		public T GetComponentInChildren<T>()
		{
			Component found = FindInChildren(typeof(T), transformValue);
			if (found == null && placeholder)
			{
				found = GetComponent(typeof(T));
			}
			return (T)(object)found;
		}

		private static Component FindInChildren(Type type, Transform t)
		{
			if (!t.gameObjectValue.activeInHierarchy)
			{
				return null;
			}
			foreach (Component c in t.gameObjectValue.components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			foreach (Transform child in t.children)
			{
				Component found = FindInChildren(type, child);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		// Calls the method of that name (with the value, if it takes one) on every MonoBehaviour of the object.
		public void SendMessage(string methodName)
		{
			PlayerLoop.SendMessage(this, methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			PlayerLoop.SendMessage(this, methodName, value, true);
		}
	}
}
