using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Builds the objects a scene or prefab holds: a named object under a parent, with its components.</summary>
    public static class Ui
    {
        public static GameObject Obj(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent) where T : Component => Obj(name, parent).AddComponent<T>();

        public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
        {
            var t = Add<TextMeshProUGUI>(name, parent);
            t.text = text;
            return t;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick = null)
        {
            var b = Add<Button>(name, parent);
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        public static Toggle Toggle(string name, Transform parent) => Add<Toggle>(name, parent);

        /// <summary>A blank sprite standing for missing art.</summary>
        public static Sprite BlankSprite(string name) => Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));

        public static TMP_InputField Input(string name, Transform parent) => Add<TMP_InputField>(name, parent);

        /// <summary>A row prefab with its toggle on the row itself: "click &lt;row name&gt;" toggles it.</summary>
        public static T Row<T>(string name, out Toggle toggle) where T : Component
        {
            var row = Engine.CreatePrefab(name);
            toggle = row.AddComponent<Toggle>();
            return row.AddComponent<T>();
        }
    }
}
