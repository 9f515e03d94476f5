// Stand-in for Unity's UnityEngine.UI.Text: a UI label (its string and font).
namespace UnityEngine.UI
{
	/// <summary>
	/// Unity's Text also has fontSize, fontStyle, alignment and lineSpacing; this stub lacks them.
	/// </summary>
	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] protected Font m_Font;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					if (string.IsNullOrEmpty(m_Text))
					{
						return;
					}
					m_Text = string.Empty;
					SetVerticesDirty();
				}
				else if (m_Text != value)
				{
					m_Text = value;
					SetVerticesDirty();
					SetLayoutDirty();
				}
			}
		}

		public Font font
		{
			get { return m_Font; }
			set
			{
				if (m_Font == value)
				{
					return;
				}
				m_Font = value;
				SetAllDirty();
			}
		}
	}
}
