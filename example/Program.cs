using System;
using System.Linq;

// dotnet run --project example -- [DATA_DIR] [--cup]: loads MenuScene and runs commands from standard input.
public static class Program
{
    public static void Main(string[] args)
    {
        string dir = args.FirstOrDefault(a => a != "--cup") ?? "data";
        Host.Start(dir, args.Contains("--cup")).Run(Console.In);
    }
}
