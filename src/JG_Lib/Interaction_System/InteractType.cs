/*
 * Three interaction kinds, External, Tag and Player, valued 0 to 2.
 */
namespace JG_Lib.Interaction_System
{
    public enum InteractType
    {
        External,Tag, Player
    }
}
