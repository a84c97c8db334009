// Stand-in for UnityEngine.UI.GraphicRaycaster: finds the active raycast-target Graphics under its canvas whose
// rectangle (world units taken as screen pixels) holds the pointer position.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : UIBehaviour
	{
		public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			foreach (Graphic g in GetComponentsInChildren<Graphic>())
			{
				RectTransform rt = g.rectTransform;
				if (!g.enabled || !g.raycastTarget || !rt) continue;
				Rect r = rt.rect;
				Vector3 p = rt.position, s = rt.lossyScale;
				var world = new Rect(p.x + r.x * s.x, p.y + r.y * s.y, r.width * s.x, r.height * s.y);
				if (world.Contains(eventData.position)) resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, screenPosition = eventData.position });
			}
		}
	}
}
