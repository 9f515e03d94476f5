// Stand-in for Unity's UnityEngine.UI.InputField: an editable text; textComponent shows what was typed.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// Keeps the typed text with NUL characters removed, ignores a value equal to the current one,
	/// copies the text into textComponent, enables the placeholder only while empty, then raises
	/// onValueChanged.
	/// </summary>
	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public string text
		{
			get { return m_Text; }
			set { SetText(value); }
		}

		public Text textComponent
		{
			get { return m_TextComponent; }
			set
			{
				m_TextComponent = value;
				UpdateLabel();
			}
		}

		public Graphic placeholder
		{
			get { return m_Placeholder; }
			set
			{
				m_Placeholder = value;
				UpdateLabel();
			}
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		void OnEnable()
		{
			UpdateLabel();
		}

		// As Unity 2017: a changed text is shown in textComponent (the placeholder only while empty) and raises onValueChanged.
		private void SetText(string value)
		{
			if (value == null)
			{
				value = string.Empty;
			}
			value = value.Replace("\0", string.Empty);
			if (m_Text == value)
			{
				return;
			}
			m_Text = value;
			UpdateLabel();
			m_OnValueChanged.Invoke(m_Text);
		}

		protected void UpdateLabel()
		{
			if (m_TextComponent != null)
			{
				m_TextComponent.text = m_Text;
			}
			if (m_Placeholder != null)
			{
				m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
			}
		}
	}
}
