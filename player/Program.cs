// The player's console entry: `dotnet run --project player -- <build> [command-line arguments]`, commands on standard input.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: Player webViewer|standaloneViewer|fullApp|autoLoad [arguments]   (commands on standard input)");
            return 2;
        }
        // A desktop player reads its data beside it: PLAYER_DIR sets the working folder.
        string dir = Environment.GetEnvironmentVariable("PLAYER_DIR");
        if (!string.IsNullOrEmpty(dir))
            Directory.SetCurrentDirectory(Directory.CreateDirectory(dir).FullName);
        Player.Output = Console.WriteLine;
        Player.Start(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null)
            Commands.Run(line);
        return 0;
    }
}
