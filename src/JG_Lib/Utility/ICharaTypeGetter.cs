/*
 * Lets an object report its CharaType value.
 */
namespace JG_Lib.Utility
{
    public interface ICharaTypeGetter
    {
        public CharaType GetCharaType();
    }
}
