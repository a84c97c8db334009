// Stand-in for UnityEngine.Renderer, SpriteRenderer and LineRenderer: hold what they would draw, draw nothing.
namespace UnityEngine
{
	/// <summary>
	/// Keeps sprite, material, sorting and line points without drawing. SetPosition outside the
	/// array is ignored.
	/// </summary>
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];
		public Gradient colorGradient { get; set; } = new Gradient();

		public int positionCount
		{
			get => positions.Length;
			set { var p = positions; System.Array.Resize(ref p, value < 0 ? 0 : value); positions = p; }
		}

		public void SetPosition(int index, Vector3 position) { if ((uint)index < (uint)positions.Length) positions[index] = position; }
		public void SetPositions(Vector3[] positions) => System.Array.Copy(positions, this.positions, System.Math.Min(positions.Length, this.positions.Length));
	}
}
