// Stand-in for UnityEngine's Component: a part attached to a GameObject, with shortcuts to its object's transform, components, collider and renderer.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject
		{
			get { return gameObjectValue; }
		}

		public Transform transform
		{
			get { return gameObjectValue.transform; }
		}

		public override string name
		{
			get { return gameObjectValue.name; }
			set { gameObjectValue.name = value; }
		}

		public Collider collider
		{
			get { return gameObjectValue.GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return gameObjectValue.GetComponent<Renderer>(); }
		}

		public T GetComponent<T>()
		{
			return gameObjectValue.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObjectValue.GetComponentInChildren<T>();
		}
	}
}
