// Stand-in for Unity's serialiser, as far as the game relies on it: the fields a new script gets, placeholders for
// unwritten inspector references, and Instantiate's deep copy.
//
// The fields Unity serialises: public or [SerializeField], not static, readonly or [NonSerialized], of a type it can
// keep (a number, boolean, string, enum, UnityEngine.Object, [Serializable] class or struct, or a T[] / List<T> of one).
// - Every new script has each such null field filled: a string with "", a T[] or List<T> with an empty one, a
//   [Serializable] class with a new instance (whose own fields are filled the same way, 7 levels deep as in Unity).
// - A script from a scene the host builds, a prefab or a placeholder also has each null UnityEngine.Object field filled:
//   a GameObject or Transform field with a blank placeholder child named after the field; a component field with one
//   of that type on the script's own object or its parents, else (for a script of the scene the host builds, never a
//   prefab's or a placeholder's: a prefab can't refer to a scene object) on an active root object of the scene, else on
//   a new blank placeholder child named after the field (placeholders made this way go at most PlaceholderDepth deep);
//   another asset type (texture, clip, ...) with a blank one named after the field. Abstract types stay null.
// - Instantiate copies the object, its children and components: a script's serialised fields are copied (lists,
//   arrays and [Serializable] objects deeply), other fields keep what the script's constructor gives, as in Unity;
//   the stand-ins' own components copy all their fields. A copied reference to an object or component inside the
//   original hierarchy points to the copy's counterpart.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Deserialiser
	{
		private const int SerialisationDepth = 7;
		internal const int PlaceholderDepth = 6;
		private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// ---- which fields Unity keeps ----

		private static IEnumerable<FieldInfo> SerialisedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(InstanceFields))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerialisable(f.FieldType, true))
					{
						yield return f;
					}
				}
			}
		}

		private static bool IsSerialisable(Type type, bool allowContainer)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (allowContainer && type.IsArray && type.GetArrayRank() == 1)
			{
				return IsSerialisable(type.GetElementType(), false);
			}
			if (allowContainer && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerialisable(type.GetGenericArguments()[0], false);
			}
			return IsSerialisableClass(type) || (type.IsValueType && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false));
		}

		private static bool IsSerialisableClass(Type type)
		{
			return type.IsClass && !type.IsAbstract && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type)
				&& !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
				&& type.Assembly != typeof(object).Assembly;
		}

		private static object NewInstance(Type type)
		{
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
		}

		// ---- filling ----

		internal static void FillDefaults(MonoBehaviour script)
		{
			FillDefaults(script, 0);
		}

		private static void FillDefaults(object target, int depth)
		{
			foreach (FieldInfo f in SerialisedFields(target.GetType()))
			{
				Type type = f.FieldType;
				object value = f.GetValue(target);
				if (value == null)
				{
					if (type == typeof(string))
					{
						f.SetValue(target, "");
					}
					else if (type.IsArray)
					{
						f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
					}
					else if (type.IsGenericType)
					{
						f.SetValue(target, Activator.CreateInstance(type));
					}
					else if (IsSerialisableClass(type) && depth < SerialisationDepth)
					{
						value = NewInstance(type);
						f.SetValue(target, value);
					}
				}
				if (value != null && IsSerialisableClass(type) && depth < SerialisationDepth)
				{
					FillDefaults(value, depth + 1);
				}
			}
		}

		internal static void FillObjectFields(MonoBehaviour script, bool inScene = false)
		{
			foreach (FieldInfo f in SerialisedFields(script.GetType()))
			{
				Type type = f.FieldType;
				if (!typeof(Object).IsAssignableFrom(type) || (object)f.GetValue(script) != null)
				{
					continue;
				}
				Object value = Resolve(script, f.Name, type, inScene);
				if ((object)value != null)
				{
					f.SetValue(script, value);
				}
			}
		}

		private static Object Resolve(MonoBehaviour script, string fieldName, Type type, bool inScene)
		{
			GameObject owner = script.gameObjectValue;
			if (type == typeof(GameObject) || type == typeof(Transform))
			{
				if (owner.placeholderDepth >= PlaceholderDepth)
				{
					return null;
				}
				GameObject child = MakePlaceholderChild(owner, fieldName);
				return type == typeof(GameObject) ? (Object)child : child.transform;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				for (Transform t = owner.transform; t != null; t = t.parentValue)
				{
					foreach (Component c in t.gameObjectValue.components)
					{
						if (type.IsInstanceOfType(c) && !c.destroyed)
						{
							return c;
						}
					}
				}
				foreach (GameObject root in inScene ? PlayerLoop.RootObjects() : new GameObject[0])
				{
					if (!root.activeSelfValue)
					{
						continue;
					}
					foreach (Component c in root.components)
					{
						if (type.IsInstanceOfType(c) && !c.destroyed)
						{
							return c;
						}
					}
				}
				if (type.IsAbstract || owner.placeholderDepth >= PlaceholderDepth)
				{
					return null;
				}
				return MakePlaceholderChild(owner, fieldName).GetComponent(type);
			}
			if (type.IsAbstract || type == typeof(Object) || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
			{
				return null;
			}
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = fieldName;
			return blank;
		}

		// A blank placeholder child (an asset's child is an asset too).
		internal static GameObject MakePlaceholderChild(GameObject parent, string name)
		{
			bool asset = !parent.live;
			if (asset)
			{
				PlayerLoop.makingAsset++;
			}
			try
			{
				GameObject child = new GameObject(name);
				child.placeholder = true;
				child.placeholderDepth = parent.placeholderDepth + 1;
				child.layer = parent.layer;
				child.transform.parentValue = parent.transform;
				parent.transform.children.Add(child.transform);
				return child;
			}
			finally
			{
				if (asset)
				{
					PlayerLoop.makingAsset--;
				}
			}
		}

		// Scripts outside the stand-ins' assembly (the game's) copy only what Unity serialises.
		private static bool IsGameType(Type type)
		{
			return type.Assembly != typeof(Deserialiser).Assembly;
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject;
			if (source == null && original is Component)
			{
				source = ((Component)original).gameObjectValue;
			}
			if (source == null)
			{
				Object copy = (Object)NewInstance(original.GetType());
				CopyAllFields(original, copy, original.GetType(), typeof(Object), new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject clone = CloneTree(source, null, map, sources);
			clone.name = source.name + "(Clone)";
			foreach (Component c in sources)
			{
				Component target = (Component)map[c];
				if (c is MonoBehaviour && IsGameType(c.GetType()))
				{
					foreach (FieldInfo f in SerialisedFields(c.GetType()))
					{
						f.SetValue(target, CopyValue(f.GetValue(c), map, 0));
					}
				}
				else
				{
					CopyAllFields(c, target, c.GetType(), c is MonoBehaviour ? typeof(MonoBehaviour) : (c is Behaviour ? typeof(Behaviour) : typeof(Component)), map);
				}
				if (c is Behaviour)
				{
					((Behaviour)target).enabledValue = ((Behaviour)c).enabledValue;
				}
				if (target is MonoBehaviour)
				{
					FillDefaults((MonoBehaviour)target);
				}
			}
			if (placed)
			{
				clone.transform.position = position;
				clone.transform.rotation = rotation;
			}
			PlayerLoop.AwakenNew(clone);
			return map[original];
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject clone = new GameObject(source.name);
			clone.activeSelfValue = source.activeSelfValue;
			clone.layer = source.layer;
			clone.placeholder = source.placeholder;
			clone.placeholderDepth = source.placeholderDepth;
			clone.transform.CopyLocal(source.transform);
			if (parent != null)
			{
				clone.transform.parentValue = parent;
				parent.children.Add(clone.transform);
			}
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObjectValue = clone;
				clone.components.Add(copy);
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in source.transform.children)
			{
				if (!child.destroyed)
				{
					CloneTree(child.gameObjectValue, clone.transform, map, sources);
				}
			}
			return clone;
		}

		// Every field declared below the given base type, except events and delegates.
		private static void CopyAllFields(object source, object target, Type type, Type stop, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(InstanceFields))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly)
					{
						continue;
					}
					f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
				}
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			Object obj = value as Object;
			if ((object)obj != null)
			{
				Object counterpart;
				return map.TryGetValue(obj, out counterpart) ? counterpart : obj;
			}
			Type type = value.GetType();
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CopyValue(source.GetValue(i), map, depth), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, map, depth));
				}
				return copy;
			}
			if (IsSerialisableClass(type) && depth < SerialisationDepth)
			{
				object copy = NewInstance(type);
				foreach (FieldInfo f in SerialisedFields(type))
				{
					f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				}
				return copy;
			}
			return value;
		}
	}
}
