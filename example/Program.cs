// The host's part, not Unity's code: starts the map editor and reads one command a line (see README).
using System;

public static class Program
{
    public static void Main()
    {
        Commands.Start();
        Commands.Show(Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Commands.Run(line, Console.Out);
        }
    }
}
