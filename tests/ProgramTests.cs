using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using GraphCanvas;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace net.Tests
{
/// <summary>
/// The jobs of the editor as Main and Run join them: set up once as Main and Run do, with the window
/// open, in a folder of the tests' own. Keys go through the handler that the program has set.
/// </summary>
public class ProgramTests
{
    static readonly Color red = Color.FromArgb(255, 128, 128), green = Color.FromArgb(128, 255, 128),
        yellow = Color.FromArgb(255, 255, 190), grey = Color.FromArgb(200, 200, 200), white = Color.FromArgb(255, 255, 255);

    static ProgramTests()
    {
        string folder = Path.Combine(Path.GetTempPath(), "net-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        Program.InitUnits();
        Program.T = new field();
        Program.T1 = new textfield();
        PABCSystem.PABCSystem.TextFileInit(ref Program.f);
        GraphCanvas.GraphCanvas.preparecanvas();
        GraphCanvas.GraphCanvas.pensizeset(1.3);
        Program.size = 70;
        GraphABC.GraphABC.LockDrawing();
        GraphABC.GraphABC.SetFontName("Courier New");
        GraphABC.GraphABC.SetSmoothingOff();
    }

    /// <summary>
    /// What Run does once enterfile or loadfile (start) has read the layout.
    /// </summary>
    static void Open(ThreadStart start)
    {
        start();
        GraphABC.GraphABC.ClearWindow();
        GraphABC.GraphABC.SetFontSize(8);
        Program.px = 1;
        Program.T1.NullBasedArray[1 + 50].n -= 1;
        Program.editText(187);
        GraphABC.GraphABC.OnKeyDown = Program.editText;
    }

    static void OpenFile(string name, string layout)
    {
        File.WriteAllText(name, layout);
        Open(() => Program.loadfile(name));
    }

    /// <summary>
    /// Reads a layout and builds it at size 70, without the shift that preparing_image makes.
    /// </summary>
    static void Build(string layout)
    {
        File.WriteAllText("build.Net", layout);
        Program.loadfile("build.Net");
        Program.size = 70;
        Program.sspap();
    }

    /// <summary>
    /// Starts enterfile as Run does, on its own thread, and answers its prompts.
    /// </summary>
    static Thread Prompt(int answer, params int[] name)
    {
        Thread run = new Thread(() => Open(Program.enterfile));
        run.Start();
        Until(() => Handler() == "addsymbol1");
        Assert.Equal(500, GraphABC.GraphABC.WindowWidth());
        Press(answer);
        Until(() => Handler() == "addsymbol");
        Press(name);
        return run;
    }

    static string Handler()
    {
        Action<int> handler = GraphABC.GraphABC.OnKeyDown;
        return handler == null ? "" : handler.Method.Name;
    }

    static void Press(params int[] keys)
    {
        foreach (int key in keys)
            GraphABC.GraphABC.OnKeyDown(key);
    }

    static void Until(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!done())
        {
            Assert.True(DateTime.Now < end, "timed out");
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// The T1 entries 1..n as "n m k", joined by "|".
    /// </summary>
    static string Layout()
    {
        string result = "";
        for (int i = 1; i <= Program.n; i++)
        {
            triple t = Program.T1.NullBasedArray[i + 50];
            result += (i > 1 ? "|" : "") + t.n + " " + t.m + " " + t.k;
        }
        return result;
    }

    static point P(int shape, int j)
    {
        return Program.T.NullBasedArray[shape - 1].a.NullBasedArray[j];
    }

    static void Near(point expected, point actual)
    {
        Assert.Equal(expected.x, actual.x, 6);
        Assert.Equal(expected.y, actual.y, 6);
    }

    static point At(double x, double y)
    {
        point result;
        result.x = x;
        result.y = y;
        return result;
    }

    /// <summary>
    /// A point inside a shape, away from its outline and its number.
    /// </summary>
    static Point Inside(int shape)
    {
        int n = Program.T.NullBasedArray[shape - 1].n, count = n == -1 ? 4 : n;
        double x = 0, y = 0;
        for (int j = 0; j < count; j++)
        {
            x += P(shape, j).x / count;
            y += P(shape, j).y / count;
        }
        if (n != -1)
        {
            x = (x + P(shape, 0).x) / 2;
            y = (y + P(shape, 0).y) / 2;
        }
        return new Point((int) x, (int) y);
    }

    static Form Window()
    {
        return Application.OpenForms[0];
    }

    /// <summary>
    /// What the window shows.
    /// </summary>
    static Bitmap Shot()
    {
        Form window = Window();
        Bitmap shot = null;
        window.Invoke((Action) (() =>
        {
            shot = new Bitmap(window.ClientSize.Width, window.ClientSize.Height);
            window.DrawToBitmap(shot, new Rectangle(Point.Empty, shot.Size));
        }));
        return shot;
    }

    static void Colour(Color expected, Bitmap picture, int x, int y)
    {
        Assert.Equal(expected.ToArgb(), picture.GetPixel(x, y).ToArgb());
    }

    [Fact]
    public void NewLayoutFromThePrompt()
    {
        // Backspace on the empty name keeps the answer; X is taken back; plus is not a name key.
        Thread run = Prompt(89, 8, 67, 85, 66, 88, 8, 69, 187, 32, 50, 13);
        Assert.True(run.Join(5000));
        Assert.Equal("3 -1 0", File.ReadAllText("cube 2.Net"));
        Assert.Equal("3 -1 0", Layout());
        Assert.Equal(3, Program.T.NullBasedArray[0].n);
        Assert.Equal(Program.xmax + 20 + 100, GraphABC.GraphABC.WindowWidth());
    }

    [Fact]
    public void OpenLayoutFromThePrompt()
    {
        File.WriteAllText("box.Net", "4 -1 0\n4 1 2");
        Thread run = Prompt(78, 66, 79, 88, 13);
        Assert.True(run.Join(5000));
        Assert.Equal("4 -1 0|4 1 2", Layout());
        Assert.Equal(1, Program.p);
        Assert.Equal(4, Program.T.NullBasedArray[1].n);
    }

    /// <summary>
    /// Run as its users run it, under the same display: S, typed into its window, writes back the
    /// layout that it read from the file named on its command line.
    /// </summary>
    [Fact]
    public void OpenLayoutNamedOnTheCommandLine()
    {
        File.WriteAllText("line.Net", "3 -1 0\n3 1 1\n-1 2 2\n");
        string[] before = Xdotool("search --onlyvisible --name NetCreater").Split('\n');
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\" line.Net");
        start.UseShellExecute = false;
        using (Process program = Process.Start(start))
        {
            try
            {
                Until(() =>
                {
                    foreach (string window in Xdotool("search --onlyvisible --name NetCreater").Split('\n'))
                        if (Array.IndexOf(before, window) < 0)
                        {
                            Xdotool("windowfocus " + window);
                            Xdotool("key s");
                        }
                    return File.ReadAllText("line.Net") == "3 -1 0\n3 1 1\n-1 2 2";
                });
            }
            finally
            {
                program.Kill();
            }
        }
    }

    static string Xdotool(string arguments)
    {
        ProcessStartInfo start = new ProcessStartInfo("xdotool", arguments);
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        using (Process xdotool = Process.Start(start))
        {
            string output = xdotool.StandardOutput.ReadToEnd().Trim();
            xdotool.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void EditorShowsTheLayoutAndItsList()
    {
        OpenFile("view.Net", "3 -1 0\n4 1 1\n-1 2 2\n4 1 2\n-1 4 2");
        Press(40);
        Form window = Window();
        Size client = (Size) window.Invoke((Func<Size>) (() => window.ClientSize));
        Assert.Equal(new Size(Program.xmax + 20 + 100, Program.ymax + 20), client);
        Bitmap shot = Shot();
        Color[] shapes = { yellow, red, green, white, grey }, rows = { yellow, red, green, white, white };
        int k = Program.p - (Program.ymax + 20 - 24) / 24 / 2, x = Program.xmax + 20 + 2;
        for (int i = 1; i <= 5; i++)
        {
            Point inside = Inside(i);
            Colour(shapes[i - 1], shot, inside.X, inside.Y);
            int y = (i - k) * 24 + 3;
            Colour(rows[i - 1], shot, x + 1, y - 2);
            Colour(i == 2 ? Color.Black : rows[i - 1], shot, x + 1, y + 2);
        }
        bool number = false;
        for (int dx = -8; dx <= 8; dx++)
            for (int dy = -8; dy <= 8; dy++)
                number |= shot.GetPixel((int) P(4, 0).x / 2 + (int) P(4, 2).x / 2 + dx, (int) P(4, 0).y / 2 + (int) P(4, 2).y / 2 + dy).R < 100;
        Assert.True(number);
    }

    [Fact]
    public void ArrowsMoveTheSelectionWithinItsBounds()
    {
        OpenFile("move.Net", "3 -1 0\n3 1 1\n3 1 2");
        Press(38, 37);
        Assert.Equal(1, Program.p);
        Assert.Equal(1, Program.px);
        Press(40, 40, 40, 39, 39, 39);
        Assert.Equal(3, Program.p);
        Assert.Equal(3, Program.px);
        Press(38, 37);
        Assert.Equal(2, Program.p);
        Assert.Equal(2, Program.px);
    }

    [Fact]
    public void PlusAndMinusChangeTheSidesAndRebuild()
    {
        OpenFile("change.Net", "3 -1 0\n4 1 1");
        Press(40, 107);
        Assert.Equal("3 -1 0|5 1 1", Layout());
        Assert.Equal(5, Program.T.NullBasedArray[1].n);
        Press(189, 109, 189);
        Assert.Equal("3 -1 0|-1 1 1", Layout());
        Assert.Equal(-1, Program.T.NullBasedArray[1].n);
        Press(109);
        Assert.Equal(-1, Program.T1.NullBasedArray[2 + 50].n);
        Press(187);
        Assert.Equal("3 -1 0|3 1 1", Layout());
    }

    [Fact]
    public void PlusAndMinusKeepLinksWithinTheirBounds()
    {
        OpenFile("bounds.Net", "3 -1 0\n3 1 1\n3 1 2");
        Press(39, 187, 189);
        Assert.Equal("3 -1 0|3 1 1|3 1 2", Layout());
        Press(40, 40, 189);
        Assert.Equal("3 -1 0|3 1 1|3 1 2", Layout());
        Press(187, 187, 187);
        Assert.Equal("3 -1 0|3 1 1|3 3 2", Layout());
        Press(38, 39, 189, 187, 187, 187);
        Assert.Equal("3 -1 0|3 1 3|3 3 2", Layout());
    }

    [Fact]
    public void AddInsertsATriangleOnTheCurrentShape()
    {
        OpenFile("add.Net", "3 -1 0\n4 1 1\n3 2 2");
        Press(65);
        Assert.Equal("3 -1 0|3 1 1|4 1 1|3 3 2", Layout());
        Assert.Equal(2, Program.p);
        Near(P(1, 0), P(2, 0));
        Near(P(1, 1), P(2, 2));
    }

    [Fact]
    public void BackspaceDeletesTheShapeAndWhatStandsOnIt()
    {
        OpenFile("delete.Net", "3 -1 0\n4 1 1\n3 2 2\n-1 3 1\n4 1 2");
        Press(40, 8);
        Assert.Equal("3 -1 0|4 1 2", Layout());
        Assert.Equal(2, Program.p);
        Press(8);
        Assert.Equal("3 -1 0", Layout());
        Assert.Equal(1, Program.p);
        Press(8);
        Assert.Equal("3 -1 0", Layout());
        // A shape that stands on itself, and two that stand on each other, go as one. The keys go
        // on a thread of their own, where a recursion that does not end is caught.
        OpenFile("loop.Net", "3 -1 0\n3 1 1\n3 2 2\n3 1 2\n3 1 3");
        Exception error = null;
        Thread loops = new Thread(() =>
        {
            try
            {
                Press(40, 39, 187, 8);
                Assert.Equal("3 -1 0|3 1 2|3 1 3", Layout());
                Press(187, 187, 40, 187, 8);
                Assert.Equal("3 -1 0", Layout());
            }
            catch (Exception e)
            {
                error = e;
            }
        });
        loops.Start();
        loops.Join();
        Assert.Null(error);
    }

    /// <summary>
    /// A shape may stand on one listed after it: deleting that parent takes the child listed before
    /// it, and a link from before the deleted shape to one after it drops by one.
    /// </summary>
    [Fact]
    public void DeleteFollowsLinksToShapesListedLater()
    {
        Build("3 -1 0\n3 4 1\n3 5 1\n3 1 1\n3 1 2");
        Program.deleteT(4);
        Assert.Equal("3 -1 0|3 3 1|3 1 2", Layout());
    }

    [Fact]
    public void SaveWritesTheLayoutBack()
    {
        OpenFile("save.Net", "3 -1 0\n-1 1 1\n");
        Press(65, 83);
        Assert.Equal("3 -1 0\n3 1 1\n-1 1 1", File.ReadAllText("save.Net"));
        Open(() => Program.loadfile("save.Net"));
        Assert.Equal("3 -1 0|3 1 1|-1 1 1", Layout());
    }

    [Fact]
    public void RenderWritesThePictureAtSize200()
    {
        OpenFile("render.Net", "3 -1 0\n-1 1 1");
        int width = Program.xmax;
        Press(82);
        // At size 200 the flap's leftmost point is at x -3.02 and the apex at y -173.2: the layout
        // spans 203 by 173, and 20 on each side.
        using (Bitmap picture = new Bitmap("render.png"))
        {
            Assert.Equal(new Size(243, 213), picture.Size);
            Colour(grey, picture, 59, 98);
            Colour(white, picture, 123, 135);
            Assert.True(picture.GetPixel(173, 193).R < 128);
        }
        Assert.Equal(70, Program.size);
        Assert.Equal(width, Program.xmax);
    }

    [Fact]
    public void ClosingTheWindowEndsTheWait()
    {
        Form window = Window();
        Thread waiter = new Thread(GraphABC_implementation______.GraphABC_implementation______.Finalization);
        waiter.Start();
        Thread.Sleep(300);
        window.Invoke((Action) window.Close);
        bool ended = waiter.Join(5000);
        // A new window for the tests that follow.
        GraphABC_implementation______.GraphABC_implementation______.Initialization();
        Assert.True(ended);
    }

    [Fact]
    public void EditTAndLeng()
    {
        Build("3 -1 0\n3 1 1\n3 2 2\n3 1 2");
        Program.editT(1, 4, -1, 0);
        Assert.Equal(4, Program.T.NullBasedArray[0].n);
        Near(At(0, -70), P(1, 1));
        Near(P(1, 0), P(2, 0));
        Near(P(1, 1), P(2, 2));
        Near(P(2, 1), P(3, 0));
        Near(P(1, 1), P(4, 0));
        Assert.Equal(4, Program.leng(3, 4, 0, 0, 10, 0), 10);
        Assert.Equal(Math.Sqrt(2), Program.leng(0, 2, 0, 0, 5, 5), 10);
    }

    /// <summary>
    /// Each shape stands outside its parent on edge k, whichever way that edge runs, and a shape
    /// listed before its parent is placed like the others.
    /// </summary>
    [Fact]
    public void ShapesStandOnTheirParentsEdges()
    {
        Build("4 -1 0\n3 1 1\n3 1 2\n3 8 2\n3 1 4\n3 2 1\n-1 3 2\n3 1 3\n5 8 1\n6 2 2");
        Near(At(0, 0), P(1, 0));
        Near(At(0, -70), P(1, 1));
        Near(At(70, -70), P(1, 2));
        Near(At(70, 0), P(1, 3));
        for (int i = 2; i <= Program.n; i++)
        {
            triple t = Program.T1.NullBasedArray[i + 50];
            point from = P(t.m, t.k - 1), to = P(t.m, t.k);
            bool flap = t.n == -1;
            Near(from, P(i, flap ? 2 : 0));
            Near(to, P(i, flap ? 1 : t.n - 1));
            Assert.True(Side(from, to, Inside(t.m)) * Side(from, to, Inside(i)) < 0, "shape " + i);
        }
    }

    static double Side(point from, point to, Point q)
    {
        return (to.x - from.x) * (q.Y - from.y) - (to.y - from.y) * (q.X - from.x);
    }

    [Fact]
    public void PreparingImageShiftsTheLayoutToItsBox()
    {
        // The flap on the triangle's edge 1 reaches x -1.06, left of the triangle: the box runs
        // from (-1,-60) and holds 71 by 60.
        Build("3 -1 0\n-1 1 1");
        Program.preparing_image();
        Assert.Equal(91, Program.xmax);
        Assert.Equal(80, Program.ymax);
        Assert.Equal(111, GraphCanvas.GraphCanvas.sizeX);
        Near(At(35 + 21, -70 * Math.Sqrt(3) / 2 + 80), P(1, 1));
        Assert.Equal(-1.0577 + 21, P(2, 3).x, 3);
    }
}
}
