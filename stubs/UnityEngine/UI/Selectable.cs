// Stand-in for UnityEngine.UI.Selectable / ColorBlock: interactable state, tint colours and selection through the EventSystem.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor, disabledColor;
	}

	public class Selectable : UIBehaviour
	{
		Image m_Image;
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
		public Image image { get => m_Image ? m_Image : (m_Image = GetComponent<Image>()); set => m_Image = value; }
		public bool IsInteractable() => interactable && IsActive();
		/// <summary>
		/// Unlike Unity, this does not first check for a null or already-selecting
		/// EventSystem.current.
		/// </summary>
		public virtual void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
	}
}
