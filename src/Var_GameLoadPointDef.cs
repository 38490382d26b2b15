/*
 * Asset holding one load point definition, edited in the inspector and exposed read-only through
 * Value.
 */
using JG_Lib.Utility;
using UnityEngine;

[CreateAssetMenu(menuName = "JG_Lib/Data Storage/GameLoadPoint Def", fileName = "GameLoadPoint")]
public class Var_GameLoadPointDef : Var_SO
{
    [GameLoadPointAttribute]
    [SerializeField]
    GameLoadPointDef loadPointDef = new GameLoadPointDef();

    public GameLoadPointDef Value
    {
        get
        {
            return loadPointDef;
        }
    }

}
