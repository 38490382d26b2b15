/*
 * Static helpers shared by the library: a layer index, the player tag, display glyph strings, a
 * line-break regex, and wrappers that quit, pause or resume through the global time scale, or find
 * the object tagged with the player tag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JG_Lib
{
    public static class Constants
    {
        public const int IgnoreRayCastLayer = 2;

        public const string playerTag = "Player";
        
        public const string Dot_KEY = "●";
        public const string Enter_KEY = "↩\uFE0E";
        public const string UpArrow_KEY = "↑";
        public const string DownArrow_KEY = "↓";
        /// <summary>
        /// Matches CRLF, a lone CR or a lone LF as one break, so a CRLF pair becomes a single
        /// replacement, not two.
        /// </summary>
        public const string SpacesAndBreaksRegexPattern = @"\r\n?|\n";
        public const string DefaultMusicControllerName = "Music Controller";

        public static void Quit() => Application.Quit();

        public static void PauseGame() => Time.timeScale = 0f;

        /// <summary>
        /// Sets the scale to exactly 1, not to whatever value it had before PauseGame.
        /// </summary>
        public static void Resume() => Time.timeScale = 1f;

        public static GameObject TagFindPlayer() => GameObject.FindGameObjectWithTag(playerTag);
    }
}
