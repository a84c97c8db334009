/// <summary>
/// Integer rectangle kept as a corner plus width and height, with xMax and yMax derived from them
/// and a Contains test that accepts negative sizes.
/// </summary>
public class RectInt
{
    public int x;

    public int y;

    /// <summary>
    /// xMax and yMax are recomputed only by the constructors and SetByWidthHeight; assigning x, y,
    /// width or height directly leaves them stale.
    /// </summary>
    public int xMax;

    public int yMax;

    public int width;

    public int height;

    public RectInt(int x, int y, int width, int height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
        xMax = x + width;
        yMax = y + height;
    }

    public RectInt()
    {
        x = 0;
        y = 0;
        width = 0;
        height = 0;
        xMax = x + width;
        yMax = y + height;
    }

    public void SetByWidthHeight(int xTopLeft, int yTopLeft, int width, int height)
    {
        x = xTopLeft;
        y = yTopLeft;
        this.width = width;
        this.height = height;
        xMax = x + width;
        yMax = y + height;
    }

    public bool Contains(V2Int pos)
    {
        // Edges count as inside: x 2 with width 3 accepts 2 to 5. A negative width extends left,
        // so x 10 with width -4 accepts 6 to 10, and width 0 accepts only x itself; y works the
        // same way.
        if (width > 0)
        {
            if (pos.x < x)
            {
                return false;
            }
            if (pos.x > x + width)
            {
                return false;
            }
        }
        else
        {
            if (pos.x > x)
            {
                return false;
            }
            if (pos.x < x + width)
            {
                return false;
            }
        }
        if (height > 0)
        {
            if (pos.y < y)
            {
                return false;
            }
            if (pos.y > y + height)
            {
                return false;
            }
        }
        else
        {
            if (pos.y > y)
            {
                return false;
            }
            if (pos.y < y + height)
            {
                return false;
            }
        }
        return true;
    }

    public string ToStringCustom()
    {
        return "Rect x: " + x + " y: " + y + " width: " + width + " height: " + height;
    }
}
