using System;

/// <summary>
/// Starts the game and plays the player's input from standard input, one command a line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            string output = Host.Do(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
            if (line == "quit")
            {
                return;
            }
        }
        Host.Do("quit");
    }
}
