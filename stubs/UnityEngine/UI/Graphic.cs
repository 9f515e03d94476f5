// Stand-in for Unity's UnityEngine.UI.Graphic: a UI element's colour and rect; nothing is drawn here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;
		[SerializeField] protected bool m_RaycastTarget = true;
		protected int m_DirtyCount;

		public virtual Color color
		{
			get { return m_Color; }
			set
			{
				if (m_Color == value)
				{
					return;
				}
				m_Color = value;
				SetVerticesDirty();
			}
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform
		{
			get
			{
				RectTransform rt = transform as RectTransform;
				return rt != null ? rt : GetComponent<RectTransform>();
			}
		}

		// No mesh is built: marking dirty only counts the rebuilds Unity would do.
		public virtual void SetAllDirty()
		{
			SetLayoutDirty();
			SetVerticesDirty();
			SetMaterialDirty();
		}

		public virtual void SetLayoutDirty()
		{
			m_DirtyCount++;
		}

		public virtual void SetVerticesDirty()
		{
			m_DirtyCount++;
		}

		public virtual void SetMaterialDirty()
		{
			m_DirtyCount++;
		}
	}
}
