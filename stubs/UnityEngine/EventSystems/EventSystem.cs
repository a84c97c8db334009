// Stand-in for UnityEngine.EventSystems.EventSystem: the selected object, and whether the mouse is over UI (a raycast
// through every active GraphicRaycaster). A scene without one gets one on first use of current.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static EventSystem s_Current;
		public static EventSystem current
		{
			get { if (!s_Current) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>(); return s_Current; }
		}
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

		public bool IsPointerOverGameObject()
		{
			var data = new PointerEventData(this) { position = Input.mousePosition };
			var hits = new List<RaycastResult>();
			foreach (GraphicRaycaster r in FindObjectsOfType<GraphicRaycaster>()) if (r.isActiveAndEnabled) r.Raycast(data, hits);
			return hits.Count > 0;
		}

		void OnEnable() { if (!s_Current) s_Current = this; }
	}
}
