// Stand-in for Unity's UnityEngine.UI.LayoutGroup: the base of the layout groups that place their active children.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		// The children laid out: active, with a RectTransform, in sibling order.
		protected List<RectTransform> rectChildren
		{
			get
			{
				List<RectTransform> children = new List<RectTransform>();
				for (int i = 0; i < transform.childCount; i++)
				{
					RectTransform child = transform.GetChild(i) as RectTransform;
					if (child != null && child.gameObject.activeInHierarchy)
					{
						children.Add(child);
					}
				}
				return children;
			}
		}

		public abstract void SetLayoutHorizontal();

		public abstract void SetLayoutVertical();

		// Unity rebuilds dirty layouts before the canvas renders; here every frame while enabled.
		void LateUpdate()
		{
			if (rectTransform != null)
			{
				SetLayoutHorizontal();
				SetLayoutVertical();
			}
		}

		// As Unity's SetInsetAndSizeFromParentEdge from the left (axis 0) or top (axis 1) edge.
		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
		{
			Vector2 anchorMin = rect.anchorMin;
			Vector2 anchorMax = rect.anchorMax;
			Vector2 sizeDelta = rect.sizeDelta;
			Vector2 anchored = rect.anchoredPosition;
			if (axis == 0)
			{
				anchorMin.x = 0f;
				anchorMax.x = 0f;
				sizeDelta.x = size;
				anchored.x = pos + size * rect.pivot.x;
			}
			else
			{
				anchorMin.y = 1f;
				anchorMax.y = 1f;
				sizeDelta.y = size;
				anchored.y = -pos - size * (1f - rect.pivot.y);
			}
			rect.anchorMin = anchorMin;
			rect.anchorMax = anchorMax;
			rect.sizeDelta = sizeDelta;
			rect.anchoredPosition = anchored;
		}
	}
}
