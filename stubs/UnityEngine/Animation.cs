// Stand-in for UnityEngine.Animator, ParticleSystem and PolygonCollider2D. Animators and particles
// only hold their state; the polygon collider really tests points against its paths.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public string stateName { get; private set; }
		/// <summary>
		/// Only records the state name: nothing is animated, and layer and normalizedTime are
		/// ignored, unlike Unity.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => this.stateName = stateName;
	}

	public class ParticleSystem : Component { }

	public class PolygonCollider2D : Behaviour
	{
		List<Vector2[]> paths = new List<Vector2[]>();

		public int pathCount
		{
			get => paths.Count;
			set { while (paths.Count > value) paths.RemoveAt(paths.Count - 1); while (paths.Count < value) paths.Add(new Vector2[0]); }
		}

		public void SetPath(int index, Vector2[] points) => paths[index] = (Vector2[])points.Clone();

		public bool OverlapPoint(Vector2 point)
		{
			if (!isActiveAndEnabled) return false;
			Vector2 p = transform.InverseTransformPoint(point);
			bool inside = false;
			foreach (Vector2[] path in paths)
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
					if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
						inside = !inside;
			return inside;
		}
	}
}
