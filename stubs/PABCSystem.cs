// Stand-in for the Pascal system unit PABCSystem, which no package registry serves: a small
// replacement written from its callers in src/Program.cs, with only the members they use.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace PABCSystem
{
/// <summary>
/// A Pascal text file: the name given by Assign, kept after Close, and while it is open either the
/// text being read with its position or the writer.
/// </summary>
public class Text
{
    public string name;
    public string data;
    public int pos;
    public StreamWriter writer;
}

public class PABCSystem
{
    public static bool IsConsoleApplication;

    public static double Cos(double x) { return Math.Cos(x); }
    public static double Sin(double x) { return Math.Sin(x); }
    public static double ArcTan(double x) { return Math.Atan(x); }
    public static double Sqrt(double x) { return Math.Sqrt(x); }
    public static double Sqr(double x) { return x * x; }
    public static double Abs(double x) { return Math.Abs(x); }
    public static int Min(int a, int b) { return Math.Min(a, b); }

    /// <summary>
    /// The whole part of x, towards zero.
    /// </summary>
    public static int Trunc(double x)
    {
        return (int) Math.Truncate(x);
    }

    public static int Length(string s)
    {
        return s.Length;
    }

    /// <summary>
    /// count characters of s from the 1-based index; only those that exist.
    /// </summary>
    public static string Copy(string s, int index, int count)
    {
        if (index < 1 || index > s.Length || count <= 0)
            return "";
        return s.Substring(index - 1, Math.Min(count, s.Length - index + 1));
    }

    public static void Delete(ref string s, int index, int count)
    {
        if (index < 1 || index > s.Length || count <= 0)
            return;
        s = s.Remove(index - 1, Math.Min(count, s.Length - index + 1));
    }

    public static char LowCase(char c)
    {
        return char.ToLowerInvariant(c);
    }

    public static char Chr(byte b)
    {
        return (char) b;
    }

    public static void TextFileInit(ref Text f)
    {
        f = new Text();
    }

    public static void Assign(Text f, string name)
    {
        f.name = name;
    }

    public static void Rewrite(Text f)
    {
        f.writer = new StreamWriter(f.name, false);
    }

    public static void Reset(Text f)
    {
        f.data = File.ReadAllText(f.name);
        f.pos = 0;
    }

    public static void write(Text f, params object[] values)
    {
        foreach (object v in values)
            f.writer.Write(Convert.ToString(v, CultureInfo.InvariantCulture));
    }

    public static void writeln(Text f, params object[] values)
    {
        write(f, values);
        f.writer.Write('\n');
    }

    /// <summary>
    /// Skips spaces and line breaks, then reads one signed integer.
    /// </summary>
    public static void read(Text f, ref int x)
    {
        int start;
        while (f.pos < f.data.Length && char.IsWhiteSpace(f.data[f.pos]))
            f.pos++;
        start = f.pos;
        if (f.pos < f.data.Length && (f.data[f.pos] == '-' || f.data[f.pos] == '+'))
            f.pos++;
        while (f.pos < f.data.Length && char.IsDigit(f.data[f.pos]))
            f.pos++;
        x = int.Parse(f.data.Substring(start, f.pos - start), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Skips the rest of the line and its line break.
    /// </summary>
    public static void readln(Text f)
    {
        while (f.pos < f.data.Length && f.data[f.pos] != '\n')
            f.pos++;
        if (f.pos < f.data.Length)
            f.pos++;
    }

    public static bool Eof(Text f)
    {
        return f.pos >= f.data.Length;
    }

    public static void Close(Text f)
    {
        if (f.writer != null)
            f.writer.Close();
        f.writer = null;
        f.data = null;
    }

    /// <summary>
    /// The program's own command-line arguments, 1-based.
    /// </summary>
    public static int ParamCount()
    {
        return Environment.GetCommandLineArgs().Length - 1;
    }

    public static string ParamStr(int i)
    {
        return Environment.GetCommandLineArgs()[i];
    }

    public static void Sleep(int ms)
    {
        Thread.Sleep(ms);
    }
}
}

namespace PABCSystem_implementation______
{
/// <summary>
/// The unit's start and end calls. This stand-in has nothing to set up or to release.
/// </summary>
public class PABCSystem_implementation______
{
    public static void Initialization()
    {
    }

    public static void Finalization()
    {
    }
}
}
