using System;
using System.IO;

namespace CubeGame.Host
{
    /// <summary>
    /// Starts the game as Unity would: dotnet run --project host [--data DIR] [--player NAME],
    /// then one command a line on standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cubegame");
            string player = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--player") player = args[i + 1];
                else { Console.Error.WriteLine("usage: CubeGame.Host [--data DIR] [--player NAME]"); return 2; }
            }
            new SceneHost(data, player).Run(Console.In, Console.Out);
            return 0;
        }
    }
}
