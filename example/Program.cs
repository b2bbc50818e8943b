// The start: loads the scene, then runs the commands typed on standard input, one a line.
// An optional first argument seeds the game's random numbers.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Scene scene = Scene.Load(args.Length > 0 ? int.Parse(args[0]) : null);
        Console.WriteLine(scene.Report());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = scene.Run(line);
            if (output != null)
            {
                Console.WriteLine(output);
            }
        }
    }
}
