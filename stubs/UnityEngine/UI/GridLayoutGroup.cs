// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup: places its active children in cellSize cells, row by row from the upper left (Unity's defaults).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint
		{
			Flexible = 0,
			FixedColumnCount = 1,
			FixedRowCount = 2
		}

		[SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] protected Vector2 m_Spacing = Vector2.zero;
		[SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
		[SerializeField] protected int m_ConstraintCount = 2;

		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { m_CellSize = value; }
		}

		public Vector2 spacing
		{
			get { return m_Spacing; }
			set { m_Spacing = value; }
		}

		public Constraint constraint
		{
			get { return m_Constraint; }
			set { m_Constraint = value; }
		}

		public int constraintCount
		{
			get { return m_ConstraintCount; }
			set { m_ConstraintCount = Math.Max(1, value); }
		}

		public override void SetLayoutHorizontal()
		{
			SetCells(0);
		}

		public override void SetLayoutVertical()
		{
			SetCells(1);
		}

		/// <summary>
		/// Unity offsets the cells by childAlignment and follows startCorner and startAxis; this
		/// stub always fills rows from the upper left with no offset, and its setters mark nothing
		/// dirty.
		/// </summary>
		void SetCells(int axis)
		{
			List<RectTransform> children = rectChildren;
			if (children.Count == 0)
			{
				return;
			}
			Rect rect = rectTransform.rect;
			int columns;
			if (m_Constraint == Constraint.FixedColumnCount)
			{
				columns = m_ConstraintCount;
			}
			else if (m_Constraint == Constraint.FixedRowCount)
			{
				columns = (children.Count + m_ConstraintCount - 1) / m_ConstraintCount;
			}
			else
			{
				columns = Math.Max(1, (int)Math.Floor((rect.width - padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
			}
			columns = Math.Max(1, columns);
			for (int i = 0; i < children.Count; i++)
			{
				if (axis == 0)
				{
					SetChildAlongAxis(children[i], 0, padding.left + (m_CellSize.x + m_Spacing.x) * (i % columns), m_CellSize.x);
				}
				else
				{
					SetChildAlongAxis(children[i], 1, padding.top + (m_CellSize.y + m_Spacing.y) * (i / columns), m_CellSize.y);
				}
			}
		}
	}
}
