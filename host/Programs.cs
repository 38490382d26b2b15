using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>The programs the host can start: each registers what its scenes held, then loads its first scene.</summary>
    public static class Programs
    {
        public static readonly Dictionary<string, Action> All = new Dictionary<string, Action>
        {
            ["game"] = GameProgram.Start,
            ["newsletter"] = NewsletterProgram.Start,
            ["asteroids"] = AsteroidsProgram.Start,
            ["jaldedex"] = JaldeDexProgram.Start,
            ["timer"] = TimerProgram.Start,
        };

        /// <summary>Resets the engine, builds the program and runs its first frame.</summary>
        public static void Start(string name)
        {
            Engine.Reset();
            All[name]();
            Engine.Step(Commands.FrameTime);
        }
    }
}
