// Stand-in for UnityEngine.Camera: holds its settings; screen, world and viewport coordinates map one to one.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static Camera cached;
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				if (cached != null && cached.isActiveAndEnabled) return cached;
				cached = FindObjectOfType<Camera>();
				if (cached == null)
				{
					GameObject go = GameObject.Find("Main Camera");
					cached = go.GetComponent<Camera>();
					if (cached == null) cached = go.AddComponent<Camera>();
				}
				return cached;
			}
		}

		/// <summary>
		/// Unlike Unity, there is no projection: positions pass through unchanged.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
		public Vector3 WorldToScreenPoint(Vector3 position) => position;
		public Vector3 WorldToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
	}
}
