// Stand-in for Unity's UnityEngine.UI.Selectable: the base of the UI controls a user can operate.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		// As Unity: a control is interactable only when its own flag and every parent CanvasGroup allow it.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
			{
				return false;
			}
			Transform t = transform;
			while (t != null)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled)
				{
					if (!group.interactable)
					{
						return false;
					}
					if (group.ignoreParentGroups)
					{
						break;
					}
				}
				t = t.parent;
			}
			return true;
		}
	}
}
