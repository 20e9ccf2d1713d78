namespace net
{
/// <summary>
/// One built shape: its n, m and k as in the layout (n is -1 for a flap) and its points.
/// </summary>
public struct shape
{
    public int n, m, k;
    public GraphCanvas.mas a;
}

/// <summary>
/// The 500 shape slots that polygonT builds, field = array[1..500] of shape. Each slot holds its
/// own points.
/// </summary>
public class field
{
    public shape[] NullBasedArray = new shape[500];

    public field()
    {
        int i;
        for (i = 0; i < NullBasedArray.Length; i++)
            NullBasedArray[i].a = new GraphCanvas.mas();
    }
}

/// <summary>
/// One "n m k" line of a layout file.
/// </summary>
public struct triple
{
    public int n, m, k;
}

/// <summary>
/// The layout as read from its file, textfield = array[-50..550] of triple, so shape i sits at
/// NullBasedArray[i + 50]. The entries below 1 stay empty; right_interface reads them when the
/// list starts above the first shape.
/// </summary>
public class textfield
{
    public triple[] NullBasedArray = new triple[601];
}
}
