// Stand-in for Unity's UI components (UnityEngine.UI).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Selectable : MonoBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		/// <summary>
		/// Only stores the flag, unlike Unity, where turning it off also drops the selection and
		/// redraws the transition state; this stub has no pointer or click handling at all.
		/// </summary>
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[SerializeField] string m_Text = "";
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
	}

	public class Scrollbar : Selectable
	{
		[SerializeField] float m_Value;
		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	}
}
