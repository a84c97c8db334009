/// <summary>
/// Integer 2D position or vector. World positions are in thousandths of a unit (1000 per cell),
/// grid positions in cells. A class, so a null V2Int means "no position".
/// </summary>
public class V2Int
{
	public int x;
	public int y;

	int magnitude = -1;

	public V2Int(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static V2Int Zero()
	{
		return new V2Int(0, 0);
	}

	public static V2Int APlusB(V2Int a, V2Int b)
	{
		return new V2Int(a.x + b.x, a.y + b.y);
	}

	public static V2Int AMinusB(V2Int a, V2Int b)
	{
		return new V2Int(a.x - b.x, a.y - b.y);
	}

	public static V2Int ATimesIntB(V2Int a, int b)
	{
		return new V2Int(a.x * b, a.y * b);
	}

	public static V2Int ADividedByIntB(V2Int a, int b)
	{
		return new V2Int(a.x / b, a.y / b);
	}

	/// <summary>
	/// Euclidean distance rounded down, in integer math so every peer gets the same value.
	/// </summary>
	public static int Distance(V2Int a, V2Int b)
	{
		long dx = a.x - b.x;
		long dy = a.y - b.y;
		return IntSqrt(dx * dx + dy * dy);
	}

	/// <summary>
	/// Squared distance with both deltas divided by reduction first, for comparing distances.
	/// </summary>
	public static long SqrMagnitude(V2Int a, V2Int b, int reduction)
	{
		long dx = (a.x - b.x) / reduction;
		long dy = (a.y - b.y) / reduction;
		return dx * dx + dy * dy;
	}

	/// <summary>
	/// Length of the vector, computed on the first call and kept, so x and y must not change after.
	/// </summary>
	public int GetMagnitudeAssumingNoCoordinateChanges()
	{
		if (magnitude < 0)
		{
			magnitude = IntSqrt((long)x * x + (long)y * y);
		}
		return magnitude;
	}

	public string ToStringCustom()
	{
		return "(" + x + ", " + y + ")";
	}

	static int IntSqrt(long n)
	{
		long r = (long)System.Math.Sqrt(n);
		while (r * r > n) r--;
		while ((r + 1) * (r + 1) <= n) r++;
		return (int)r;
	}
}
