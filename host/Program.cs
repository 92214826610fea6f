// Starts the game: dotnet run --project host [seed], then one command a line (see README.md).
using System;
using UnityEngine;

namespace Ld31.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var session = new Session(Console.Out);
            session.Start(args.Length > 0 ? int.Parse(args[0]) : (int?)null);
            string line;
            while (!Application.quitRequested && (line = Console.ReadLine()) != null) session.Run(line);
        }
    }
}
