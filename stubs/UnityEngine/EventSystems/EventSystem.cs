// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the UI input; disabling it stops UI input.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		void OnEnable()
		{
			current = this;
		}

		void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
		}
	}
}
