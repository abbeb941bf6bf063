// Stand-in for UnityEngine's Behaviour: a component that can be enabled and disabled (OnEnable/OnDisable follow).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
				{
					return;
				}
				enabledValue = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && !destroyed && gameObjectValue.live && gameObjectValue.activeInHierarchy)
				{
					PlayerLoop.Call(mb, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}
}
