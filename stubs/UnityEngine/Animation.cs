// Stand-in for UnityEngine.Animator, ParticleSystem and Collider2D/PolygonCollider2D. Animators and particles
// only hold their state; the polygon collider really tests points against its paths.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public string stateName { get; private set; }
		public float normalizedTime { get; private set; }
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { this.stateName = stateName; this.normalizedTime = normalizedTime; }
	}

	public class ParticleSystem : Component { }

	public abstract class Collider2D : Behaviour
	{
		public abstract bool OverlapPoint(Vector2 point);
	}

	public class PolygonCollider2D : Collider2D
	{
		List<Vector2[]> paths = new List<Vector2[]>();

		public int pathCount
		{
			get => paths.Count;
			set { while (paths.Count > value) paths.RemoveAt(paths.Count - 1); while (paths.Count < value) paths.Add(new Vector2[0]); }
		}

		public void SetPath(int index, Vector2[] points) => paths[index] = (Vector2[])points.Clone();
		public Vector2[] GetPath(int index) => (Vector2[])paths[index].Clone();

		public override bool OverlapPoint(Vector2 point)
		{
			if (!isActiveAndEnabled) return false;
			Vector3 s = transform.lossyScale, o = transform.position;
			Vector2 p = new Vector2(s.x != 0 ? (point.x - o.x) / s.x : 0, s.y != 0 ? (point.y - o.y) / s.y : 0);
			bool inside = false;
			foreach (Vector2[] path in paths)
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
					if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
						inside = !inside;
			return inside;
		}
	}
}
