// Stand-in for UnityEngine.UI.ScrollRect: a scroll position in 0..1 per axis, moved by the mouse wheel (OnScroll).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IScrollHandler
	{
		Vector2 m_Position;
		public Vector2 normalizedPosition { get => m_Position; set => m_Position = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); }

		public virtual void OnScroll(PointerEventData data)
		{
			if (IsActive()) normalizedPosition = m_Position + data.scrollDelta * 0.1f;
		}
	}
}
