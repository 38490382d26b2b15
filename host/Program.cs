using System;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds one program's first scene, then runs frames and reads typed commands from standard
    /// input, one a line (see Commands), until quit, the end of input or Application.Quit; then the program closes (Engine.Quit).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var name = args.FirstOrDefault();
            if (name == null || !Programs.All.ContainsKey(name))
            {
                Console.WriteLine((name == null ? "No program given." : $"Unknown program '{name}'.") + " Programs: " + string.Join(", ", Programs.All.Keys));
                return 2;
            }
            Programs.Start(name);
            Console.WriteLine($"{name} started. Commands: click <name>, type <name> <text>, key <KeyCode>, axis <name> <value>, wait <seconds>, show, quit");
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                var output = Commands.Execute(line);
                if (!string.IsNullOrEmpty(output)) Console.WriteLine(output);
            }
            if (Engine.QuitRequested) Console.WriteLine("The program quit.");
            Engine.Quit();
            return 0;
        }
    }
}
