using JG_Lib.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameProgram
    {
        public const string ConsoleInput = "ConsoleInput";
        public const string ConsoleOutput = "ConsoleOutput";

        /// <summary>
        /// The debugger and the dev console: the console is the game's "DevConsole" prefab (its help
        /// text is Resources/DevConsoleHelp.txt), made by DevConsole.Create and shown with Alpha0.
        /// </summary>
        static partial void BuildConsole()
        {
            new GameObject("JG_Debugger").AddComponent<JG_Debugger>();
            if (!Resources.Load<DevConsole>("DevConsole")) Engine.RegisterResource("DevConsole", ConsolePrefab());
            DevConsole.Create();
        }

        /// <summary>The panel (model) holds the output in a scroll view and the input field below it.</summary>
        static GameObject ConsolePrefab()
        {
            var root = Engine.CreatePrefab("DevConsole");
            root.AddComponent<RectTransform>();
            var model = Child(root, "Console");
            var view = Child(model, "ConsoleView").AddComponent<ScrollRect>();
            view.content = Child(view.gameObject, ConsoleOutput).GetComponent<RectTransform>();
            view.content.gameObject.AddComponent<TextMeshProUGUI>();
            view.verticalScrollbar = Child(view.gameObject, "ConsoleScrollbar").AddComponent<Scrollbar>();
            var input = Child(model, ConsoleInput).AddComponent<TMP_InputField>();

            var console = root.AddComponent<DevConsole>();
            Engine.SetField(console, "model", model);
            Engine.SetField(console, "inputField", input);
            Engine.SetField(console, "scrollRect", view);
            root.AddComponent<DevConsoleDefCommands>().helpText = Resources.Load<TextAsset>("DevConsoleHelp");
            return root;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.AddComponent<RectTransform>();
            return go;
        }
    }
}
