using UnityEngine;

namespace Host
{
    /// <summary>
    /// The game: JG_Lib with Honor, WellaNor and the scripts at the top of src/. Each part of the
    /// game, in a file of its own, adds what the first scene held and registers its other scenes.
    /// </summary>
    public static partial class GameProgram
    {
        public const string FirstScene = "MainMenu";

        public static void Start()
        {
            Engine.RegisterScene(FirstScene, BuildFirstScene);
            RegisterScenes();
            Engine.LoadScene(FirstScene);
        }

        static void BuildFirstScene()
        {
            BuildSaving();
            BuildSettings();
            BuildLanguage();
            BuildMenus();
            BuildAchievements();
            BuildConsole();
            BuildLevels();
        }

        static partial void RegisterScenes();
        static partial void BuildSaving();
        static partial void BuildSettings();
        static partial void BuildLanguage();
        static partial void BuildMenus();
        static partial void BuildAchievements();
        static partial void BuildConsole();
        static partial void BuildLevels();
    }
}
