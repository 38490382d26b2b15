/*
 * Entry point kind whose asset name is what lookups compare; the icon is optional.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "JG_Lib/Scene Essentials/EntryPoint", fileName = "EntryPoint")]
public class LevelEntryPointType : ScriptableObject
{
    [TooltipAttribute("A Sprite to use as preview")]
    public Sprite m_DefaultIcons;

}
