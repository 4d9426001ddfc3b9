// Stand-in for the engine's player: the program that starts the game. It reads one command a line
// from standard input until `quit` or the end of input, then saves PlayerPrefs as the engine does.
using System;

public static partial class Program
{
    public static void Main()
    {
        var host = new Host(Console.WriteLine);
        host.Start();
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try { host.Command(line); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
        }
        host.Stop();
    }
}
