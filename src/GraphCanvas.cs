using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace GraphCanvas
{
public struct point
{
    public double x, y;
}

/// <summary>
/// The points of one shape, mas = array[1..101] of point: a polygon of up to 100 sides writes n + 1
/// points, the last one equal to the first. Clone copies them, as a static array passed by value.
/// </summary>
public class mas
{
    public point[] NullBasedArray = new point[101];

    public mas Clone()
    {
        mas result = new mas();
        Array.Copy(NullBasedArray, result.NullBasedArray, NullBasedArray.Length);
        return result;
    }
}

/// <summary>
/// Fills polygons on the picture of GraphCanvas.
/// </summary>
public class areawriter
{
    public void outpoly(mas a, int n, Color cl)
    {
        int i;
        PointF[] pl = new PointF[n];
        for (i = 0; i < n; i++)
            pl[i] = new PointF((float) a.NullBasedArray[i].x, (float) a.NullBasedArray[i].y);
        using (SolidBrush b = new SolidBrush(cl))
            GraphCanvas.canvas().FillPolygon(b, pl);
    }
}

/// <summary>
/// The picture that render_image draws off screen, apart from the window, and saves as a PNG file.
/// clearcanvas starts a new picture; it is made on the first drawing call, sizeX by sizeY as they
/// stand then, on a white ground.
/// </summary>
public class GraphCanvas
{
    public static int sizeX, sizeY;
    public static areawriter aw;
    static Bitmap picture;
    static Graphics g;
    static Pen pen;

    public static void preparecanvas()
    {
        aw = new areawriter();
        pen = new Pen(Color.Black);
    }

    public static void pensizeset(double w)
    {
        pen.Width = (float) w;
    }

    public static void clearcanvas()
    {
        if (g != null)
        {
            g.Dispose();
            picture.Dispose();
        }
        g = null;
        picture = null;
    }

    internal static Graphics canvas()
    {
        if (g == null)
        {
            picture = new Bitmap(sizeX, sizeY);
            g = Graphics.FromImage(picture);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.White);
        }
        return g;
    }

    public static void lineout(double x1, double y1, double x2, double y2)
    {
        canvas().DrawLine(pen, (float) x1, (float) y1, (float) x2, (float) y2);
    }

    public static Color argb(int a, int r, int g, int b)
    {
        return Color.FromArgb(a, r, g, b);
    }

    public static void savecanvas(string name)
    {
        canvas();
        picture.Save(name + ".png", ImageFormat.Png);
    }

    public static string tostr(int i)
    {
        return i.ToString();
    }

    /// <summary>
    /// i right-aligned in three characters: one column of the list beside the drawing.
    /// </summary>
    public static string tostr1(int i)
    {
        return i.ToString().PadLeft(3);
    }
}
}
