// The start: builds the scenes, loads MainScene and plays it from commands read on standard input.
using System;
using System.Linq;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Contains("--android"));
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            Host.Execute(line);
        }
    }
}
