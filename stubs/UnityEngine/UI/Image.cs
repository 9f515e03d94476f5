// Stand-in for Unity's UnityEngine.UI.Image: a UI element showing a sprite.
namespace UnityEngine.UI
{
	/// <summary>
	/// Unity's Image also has type, fillAmount and overrideSprite; this stub lacks them.
	/// </summary>
	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private bool m_PreserveAspect;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set
			{
				if (m_Sprite == value)
				{
					return;
				}
				m_Sprite = value;
				SetAllDirty();
			}
		}

		public bool preserveAspect
		{
			get { return m_PreserveAspect; }
			set
			{
				if (m_PreserveAspect == value)
				{
					return;
				}
				m_PreserveAspect = value;
				SetVerticesDirty();
			}
		}
	}
}
