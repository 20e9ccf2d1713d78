// Stand-in for the Pascal graphics unit GraphABC, which no package registry serves: a small
// replacement over Windows Forms, written from its callers in src/Program.cs, with only the members
// they use. The program draws into a picture that a real window shows, and the window's key-down
// codes go to OnKeyDown. The window runs on its own thread; drawing is serialised by a lock that is
// never held while waiting on that thread.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

namespace GraphABC
{
public enum BrushStyleType
{
    bsSolid,
    bsClear
}

/// <summary>
/// The graphics window: it shows the picture and hands every key-down code to GraphABC.OnKeyDown.
/// </summary>
public class GraphABCWindow : Form
{
    public GraphABCWindow()
    {
        ClientSize = new Size(GraphABC.width, GraphABC.height);
        DoubleBuffered = true;
    }

    protected override bool IsInputKey(Keys keyData)
    {
        return true;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        Action<int> handler = GraphABC.OnKeyDown;
        if (handler != null)
            handler((int) e.KeyCode);
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        lock (GraphABC.drawing)
            e.Graphics.DrawImageUnscaled(GraphABC.picture, 0, 0);
    }
}

public class GraphABC
{
    public static Action<int> OnKeyDown;
    internal static readonly object drawing = new object();
    internal static GraphABCWindow window;
    internal static Bitmap picture;
    internal static int width = 640, height = 480;
    static Graphics g;
    static Pen pen = new Pen(Color.Black);
    static SolidBrush brush = new SolidBrush(Color.White);
    static BrushStyleType brushStyle = BrushStyleType.bsSolid;
    static string fontName = "Arial";
    static float fontSize = 10;
    static Font font = new Font(fontName, fontSize);
    static StringFormat textFormat = (StringFormat) StringFormat.GenericTypographic.Clone();
    static bool locked, smoothing = true;

    static GraphABC()
    {
        textFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        newpicture(width, height);
    }

    /// <summary>
    /// Makes the picture w by h, white, keeping what was drawn on the old one.
    /// </summary>
    static void newpicture(int w, int h)
    {
        Bitmap old = picture;
        picture = new Bitmap(w, h);
        if (g != null)
            g.Dispose();
        g = Graphics.FromImage(picture);
        g.Clear(Color.White);
        if (old != null)
        {
            g.DrawImageUnscaled(old, 0, 0);
            old.Dispose();
        }
        g.SmoothingMode = smoothing ? SmoothingMode.AntiAlias : SmoothingMode.None;
        width = w;
        height = h;
    }

    /// <summary>
    /// Runs a on the window's thread, without waiting for it.
    /// </summary>
    static void onwindow(Action a)
    {
        if (window.InvokeRequired)
            window.BeginInvoke(a);
        else
            a();
    }

    /// <summary>
    /// What was just drawn shows at once until LockDrawing; from then on only at Redraw.
    /// </summary>
    static void drawn()
    {
        if (!locked)
            Redraw();
    }

    /// <summary>
    /// The size of s in the current font.
    /// </summary>
    static SizeF measure(string s)
    {
        return g.MeasureString(s, font, PointF.Empty, textFormat);
    }

    public static void ClearWindow()
    {
        lock (drawing)
            g.Clear(Color.White);
        drawn();
    }

    public static void Rectangle(int x1, int y1, int x2, int y2)
    {
        lock (drawing)
        {
            if (brushStyle == BrushStyleType.bsSolid)
                g.FillRectangle(brush, x1, y1, x2 - x1, y2 - y1);
            g.DrawRectangle(pen, x1, y1, x2 - x1 - 1, y2 - y1 - 1);
        }
        drawn();
    }

    public static void Polygon(Point[] pl)
    {
        lock (drawing)
        {
            if (brushStyle == BrushStyleType.bsSolid)
                g.FillPolygon(brush, pl);
            g.DrawPolygon(pen, pl);
        }
        drawn();
    }

    public static void Line(int x1, int y1, int x2, int y2)
    {
        lock (drawing)
            g.DrawLine(pen, x1, y1, x2, y2);
        drawn();
    }

