// Stand-in for UnityEngine.Texture, Texture2D, Sprite, Material and AudioClip: asset objects that hold their sizes.
// A blank placeholder texture or sprite is 100x100 pixels; a sprite's physics shape is the outline of its rect.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() : this(100, 100) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		Texture2D texture;
		Rect rect = new Rect(0, 0, 100, 100);
		Vector2 pivot = new Vector2(50, 50);
		float pixelsPerUnit = 100f;
		internal Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { texture = texture, rect = rect, pivot = pivot * rect.size, pixelsPerUnit = pixelsPerUnit };

		public int GetPhysicsShapeCount() => rect.width > 0 && rect.height > 0 ? 1 : 0;

		public int GetPhysicsShape(int shapeIdx, List<Vector2> physicsShape)
		{
			physicsShape.Clear();
			if (shapeIdx < 0 || shapeIdx >= GetPhysicsShapeCount()) throw new System.IndexOutOfRangeException();
			float l = (0f - pivot.x) / pixelsPerUnit, b = (0f - pivot.y) / pixelsPerUnit;
			float r = l + rect.width / pixelsPerUnit, t = b + rect.height / pixelsPerUnit;
			physicsShape.AddRange(new[] { new Vector2(l, b), new Vector2(r, b), new Vector2(r, t), new Vector2(l, t) });
			return 4;
		}
	}

	public class Material : Object
	{
		internal Material() { }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
		internal AudioClip() { }
	}
}
