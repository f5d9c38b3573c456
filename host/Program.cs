// The start: builds and loads the scene, then reads commands from standard input, one a line.
using System;

public static class Program
{
    public static void Main()
    {
        Host host = new Host();
        string line;
        while (!host.Ended && (line = Console.ReadLine()) != null)
        {
            string output = host.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        if (!host.Ended) host.Run("quit");
    }
}
