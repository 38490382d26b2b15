/*
 * Maps a language key plus a font style (default, bold or a named custom key) to a TextMeshPro
 * font asset and a horizontal alignment. The entries are kept as an ordered list in a
 * ScriptableObject loaded from Resources, and each lookup takes the first entry whose TestKey
 * matches.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


namespace JG_Lib.Utility{
    [Serializable]public class FontToKey{
        public enum KeyType{Defualt,Bold,Custom}
        public KeyType keyType;
        public string langKey = "en";
        public string customKey = "";
        public TMP_FontAsset fontAsset;
        public HorizontalAlignmentOptions textAllignment = HorizontalAlignmentOptions.Left;
        /// <summary>
        /// The language must match exactly; a custom key is compared only when both entry and query
        /// are Custom, otherwise the style alone decides, so entry (en, Bold) matches query (en,
        /// Bold, "x") and entry (en, Custom, "title") rejects (en, Custom, "body").
        /// </summary>
        public bool TestKey(string langKey,KeyType keyType, string customKey){
            if(this.langKey != langKey){
                return false;
            }
            if(keyType == KeyType.Custom &&  this.keyType == KeyType.Custom){
                return this.customKey == customKey;
            }
            else{
                return this.keyType == keyType;
            }
        }
    }
    [CreateAssetMenu(menuName = "JG_Lib/Others/GW_FontsDatabase",fileName = "GW_FontsDatabase")]
    public class GW_FontsDatabase : ScriptableObject{
        public List<FontToKey> fonts = new List<FontToKey>();
        private static GW_FontsDatabase m_instance;
        public static GW_FontsDatabase DefaultInstance{
            get{
                // Loads the asset named GW_FontsDatabase from Resources on first use; if none is
                // found it stays null and the load is retried on the next access.
                if(m_instance == null){
                    m_instance = Resources.Load<GW_FontsDatabase>("GW_FontsDatabase");
                }
                return m_instance;
            }
        }
        public TMP_FontAsset GetFont(string currentLangKey,FontToKey.KeyType keyType, string customKey){
            foreach(var el in fonts){
                if(el.TestKey(currentLangKey,keyType,customKey)){
                    return el.fontAsset;
                }
            }
            // No match yields null here, while GetHAllignment falls back to Left.
            return null;
        }
        public HorizontalAlignmentOptions GetHAllignment(string currentLangKey, FontToKey.KeyType keyType, string customKey){
            foreach(var el in fonts){
                if(el.TestKey(currentLangKey,keyType,customKey)){
                    return el.textAllignment;
                }
            }
            return HorizontalAlignmentOptions.Left;
        }
    }
}
