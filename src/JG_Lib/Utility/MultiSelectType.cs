/*
 * Serializable bit-flag selection: selections holds the set bits, subclasses supply the
 * possiblities names, and overlap checks AND two masks together, so any shared bit counts.
 */
using UnityEngine;


namespace JG_Lib.Utility
{
    [System.Serializable]
    public abstract class MultiSelectType
    {
        public abstract string[] possiblities{get; }
        [SerializeField] protected int selections;  // starts off at zero


        public MultiSelectType()
        {
            selections = 0;
        }

        public int Selections
        {
            get { return selections; }
        }
        public bool DoesOverlap(MultiSelectType testType)
        {
            int test = testType.selections;
            return (selections & test) != 0;
        }
        public bool DoesOverlap(int type)
        {
            // Tests one bit index. Example: selections 5 (binary 101) overlaps index 2 (mask 4)
            // but not index 1 (mask 2), and ToString gives "101__5".
            int test = 1 << type;
            return (selections & test) != 0;
        }

        static string ToBits(int contact)
        {
            return System.Convert.ToString(contact, 2);
        }

        public override string ToString()
        {
            return ToBits(selections) + "__" + selections.ToString();
        }
    }
}