    /// <summary>
    /// Writes s in black with its top left corner at (x,y), on the brush colour when the brush style
    /// is bsSolid.
    /// </summary>
    public static void TextOut(int x, int y, string s)
    {
        lock (drawing)
        {
            if (brushStyle == BrushStyleType.bsSolid)
                g.FillRectangle(brush, new RectangleF(new PointF(x, y), measure(s)));
            g.DrawString(s, font, Brushes.Black, x, y, textFormat);
        }
        drawn();
    }

    public static int TextWidth(string s)
    {
        lock (drawing)
            return (int) Math.Round(measure(s).Width);
    }

    public static int TextHeight(string s)
    {
        lock (drawing)
            return (int) Math.Round(measure(s).Height);
    }

    public static void SetPenColor(Color c)
    {
        lock (drawing)
            pen.Color = c;
    }

    public static void SetBrushColor(Color c)
    {
        lock (drawing)
            brush.Color = c;
    }

    public static Color BrushColor()
    {
        return brush.Color;
    }

    public static Color RGB(int r, int g, int b)
    {
        return Color.FromArgb(r, g, b);
    }

    public static void SetBrushStyle(BrushStyleType style)
    {
        brushStyle = style;
    }

    public static void SetFontName(string name)
    {
        lock (drawing)
        {
            fontName = name;
            font = new Font(fontName, fontSize);
        }
    }

    public static void SetFontSize(int size)
    {
        lock (drawing)
        {
            fontSize = size;
            font = new Font(fontName, fontSize);
        }
    }

    public static void SetSmoothingOff()
    {
        lock (drawing)
        {
            smoothing = false;
            g.SmoothingMode = SmoothingMode.None;
        }
    }

    /// <summary>
    /// Sets the size of the window's drawing area; the picture follows.
    /// </summary>
    public static void SetWindowSize(int w, int h)
    {
        lock (drawing)
            newpicture(w, h);
        onwindow(() => window.ClientSize = new Size(w, h));
        drawn();
    }

    public static int WindowWidth()
    {
        return width;
    }

    public static int WindowHeight()
    {
        return height;
    }

    public static void SetWindowTitle(string s)
    {
        onwindow(() => window.Text = s);
    }

    public static void SetWindowIsFixedSize(bool b)
    {
        onwindow(() =>
        {
            window.FormBorderStyle = b ? FormBorderStyle.FixedSingle : FormBorderStyle.Sizable;
            window.MaximizeBox = !b;
        });
    }

    public static void LockDrawing()
    {
        locked = true;
    }

    public static void Redraw()
    {
        onwindow(() => window.Invalidate());
    }
}
}

namespace GraphABCHelper_implementation______
{
/// <summary>
/// The helper unit's start call: this stand-in has nothing to set up.
/// </summary>
public class GraphABCHelper_implementation______
{
    public static void Initialization()
    {
    }
}
}

namespace GraphABC_implementation______
{
public class GraphABC_implementation______
{
    static Thread windowThread;
    static volatile bool waiting;

    /// <summary>
    /// Opens the graphics window on its own thread and returns once it is up. When the window is
    /// closed before Finalization waits for it, the program ends there.
    /// </summary>
    public static void Initialization()
    {
        ManualResetEvent up = new ManualResetEvent(false);
        windowThread = new Thread(() =>
        {
            GraphABC.GraphABC.window = new GraphABC.GraphABCWindow();
            GraphABC.GraphABC.window.Shown += (sender, e) => up.Set();
            Application.Run(GraphABC.GraphABC.window);
            if (!waiting)
                Environment.Exit(0);
        });
        windowThread.SetApartmentState(ApartmentState.STA);
        windowThread.IsBackground = true;
        windowThread.Start();
        up.WaitOne();
    }

    /// <summary>
    /// Waits until the user closes the window.
    /// </summary>
    public static void Finalization()
    {
        waiting = true;
        windowThread.Join();
    }
}
}
