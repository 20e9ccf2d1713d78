/*
 * Edits and renders a net of regular polygons and flaps, in which each shape stands on one edge of
 * another shape, and a shape with parent -1 stands on a base edge from (0,0) to (size,0). Shape
 * definitions (side count, parent shape, parent edge) live in T1 and are read from or written to a
 * text file. sspap turns them into vertex coordinates in T through polygonT, and preparing_image
 * shifts them into view. drawfield, right_interface and polygon_nums then paint the window. Key
 * input goes to GraphABC handlers that are swapped in turn (addsymbol1 for the yes/no question,
 * addsymbol for the file name, then editText), and the static flag ends each busy wait.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace net
{
public class Program
{
/// <summary>
/// Layout slots: shape i sits at T[i - 1]. Its n is 0 for a free slot, -1 for a flap, or otherwise
/// the side count. Its a holds the vertices, with the first vertex repeated at the end (5 points
/// for a flap).
/// </summary>
public static field T;
/// <summary>
/// Shape definitions as stored in the file: shape i is at index i + 50, with n the side count (-1
/// for a flap), m the parent shape (-1 for the base edge) and k the parent's edge.
/// </summary>
public static textfield T1;
/// <summary>
/// While preparing_image scans, xmin..ymax hold the bounding box; afterwards xmax and ymax hold its
/// width and height plus 20. n counts shapes, p is the selected shape (1..n), px the selected
/// column (1 = n, 2 = m, 3 = k), and size the base edge length.
/// </summary>
public static int xmin, xmax, ymin, ymax, n, p, px, size;
/// <summary>
/// Text file for the shape list; assigned in enterfile or loadfile and reused by write_mas.
/// </summary>
public static PABCSystem.Text f;
/// <summary>
/// s collects typed input and then holds the file name; s1 is the verb shown in the filename
/// prompt.
/// </summary>
public static string s, s1;
/// <summary>
/// Set by the key handlers to end the busy waits in enterfile.
/// </summary>
public static bool flag;
/// <summary>
/// Buffers for one written line: n, a space, m, a space, k.
/// </summary>
public static object[] lineValues, lastLineValues;
public static bool unitsInitialized;


/// <summary>
/// Returns the 1-based number of the first free T slot (n == 0) among 1..499; if none of them is
/// free the result is 500.
/// </summary>
public static int findi()
{
    int i;
    for (i = 1; i < 500; i++)
    {
        if (T.NullBasedArray[i - 1].n == 0)
            break;
        
    }
    
    return i;
}

/// <summary>
/// Builds one shape in the first free T slot, standing on edge k of shape m, that is the segment
/// from vertex k-1 to vertex k; with m = -1 the edge is (0,0)-(size,0). The centre is the edge's
/// midpoint pushed out by the apothem (edge length times cot(pi/n) / 2), and the vertices go round
/// it at the circumradius. The parent must already have coordinates in T[m - 1].
/// </summary>
public static void polygonT(int n, int m, int k)
{
    int i;
    int a1;
    double dia, tetta1, y, x, i1, px1, py1, x1, y1, x2, y2;
    bool yes = false;
    
    // A flap is worked out from a triangle; its slot holds 4 meanwhile and is marked -1 once its
    // points are written.
    if (n == -1)
    {
        yes = true;
        n = 3;
    }
    
    i = findi();
    if (m != -1)
    {
        x = T.NullBasedArray[m - 1].a.NullBasedArray[k - 1].x;
        y = T.NullBasedArray[m - 1].a.NullBasedArray[k - 1].y;
        x1 = T.NullBasedArray[m - 1].a.NullBasedArray[k].x;
        y1 = T.NullBasedArray[m - 1].a.NullBasedArray[k].y;
    }
    else
    {
        x = 0;
        y = 0;
        x1 = size;
        y1 = 0;
    }
    
    if (yes)
        T.NullBasedArray[i - 1].n = 4;
    else
        T.NullBasedArray[i - 1].n = n;
    
    T.NullBasedArray[i - 1].m = m;
    T.NullBasedArray[i - 1].k = k;
    // Worked example with size 70, m = -1, n = 4: cot(pi/4) = 1, so the centre is (35 + 0, 0 - 35)
    // = (35, -35), a square standing on the base edge toward negative y.
    x2 = (x1 + x) / 2 + PABCSystem.PABCSystem.Cos(Math.PI / n) / PABCSystem.PABCSystem.Sin(Math.PI / n) * (y1 - y) / 2;
    y2 = (y1 + y) / 2 - PABCSystem.PABCSystem.Cos(Math.PI / n) / PABCSystem.PABCSystem.Sin(Math.PI / n) * (x1 - x) / 2;
    // tetta1 is the angle of vertex 0 seen from the centre. An edge with y1 == y would make the
    // ArcTan argument divide by zero, so horizontal and vertical edges start from pi/n and are
    // turned by the checks below.
    if (y1 == y | x1 == x)
        tetta1 = Math.PI / n;
    else
        tetta1 = -PABCSystem.PABCSystem.ArcTan((x1 - x) / (y1 - y)) + Math.PI / n;
    
    if (y1 > y)
        tetta1 += Math.PI;
    
    if (y1 == y)
    {
        if (x1 > x)
            tetta1 += Math.PI / 2;
        else
            tetta1 += 3 * Math.PI / 2;
    }
    
    // Circumradius: edge length / (2 sin(pi/n)); for the 70-pixel square it is about 49.5.
    i1 = PABCSystem.PABCSystem.Sqrt(PABCSystem.PABCSystem.Sqr(x1 - x) + PABCSystem.PABCSystem.Sqr(y1 - y)) / (2 * PABCSystem.PABCSystem.Sin(Math.PI / n));
    if (yes)
    {
        // The flap keeps two points at full radius (points 1 and 2) and two at half radius, 117
        // degrees either side of tetta1 (points 0 and 3); point 4 repeats point 0 to close the
        // outline.
        tetta1 += 2 * Math.PI / 3;
        dia = i1 * 0.5;
        px1 = 117;
        T.NullBasedArray[i - 1].a.NullBasedArray[0].x = x2 + dia * PABCSystem.PABCSystem.Cos(tetta1 + px1 / 180 * Math.PI);
        T.NullBasedArray[i - 1].a.NullBasedArray[0].y = y2 + dia * PABCSystem.PABCSystem.Sin(tetta1 + px1 / 180 * Math.PI);
        T.NullBasedArray[i - 1].a.NullBasedArray[1].x = x2 + i1 * PABCSystem.PABCSystem.Cos(tetta1 + 2 * Math.PI / 3);
        T.NullBasedArray[i - 1].a.NullBasedArray[1].y = y2 + i1 * PABCSystem.PABCSystem.Sin(tetta1 + 2 * Math.PI / 3);
        T.NullBasedArray[i - 1].a.NullBasedArray[2].x = x2 + i1 * PABCSystem.PABCSystem.Cos(tetta1 + 4 * Math.PI / 3);
        T.NullBasedArray[i - 1].a.NullBasedArray[2].y = y2 + i1 * PABCSystem.PABCSystem.Sin(tetta1 + 4 * Math.PI / 3);
        T.NullBasedArray[i - 1].a.NullBasedArray[3].x = x2 + dia * PABCSystem.PABCSystem.Cos(tetta1 + (360 - px1) / 180 * Math.PI);
        T.NullBasedArray[i - 1].a.NullBasedArray[3].y = y2 + dia * PABCSystem.PABCSystem.Sin(tetta1 + (360 - px1) / 180 * Math.PI);
        T.NullBasedArray[i - 1].a.NullBasedArray[4].x = x2 + dia * PABCSystem.PABCSystem.Cos(tetta1 + px1 / 180 * Math.PI);
        T.NullBasedArray[i - 1].a.NullBasedArray[4].y = y2 + dia * PABCSystem.PABCSystem.Sin(tetta1 + px1 / 180 * Math.PI);
        T.NullBasedArray[i - 1].n = -1;
    }
    else
    {
        // Writes n + 1 points; a1 = n makes a full turn and repeats vertex 0. In the square
        // example tetta1 = pi/4 + pi/2 = 3pi/4, giving (35 - 35, -35 + 35) = (0, 0), the edge's
        // start, then (0, -70), (70, -70), (70, 0) and (0, 0) again.
        int for_end = n;
        for (a1 = 0; a1 <= for_end; a1 += 1)
        {
            px1 = x2 + i1 * PABCSystem.PABCSystem.Cos(tetta1 + 2 * a1 * Math.PI / n);
            py1 = y2 + i1 * PABCSystem.PABCSystem.Sin(tetta1 + 2 * a1 * Math.PI / n);
            T.NullBasedArray[i - 1].a.NullBasedArray[a1].x = px1;
            T.NullBasedArray[i - 1].a.NullBasedArray[a1].y = py1;
        }
    }
    
}
/// <summary>
/// Distance from (x1, y1) to the line through (x2, y2) and (x3, y3): the absolute cross product
/// divided by the segment length. If the two line points coincide the divisor is 0 and the double
/// result is NaN or infinity.
/// </summary>
public static double leng(double x1, double y1, double x2, double y2, double x3, double y3)
{
    double result;
    double x3x2, y3y2, d;
    x3x2 = x2 - x3;
    y3y2 = y2 - y3;
    d = PABCSystem.PABCSystem.Abs(x3x2 * (y1 - y3) - y3y2 * (x1 - x3)) / PABCSystem.PABCSystem.Sqrt(x3x2 * x3x2 + y3y2 * y3y2);
    result = d;
    return result;
}
/// <summary>
/// Fills the first n points of a in colour cl, with each coordinate truncated to an integer, and
/// restores the previous brush colour so later fills are unaffected. Callers pass side count + 1
/// (the closing point), or 5 for a flap.
/// </summary>
public static void poly(GraphCanvas.mas a, int n, Color cl)
{
    Point[] pl = default(Point[]);
    int i;
    Color c;
    int n_p1 = n;
    System.Array.Resize(ref pl, n_p1);
    int kon_p1 = n - 1;
    int for_end = kon_p1;
    for (i = 0; i <= for_end; i++)
    {
        pl[i].X = PABCSystem.PABCSystem.Trunc(a.NullBasedArray[i].x);
        pl[i].Y = PABCSystem.PABCSystem.Trunc(a.NullBasedArray[i].y);
    }
    
    c = GraphABC.GraphABC.BrushColor();
    GraphABC.GraphABC.SetBrushColor(cl);
    GraphABC.GraphABC.Polygon(pl);
    GraphABC.GraphABC.SetBrushColor(c);
}

/// <summary>
/// Paints the layout in T. All flaps are filled and outlined first, then all polygons on top, so
/// polygons cover any flap they overlap. Shape p is red, shapes whose parent is p are green and p's
/// parent is pale yellow; any other shape is grey for a flap or white for a polygon.
/// </summary>
public static void drawfield()
{
    GraphABC.GraphABC.SetPenColor(Color.White);
    GraphABC.GraphABC.Rectangle(0, 0, xmax + 20, ymax + 20);
    GraphABC.GraphABC.SetPenColor(Color.Black);
    int i, for_end, j, lf_1, j_ub_1;
    for_end = n;
    for (i = 1; i <= for_end; i++)
    {
        if (T.NullBasedArray[i - 1].n == -1)
        {
            if (i == p)
                poly(T.NullBasedArray[i - 1].a.Clone(), 5, GraphABC.GraphABC.RGB(255, 128, 128));
            else
            {
                if (p == T.NullBasedArray[i - 1].m)
                    poly(T.NullBasedArray[i - 1].a.Clone(), 5, GraphABC.GraphABC.RGB(128, 255, 128));
                else
                {
                    // T[p - 1] is read for every shape, so p must be a valid shape number before
                    // any drawing.
                    if (T.NullBasedArray[p - 1].m == i)
                        poly(T.NullBasedArray[i - 1].a.Clone(), 5, GraphABC.GraphABC.RGB(255, 255, 190));
                    else
                        poly(T.NullBasedArray[i - 1].a.Clone(), 5, GraphABC.GraphABC.RGB(200, 200, 200));
                }
            }
            
            // A flap has 4 edges, joining its 5 points.
            lf_1 = 4;
            j_ub_1 = lf_1;
            for (j = 1; j <= j_ub_1; j += 1)
            {
                int idx = i - 1;
                GraphABC.GraphABC.Line(PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j - 1].x), PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j - 1].y), 
                	             PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j].x), 
                	             PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j].y));
            }
        }
        
    }
    
    int for_end1 = n;
    for (i = 1; i <= for_end1; i++)
    {
        // n == 0 marks a free slot and is skipped.
        if (T.NullBasedArray[i - 1].n != 0 & T.NullBasedArray[i - 1].n != -1)
        {
            if (i == p)
                poly(T.NullBasedArray[i - 1].a.Clone(), T.NullBasedArray[i - 1].n + 1, GraphABC.GraphABC.RGB(255, 128, 128));
            else
            {
                if (p == T.NullBasedArray[i - 1].m)
                    poly(T.NullBasedArray[i - 1].a.Clone(), T.NullBasedArray[i - 1].n + 1, GraphABC.GraphABC.RGB(128, 255, 128));
                else
                {
                    if (T.NullBasedArray[p - 1].m == i)
                        poly(T.NullBasedArray[i - 1].a.Clone(), T.NullBasedArray[i - 1].n + 1, GraphABC.GraphABC.RGB(255, 255, 190));
                    else
                        poly(T.NullBasedArray[i - 1].a.Clone(), T.NullBasedArray[i - 1].n + 1, GraphABC.GraphABC.RGB(255, 255, 255));
                }
            }
            
            // n edges join n + 1 points; the last edge closes back onto vertex 0.
            lf_1 = T.NullBasedArray[i - 1].n;
            j_ub_1 = lf_1;
            for (j = 1; j <= j_ub_1; j += 1)
            {
                int idx = i - 1;
                GraphABC.GraphABC.Line(PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j - 1].x), PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j - 1].y), 
                	             PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j].x), 
                	             PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j].y));
            }
        }
        
    }
    
}
/// <summary>
/// Inserts shape number a (side count x, parent x1, edge x2) into T1. Shapes a..n move up by one,
/// and every parent link that pointed at a or later is renumbered, so existing attachments keep
/// their shape. Links of -1 stay as they are. Example: with n = 3 and shape 3 on shape 2, addT(2,
/// ...) moves that shape to 4 with parent 3.
/// </summary>
public static void addT(int a, int x, int x1, int x2)
{
    int i;
    n += 1;
    for (i = n - 1; i >= a; i--)
    {
        T1.NullBasedArray[i + 1 + 50] = T1.NullBasedArray[i + 50];
    }
    
    // Runs after the shift, so slot a still holds a copy of the old shape a and is adjusted too;
    // the lines after the loop overwrite it, so x1 is stored as given.
    for (i = 1; i <= n; i++)
    {
        if (T1.NullBasedArray[i + 50].m >= a)
            T1.NullBasedArray[i + 50].m = T1.NullBasedArray[i + 50].m + 1;
        
    }
    
    T1.NullBasedArray[a + 50].n = x;
    T1.NullBasedArray[a + 50].m = x1;
    T1.NullBasedArray[a + 50].k = x2;
}
/// <summary>
/// Removes shape a and every shape standing on it, directly or further down, then closes the gap
/// and renumbers parent links above a. Each child is removed by recursion, and the scan restarts
/// after each removal because the list has shifted. Example: shapes 1 (base), 2 on 1, 3 on 2 and 4
/// on 1; deleteT(2) removes 3 and then 2, leaving the base and the old shape 4, now shape 2 on 1.
/// </summary>
public static void deleteT(int a)
{
    int i;
    bool found;
    // a's own link is cleared first, so a shape that stands on itself, or on a shape that stands on
    // a, is not taken for a child of a again.
    T1.NullBasedArray[a + 50].m = 0;
    do
    {
        found = false;
        for (i = 1; i <= n; i++)
        {
            if (T1.NullBasedArray[i + 50].m == a)
            {
                deleteT(i);
                // A child listed before a moves a down by one.
                if (i < a)
                    a -= 1;
                found = true;
                break;
            }
            
        }
    } while (found);
    
    // No remaining link equals a, since every child of a was removed above.
    for (i = a; i < n; i++)
    {
        T1.NullBasedArray[i + 50].n = T1.NullBasedArray[i + 1 + 50].n;
        if (T1.NullBasedArray[i + 1 + 50].m > a)
            T1.NullBasedArray[i + 50].m = T1.NullBasedArray[i + 1 + 50].m - 1;
        else
            T1.NullBasedArray[i + 50].m = T1.NullBasedArray[i + 1 + 50].m;
        
        T1.NullBasedArray[i + 50].k = T1.NullBasedArray[i + 1 + 50].k;
    }
    
    // Links from the shapes before a drop by one as well.
    for (i = 1; i < a; i++)
    {
        if (T1.NullBasedArray[i + 50].m > a)
            T1.NullBasedArray[i + 50].m = T1.NullBasedArray[i + 50].m - 1;
    }
    
    // n drops last, because the loops above still had to reach the old last shape.
    n -= 1;
}
/// <summary>
/// Rebuilds shape nm from new values (a sides, parent b, edge c) and then, recursively, each shape
/// whose parent is nm, so attached shapes follow a moved parent. Slot nm is freed first, but
/// polygonT writes to the first free slot, which is slot nm only while no lower slot is free.
/// </summary>
public static void editT(int nm, int a, int b, int c)
{
    int i, lf_1;
    T.NullBasedArray[nm - 1].n = 0;
    polygonT(a, b, c);
    lf_1 = n;
    for (i = 1; i <= lf_1; i++)
    {
        if (T.NullBasedArray[i - 1].m == nm)
            editT(i, T.NullBasedArray[i - 1].n, T.NullBasedArray[i - 1].m, T.NullBasedArray[i - 1].k);
        
    }
    
}
/// <summary>
/// Rebuilds all of T from T1. Every slot is freed and shapes 1..n are built in order, so shape i
/// lands in slot i - 1. The pass runs twice, and the clearing resets only n, so on the second pass
/// a shape whose parent has a higher number reads that parent's vertices as built in the first
/// pass. preparing_image has to follow, because a rebuild drops its shift.
/// </summary>
public static void sspap()
{
    int i, kon_p2, i1, kon_p6, i2;
    for (i = 1; i <= 500; i++)
    {
        T.NullBasedArray[i - 1].n = 0;
    }
    
    kon_p2 = n;
    int for_end = kon_p2;
    for (i = 1; i <= for_end; i++)
    {
        i1 = i + 50;
        polygonT(T1.NullBasedArray[i1].n, T1.NullBasedArray[i1].m, T1.NullBasedArray[i1].k);
    }
    
    for (i = 1; i <= 500; i++)
    {
        T.NullBasedArray[i - 1].n = 0;
    }
    
    kon_p6 = n;
    int for_end1 = kon_p6;
    for (i = 1; i <= for_end1; i++)
    {
        i2 = i + 50;
        polygonT(T1.NullBasedArray[i2].n, T1.NullBasedArray[i2].m, T1.NullBasedArray[i2].k);
    }
    
}
/// <summary>
/// Moves the layout into view. It finds the bounding box of all corners, with the base edge
/// (0,0)-(size,0) always inside it, and then shifts every point so the box's top-left lands at (20,
/// 20). Example from the square: x 0..70 and y -70..0 give xmax = ymax = 90, the points shift by
/// (20, 90), and the canvas is 110 by 110.
/// </summary>
public static void preparing_image()
{
    int kon_p1, kon_p2, i, kon_p3, kon_p4, kon_p5, j;
    xmin = 0;
    ymin = 0;
    xmax = size;
    ymax = 0;
    kon_p1 = n;
    int for_end = kon_p1;
    for (i = 1; i <= for_end; i++)
    {
        if (T.NullBasedArray[i - 1].n != 0 & T.NullBasedArray[i - 1].n != -1)
        {
            kon_p2 = T.NullBasedArray[i - 1].n;
            int for_end1 = kon_p2;
            for (j = 1; j <= for_end1; j++)
            {
                int idx = i - 1;
                if (T.NullBasedArray[idx].a.NullBasedArray[j - 1].x < xmin)
                    xmin = PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j - 1].x);
                
                if (T.NullBasedArray[idx].a.NullBasedArray[j - 1].y < ymin)
                    ymin = PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j - 1].y);
                
                if (T.NullBasedArray[idx].a.NullBasedArray[j - 1].x > xmax)
                    xmax = PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j - 1].x);
                
                if (T.NullBasedArray[idx].a.NullBasedArray[j - 1].y > ymax)
                    ymax = PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j - 1].y);
                
            }
        }
        else if (T.NullBasedArray[i - 1].n == -1)
        {
            kon_p5 = 4;
            int for_end2 = kon_p5;
            for (j = 1; j <= for_end2; j++)
            {
                int idx = i - 1;
                if (T.NullBasedArray[idx].a.NullBasedArray[j - 1].x < xmin)
                    xmin = PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j - 1].x);
                
                if (T.NullBasedArray[idx].a.NullBasedArray[j - 1].y < ymin)
                    ymin = PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j - 1].y);
                
                if (T.NullBasedArray[idx].a.NullBasedArray[j - 1].x > xmax)
                    xmax = PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j - 1].x);
                
                if (T.NullBasedArray[idx].a.NullBasedArray[j - 1].y > ymax)
                    ymax = PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j - 1].y);
                
            }
        }
        
    }
    
    xmax = xmax - xmin + 20;
    ymax = ymax - ymin + 20;
    int kon_p7 = n;
    int for_end3 = kon_p7;
    for (i = 1; i <= for_end3; i++)
    {
        // Shifts the n + 1 points of a polygon (closing point included) or the 5 points of a flap,
        // so the whole outline moves together.
        if (T.NullBasedArray[i - 1].n != -1)
        {
            kon_p3 = T.NullBasedArray[i - 1].n + 1;
            int for_end4 = kon_p3;
            for (j = 1; j <= for_end4; j++)
            {
                T.NullBasedArray[i - 1].a.NullBasedArray[j - 1].x = T.NullBasedArray[i - 1].a.NullBasedArray[j - 1].x - xmin + 20;
                T.NullBasedArray[i - 1].a.NullBasedArray[j - 1].y = T.NullBasedArray[i - 1].a.NullBasedArray[j - 1].y - ymin + 20;
            }
        }
        else
        {
            kon_p4 = 5;
            int for_end5 = kon_p4;
            for (j = 1; j <= for_end5; j++)
            {
                T.NullBasedArray[i - 1].a.NullBasedArray[j - 1].x = T.NullBasedArray[i - 1].a.NullBasedArray[j - 1].x - xmin + 20;
                T.NullBasedArray[i - 1].a.NullBasedArray[j - 1].y = T.NullBasedArray[i - 1].a.NullBasedArray[j - 1].y - ymin + 20;
            }
        }
    }
    
    // The canvas is 20 pixels larger than xmax and ymax, giving a 20-pixel margin on every side.
    GraphCanvas.GraphCanvas.sizeX = xmax + 20;
    GraphCanvas.GraphCanvas.sizeY = ymax + 20;
}
/// <summary>
/// Draws s centred in the window by subtracting half its measured width and height from the window
/// centre.
/// </summary>
public static void textcenter(string s)
{
    int x, y;
    x = GraphABC.GraphABC.WindowWidth() / 2;
    y = GraphABC.GraphABC.WindowHeight() / 2;
    x = x - GraphABC.GraphABC.TextWidth(s) / 2;
    y = y - GraphABC.GraphABC.TextHeight(s) / 2;
    GraphABC.GraphABC.TextOut(x, y, s);
}

/// <summary>
/// Key handler that does nothing; installed when filename entry ends, so later keys no longer
/// change s.
/// </summary>
public static void vacuum(int key)
{
}

/// <summary>
/// Filename key handler. Letters (codes 65-90, stored lower-case), digits and space are appended.
/// Backspace removes the last character only while more than one remains, which keeps the leading y
/// or n that enterfile still needs. Enter sets flag and detaches the handler. The prompt shows s
/// from its second character on.
/// </summary>
public static void addsymbol(int key)
{
    if (key > 64 & key < 91 | key == 32 | key > 47 & key < 58)
        s += char.ToString(PABCSystem.PABCSystem.LowCase(PABCSystem.PABCSystem.Chr((byte) key)));
    else
    {
        if (key == 8)
        {
            if (PABCSystem.PABCSystem.Length(s) > 1)
                PABCSystem.PABCSystem.Delete(ref s, PABCSystem.PABCSystem.Length(s), 1);
        }
        else if (key == 13)
        {
            flag = true;
            GraphABC.GraphABC.OnKeyDown = vacuum;
        }
        
    }
    
    GraphABC.GraphABC.ClearWindow();
    textcenter("Please enter a filename for " + s1 + char.ToString(PABCSystem.PABCSystem.Chr(10)) + PABCSystem.PABCSystem.Copy(s, 2, PABCSystem.PABCSystem.Length(s) - 1) + " ");
    GraphABC.GraphABC.Redraw();
}

/// <summary>
/// Rewrites f with one "n m k" line per shape from T1, in shape order, using the name assigned in
/// enterfile or loadfile; the last line has no line break.
/// </summary>
public static void write_mas()
{
    int i, kon_p2, lf_1;
    PABCSystem.PABCSystem.Rewrite(f);
    kon_p2 = n - 1;
    lf_1 = kon_p2;
    for (i = 1; i <= lf_1; i++)
    {
        lineValues = new object[4 + 1];
        lineValues[0] = T1.NullBasedArray[i + 50].n;
        lineValues[1] = ' ';
        lineValues[2] = T1.NullBasedArray[i + 50].m;
        lineValues[3] = ' ';
        lineValues[4] = T1.NullBasedArray[i + 50].k;
        PABCSystem.PABCSystem.writeln(f, lineValues);
    }
    
    lastLineValues = new object[4 + 1];
    lastLineValues[0] = T1.NullBasedArray[n + 50].n;
    lastLineValues[1] = ' ';
    lastLineValues[2] = T1.NullBasedArray[n + 50].m;
    lastLineValues[3] = ' ';
    lastLineValues[4] = T1.NullBasedArray[n + 50].k;
    PABCSystem.PABCSystem.write(f, lastLineValues);
    PABCSystem.PABCSystem.Close(f);
}
/// <summary>
/// Yes/no key handler: Y (89) or N (78) stores "y" or "n" in s and sets flag; any other key is
/// ignored.
/// </summary>
public static void addsymbol1(int key)
{
    switch (key)
    {
        case 89:
            flag = true;
            s = "y";
            break;
        case 78:
            flag = true;
            s = "n";
            break;
    }
}
/// <summary>
/// Reads one "n m k" line per shape into T1, starting at shape 1, until the file ends; n becomes
/// the count read and shape 1 is selected. The do-while reads at least one record, even from an
/// empty file. s keeps the name, which render_image uses.
/// </summary>
public static void loadfile(string u)
{
    s = u;
    PABCSystem.PABCSystem.Assign(f, s);
    PABCSystem.PABCSystem.Reset(f);
    n = 0;
    do
    {
        n += 1;
        int lf_1 = n + 50;
        PABCSystem.PABCSystem.read(f, ref T1.NullBasedArray[lf_1].n);
        int lf_2 = n + 50;
        PABCSystem.PABCSystem.read(f, ref T1.NullBasedArray[lf_2].m);
        int lf_3 = n + 50;
        PABCSystem.PABCSystem.read(f, ref T1.NullBasedArray[lf_3].k);
        PABCSystem.PABCSystem.readln(f);
    } while (!(PABCSystem.PABCSystem.Eof(f)));
    PABCSystem.PABCSystem.Close(f);
    p = 1;
}
/// <summary>
/// Startup dialogue, used when no file is named on the command line. It asks whether to create a
/// file, waits for addsymbol1, and then collects a name through addsymbol while blinking a cursor
/// every half second. The first character of s holds the y or n answer throughout; at the end it
/// decides between create and open and is deleted, leaving name + ".Net".
/// </summary>
public static void enterfile()
{
    s = "";
    GraphABC.GraphABC.SetWindowSize(500, 200);
    GraphABC.GraphABC.SetWindowTitle("NetCreater v1.01");
    GraphABC.GraphABC.SetFontSize(16);
    GraphABC.GraphABC.SetFontName("Courier New");
    flag = false;
    textcenter("Are you want to create new file? (y/n)");
    GraphABC.GraphABC.OnKeyDown = addsymbol1;
    GraphABC.GraphABC.Redraw();
    // Busy wait; only a key handler can end it, by setting flag.
    do
    {
        
    } while (!(flag));
    if (s[0] == 'y')
        s1 = "creating:";
    else
        s1 = "opening:";
    
    // flag is cleared before the next handler is installed, so the filename wait does not end at
    // once.
    flag = false;
    textcenter("Please enter a filename for " + s1 + char.ToString(PABCSystem.PABCSystem.Chr(10)) + " ");
    GraphABC.GraphABC.OnKeyDown = addsymbol;
    do
    {
        PABCSystem.PABCSystem.Sleep(500);
        GraphABC.GraphABC.ClearWindow();
        textcenter("Please enter a filename for " + s1 + char.ToString(PABCSystem.PABCSystem.Chr(10)) + PABCSystem.PABCSystem.Copy(s, 2, PABCSystem.PABCSystem.Length(s) - 1) + 
        	          "_");
        GraphABC.GraphABC.Redraw();
        PABCSystem.PABCSystem.Sleep(500);
        GraphABC.GraphABC.ClearWindow();
        textcenter("Please enter a filename for " + s1 + char.ToString(PABCSystem.PABCSystem.Chr(10)) + PABCSystem.PABCSystem.Copy(s, 2, PABCSystem.PABCSystem.Length(s) - 1) + 
        	          " ");
        GraphABC.GraphABC.Redraw();
    } while (!(flag));
    s = s + ".Net";
    // A new file holds one triangle on the base edge (n 3, m -1, k 0) and is written at once.
    if (s[0] == 'y')
    {
        PABCSystem.PABCSystem.Delete(ref s, 1, 1);
        PABCSystem.PABCSystem.Assign(f, s);
        n = 1;
        T1.NullBasedArray[1 + 50].n = 3;
        T1.NullBasedArray[1 + 50].m = -1;
        T1.NullBasedArray[1 + 50].k = 0;
        p = 1;
        write_mas();
    }
    else
    {
        PABCSystem.PABCSystem.Delete(ref s, 1, 1);
        loadfile(s);
    }
    
}
/// <summary>
/// Draws the shape list to the right of the layout, from x = xmax + 20. Each visible row shows n, m
/// and k and then the shape number, coloured as in drawfield. The selected row also gets a box
/// around column px, with each column taken as TextWidth("   ") wide.
/// </summary>
public static void right_interface()
{
    int k, kon_p2, kon_p3, i;
    string s1 = "";
    GraphABC.GraphABC.SetPenColor(Color.White);
    GraphABC.GraphABC.Rectangle(xmax + 20, 0, GraphABC.GraphABC.WindowWidth(), GraphABC.GraphABC.WindowHeight());
    GraphABC.GraphABC.SetPenColor(Color.Black);
    // Rows are 24 pixels apart from y 3, and one row's height stays free at the bottom: a window
    // 320 high shows p-6 through p+6, capped at n.
    k = p - (ymax + 20 - 24) / 24 / 2;
    kon_p2 = PABCSystem.PABCSystem.Min(n, p + (ymax + 20 - 24) / 24 / 2);
    int for_end = kon_p2;
    for (i = k; i <= for_end; i++)
    {
        // k is 0 or negative when p is near the top of a tall window; T1's +50 offset gives those
        // rows an index, and this test skips the rows with no shape.
        if (T1.NullBasedArray[i + 50].n != 0)
        {
            kon_p3 = xmax + 20 + 2;
            int y = (i - k) * 24 + 3;
            int idx = i + 50;
            s1 = GraphCanvas.GraphCanvas.tostr1(T1.NullBasedArray[idx].n) + GraphCanvas.GraphCanvas.tostr1(
            	T1.NullBasedArray[idx].m) + GraphCanvas.GraphCanvas.tostr1(T1.NullBasedArray[idx].k);
            if (i == p)
                GraphABC.GraphABC.SetBrushColor(GraphABC.GraphABC.RGB(255, 128, 128));
            else
            {
                if (p == T.NullBasedArray[i - 1].m)
                    GraphABC.GraphABC.SetBrushColor(GraphABC.GraphABC.RGB(128, 255, 128));
                else
                {
                    if (T.NullBasedArray[p - 1].m == i)
                        GraphABC.GraphABC.SetBrushColor(GraphABC.GraphABC.RGB(255, 255, 190));
                    else
                        GraphABC.GraphABC.SetBrushColor(Color.White);
                }
            }
            
            GraphABC.GraphABC.Rectangle(kon_p3 - 1, y - 3, kon_p3 + 6 + GraphABC.GraphABC.TextWidth(s1), y + 
            	                  3 + 
            	                  GraphABC.GraphABC.TextHeight(s1));
            GraphABC.GraphABC.SetPenColor(Color.Black);
            if (i == p)
                GraphABC.GraphABC.Rectangle(kon_p3 + 1 + GraphABC.GraphABC.TextWidth("   ") * (px - 1), y - 1, 
                	                  kon_p3 + 3 + GraphABC.GraphABC.TextWidth("   ") * px, 
                	                  y + 1 + GraphABC.GraphABC.TextHeight("   "));
            
            // With a clear brush, the text draws over the coloured box without its own background;
            // solid is restored after the text.
            GraphABC.GraphABC.SetBrushStyle(GraphABC.BrushStyleType.bsClear);
            GraphABC.GraphABC.TextOut(kon_p3, y, s1);
            GraphABC.GraphABC.TextOut(kon_p3 + 6 + GraphABC.GraphABC.TextWidth(s1), y, GraphCanvas.GraphCanvas.tostr1(i));
            GraphABC.GraphABC.SetBrushStyle(GraphABC.BrushStyleType.bsSolid);
        }
        
    }
    
    GraphABC.GraphABC.SetBrushColor(Color.White);
}
/// <summary>
/// Writes each polygon's number at the integer average of its truncated corners, centred by half
/// the text size; flaps get no number. For the shifted square, (20+20+90+90)/4 = 55 on each axis.
/// The divisor comes from T1, which matches T because sspap copies it.
/// </summary>
public static void polygon_nums()
{
    int i, kon_p1, sumx, sumy, kon_p2, j;
    GraphABC.GraphABC.SetBrushStyle(GraphABC.BrushStyleType.bsClear);
    kon_p1 = n;
    for (i = 1; i <= kon_p1; i++)
    {
        if (T.NullBasedArray[i - 1].n != -1)
        {
            sumx = 0;
            sumy = 0;
            kon_p2 = T.NullBasedArray[i - 1].n;
            int for_end = kon_p2;
            for (j = 1; j <= for_end; j++)
            {
                sumx += PABCSystem.PABCSystem.Trunc(T.NullBasedArray[i - 1].a.NullBasedArray[j - 1].x);
                sumy += PABCSystem.PABCSystem.Trunc(T.NullBasedArray[i - 1].a.NullBasedArray[j - 1].y);
            }
            
            sumx = sumx / T1.NullBasedArray[i + 50].n;
            sumy = sumy / T1.NullBasedArray[i + 50].n;
            sumx = sumx - GraphABC.GraphABC.TextWidth(GraphCanvas.GraphCanvas.tostr(i)) / 2;
            sumy = sumy - GraphABC.GraphABC.TextHeight(GraphCanvas.GraphCanvas.tostr(i)) / 2;
            GraphABC.GraphABC.TextOut(sumx, sumy, GraphCanvas.GraphCanvas.tostr(i));
        }
        
    }
    
    GraphABC.GraphABC.SetBrushStyle(GraphABC.BrushStyleType.bsSolid);
}
/// <summary>
/// Exports the net as an image. It rebuilds the layout at size 200, draws the flaps in grey and the
/// polygons in white with outlines on GraphCanvas, and saves under the file name minus its last
/// four characters. Afterwards it rebuilds at size 70, because T then holds the enlarged
/// coordinates that drawfield would otherwise paint.
/// </summary>
public static void render_image()
{
    int i, kon_p3, kon_p6, j, kon_p8, lf_1;
    GraphCanvas.GraphCanvas.clearcanvas();
    size = 200;
    sspap();
    preparing_image();
    GraphCanvas.GraphCanvas.sizeX = xmax + 20;
    GraphCanvas.GraphCanvas.sizeY = ymax + 20;
    kon_p3 = n;
    int for_end = kon_p3;
    for (i = 1; i <= for_end; i++)
    {
        if (T.NullBasedArray[i - 1].n == -1)
        {
            GraphCanvas.GraphCanvas.aw.outpoly(T.NullBasedArray[i - 1].a.Clone(), 5, GraphCanvas.GraphCanvas.argb(255, 
            	          200, 
            	          200, 
            	          200));
            kon_p6 = 4;
            int for_end1 = kon_p6;
            for (j = 1; j <= for_end1; j++)
            {
                int idx = i - 1;
                GraphCanvas.GraphCanvas.lineout(T.NullBasedArray[idx].a.NullBasedArray[j - 1].x, T.NullBasedArray[idx].a.NullBasedArray[j - 1].y, 
                	                               T.NullBasedArray[idx].a.NullBasedArray[j].x, 
                	                               T.NullBasedArray[idx].a.NullBasedArray[j].y);
            }
        }
        
    }
    
    int for_end2 = n;
    for (i = 1; i <= for_end2; i++)
    {
        if (T.NullBasedArray[i - 1].n != 0 & T.NullBasedArray[i - 1].n != -1)
        {
            GraphCanvas.GraphCanvas.aw.outpoly(T.NullBasedArray[i - 1].a.Clone(), T.NullBasedArray[i - 1].n + 1, 
            	                                  GraphCanvas.GraphCanvas.argb(255, 255, 255, 255));
            lf_1 = T.NullBasedArray[i - 1].n;
            kon_p8 = lf_1;
            for (j = 1; j <= kon_p8; j += 1)
            {
                int idx = i - 1;
                GraphCanvas.GraphCanvas.lineout(PABCSystem.PABCSystem.Trunc(T.NullBasedArray[idx].a.NullBasedArray[j - 1].x), 
                	                               T.NullBasedArray[idx].a.NullBasedArray[j - 1].y, 
                	                               T.NullBasedArray[idx].a.NullBasedArray[j].x, 
                	                               T.NullBasedArray[idx].a.NullBasedArray[j].y);
            }
        }
        
    }
    
    GraphCanvas.GraphCanvas.savecanvas(PABCSystem.PABCSystem.Copy(s, 1, PABCSystem.PABCSystem.Length(s) - 4));
    size = 70;
    sspap();
    preparing_image();
}
/// <summary>
/// Main key handler. Arrows move the selection: left/right change px in 1..3 and up/down change p
/// in 1..n. Plus and minus (main and keypad keys) change the selected field. Backspace deletes
/// shape p with its dependants (never shape 1), A adds a triangle after p, S saves and R exports an
/// image. Each key ends with a resize and a full repaint.
/// </summary>
public static void editText(int key)
{
    int edges;
    GraphABC.GraphABC.SetWindowTitle("Loading...");
    switch (key)
    {
        case 37:
            if (px != 1)
                px -= 1;
            break;
        case 38:
            if (p != 1)
                p -= 1;
            break;
        case 39:
            if (px != 3)
                px += 1;
            break;
        case 40:
            if (p != n)
                p += 1;
            break;
        case 107:
        case 187:
            switch (px)
            {
                // Side counts run flap (-1), 3, 4, ... with no upper limit here; plus on a flap
                // gives a triangle.
                case 1:
                    if (T1.NullBasedArray[p + 50].n == -1)
                        T1.NullBasedArray[p + 50].n = 3;
                    else
                        T1.NullBasedArray[p + 50].n = T1.NullBasedArray[p + 50].n + 1;
                    break;
                case 2:
                    // The parent can rise only up to n, and a link of -1 never changes, so the
                    // base shape stays on the base edge.
                    if (T1.NullBasedArray[p + 50].m != n & T1.NullBasedArray[p + 50].m != -1)
                        T1.NullBasedArray[p + 50].m = T1.NullBasedArray[p + 50].m + 1;
                    break;
                case 3:
                    // k stays within the edge count of the parent shape. A flap (-1) has 4 edges.
                    edges = T1.NullBasedArray[T1.NullBasedArray[p + 50].m + 50].n;
                    if (edges == -1)
                        edges = 4;
                    if (T1.NullBasedArray[p + 50].k != edges)
                        T1.NullBasedArray[p + 50].k = T1.NullBasedArray[p + 50].k + 1;
                    break;
            }
            // T holds only derived coordinates, so it is rebuilt from T1 after the change.
            sspap();
            preparing_image();
            break;
        case 109:
        case 189:
            switch (px)
            {
                // A triangle turns into a flap; a flap cannot go lower.
                case 1:
                    if (T1.NullBasedArray[p + 50].n == 3)
                        T1.NullBasedArray[p + 50].n = -1;
                    else if (T1.NullBasedArray[p + 50].n != -1)
                        T1.NullBasedArray[p + 50].n = T1.NullBasedArray[p + 50].n - 1;
                    break;
                case 2:
                    if ((T1.NullBasedArray[p + 50].m != 1 & T1.NullBasedArray[p + 50].m != -1))
                        T1.NullBasedArray[p + 50].m = T1.NullBasedArray[p + 50].m - 1;
                    break;
                case 3:
                    if (T1.NullBasedArray[p + 50].k != 1)
                        T1.NullBasedArray[p + 50].k = T1.NullBasedArray[p + 50].k - 1;
                    break;
            }
            sspap();
            preparing_image();
            break;
        // Shape 1 is never deleted, so the list never empties; p is clamped in case the deleted
        // shape was the last one.
        case 8:
            if (p != 1)
            {
                if (p == n)
                    deleteT(p);
                else
                    deleteT(p);
                
            }
            
            if (p > n)
                p = n;
            sspap();
            preparing_image();
            break;
        case 65:
            // The new triangle becomes shape p + 1, standing on edge 1 of shape p, and the
            // selection moves to it.
            addT(p + 1, 3, p, 1);
            p += 1;
            sspap();
            preparing_image();
            break;
        case 83:
            write_mas();
            break;
        case 82:
            render_image();
            break;
    }
    // xmax and ymax already include one margin; the extra 100 pixels hold the list drawn by
    // right_interface.
    GraphABC.GraphABC.SetWindowSize(xmax + 20 + 100, ymax + 20);
    drawfield();
    right_interface();
    polygon_nums();
    GraphABC.GraphABC.Redraw();
    GraphABC.GraphABC.SetWindowTitle("NetCreater v1.01");
}
/// <summary>
/// Sets up drawing and loads a file from the first command-line argument or through the enterfile
/// dialogue. It then shows the editor and hands keys to editText. With LockDrawing the window
/// changes only on the explicit Redraw calls.
/// </summary>
public static void Run()
{
    GraphCanvas.GraphCanvas.preparecanvas();
    GraphCanvas.GraphCanvas.pensizeset(1.3);
    size = 70;
    GraphABC.GraphABC.LockDrawing();
    GraphABC.GraphABC.SetFontName("Courier New");
    GraphABC.GraphABC.SetSmoothingOff();
    GraphABC.GraphABC.SetWindowIsFixedSize(true);
    if (PABCSystem.PABCSystem.ParamCount() == 0)
        enterfile();
    else
        loadfile(PABCSystem.PABCSystem.ParamStr(1));
    
    GraphABC.GraphABC.ClearWindow();
    GraphABC.GraphABC.SetFontSize(8);
    px = 1;
    // editText(187) is plus on column 1 with p = 1, which raises shape 1's side count by one (a
    // flap goes -2 and back to -1). This decrement cancels that, so the call only lays out and
    // paints the first screen.
    T1.NullBasedArray[1 + 50].n -= 1;
    editText(187);
    GraphABC.GraphABC.OnKeyDown = editText;
}

/// <summary>
/// Initialises the runtime and graphics libraries once; later calls stop at the guard.
/// </summary>
public static void InitUnits()
{
    if (!unitsInitialized)
    {
        unitsInitialized = true;
        PABCSystem.PABCSystem.IsConsoleApplication = false;
        PABCSystem_implementation______.PABCSystem_implementation______.Initialization();
        GraphABCHelper_implementation______.GraphABCHelper_implementation______.Initialization();
        GraphABC_implementation______.GraphABC_implementation______.Initialization();
    }
}


[STAThread]
public static void Main()
{
    InitUnits();
    // T and T1 must exist before Run, whose first file access writes into T1.
    if (T == null) 
    	T = new field();
    if (T1 == null) 
    	T1 = new textfield();
    PABCSystem.PABCSystem.TextFileInit(ref f);
    s = "";
    s1 = "";
    Run();
    GraphABC_implementation______.GraphABC_implementation______.Finalization();
    PABCSystem_implementation______.PABCSystem_implementation______.Finalization();
}

}
}
