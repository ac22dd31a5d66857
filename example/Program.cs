// The program's start: builds the scene, prints the screen, then runs one command a line from stdin
// (see GameHost.Do) and prints the screen after each, until "quit" or the end of the input.
using System;

public static class Program
{
    public static void Main()
    {
        var host = GameHost.Start();
        Console.Write(host.Screen());
        string line;
        while (!host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            Console.Write(host.Do(line));
        }
        PreviewLabs.PlayerPrefs.Flush();
    }
}
