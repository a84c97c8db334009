// Stand-in for UnityEngine.Canvas and UnityEngine.UI.CanvasScaler: the root of a UI tree and its scale; draw nothing.
namespace UnityEngine
{
	public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
	public class CanvasScaler : EventSystems.UIBehaviour
	{
		public float scaleFactor { get; set; } = 1f;
	}
}
