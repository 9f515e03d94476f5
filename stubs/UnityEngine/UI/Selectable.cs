// Stand-in for Unity's UnityEngine.UI.Selectable: the base of the UI controls a user can operate.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
	}
}
