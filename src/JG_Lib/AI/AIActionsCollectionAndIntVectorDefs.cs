/*
 * Wraps an AIStateActionsCollection, a Vector2Int and a Vector3Int as typed definitions on the
 * generic AIVarDefinition base. Each class tags itself with its own AIVar.AIVarType through
 * varType. Implicit conversions run both ways: a raw value assigned to a definition field is
 * wrapped as its default, and a definition used as a raw value is read back through GetVal. The
 * float constructors truncate their arguments to whole numbers.
 */
using System;
using UnityEngine;
namespace JG_Lib.AI
{
    [Serializable]
    public class AIActionsCollectionDef : AIVarDefinition<Characters.AIStateActionsCollection>
    {
        /// <summary>
        /// Builds a collection from bare action names, each weighted 100 / count in integer
        /// division, so three names get 33 each.
        /// </summary>
        public AIActionsCollectionDef(params string[] actions) : base(new Characters.AIStateActionsCollection(actions))
        {
        }

        public AIActionsCollectionDef() : base()
        {
        }

        public AIActionsCollectionDef(Characters.AIStateActionsCollection defVal) : base(defVal)
        {
        }

        /// <summary>
        /// Lets a collection be assigned directly where a definition is expected; the collection
        /// becomes the definition's default value.
        /// </summary>
        public static implicit operator AIActionsCollectionDef(Characters.AIStateActionsCollection def)
        {
            return new AIActionsCollectionDef(def);
        }

        public static implicit operator Characters.AIStateActionsCollection(AIActionsCollectionDef def)
        {
            return def.GetVal();
        }

        /// <summary>
        /// The type tag separates this definition from the other variable kinds.
        /// </summary>
        protected override AIVar.AIVarType varType => AIVar.AIVarType.ActionsCollection;
    }
    [Serializable]
    public class AIVarVector2IntDef : AIVarDefinition<Vector2Int>
    {
        /// <summary>
        /// The (int) casts truncate toward zero, so (2.7f, -1.9f) becomes (2, -1).
        /// </summary>
        public AIVarVector2IntDef(float x, float y) : base(new Vector2Int((int)x, (int)y))
        {
        }

        public AIVarVector2IntDef(int x, int y) : base(new Vector2Int(x, y))
        {
        }

        public AIVarVector2IntDef() : base()
        {
        }

        public AIVarVector2IntDef(Vector2Int defVal) : base(defVal)
        {
        }

        public static implicit operator AIVarVector2IntDef(Vector2Int def)
        {
            return new AIVarVector2IntDef(def);
        }

        public static implicit operator Vector2Int(AIVarVector2IntDef def)
        {
            return def.GetVal();
        }

        protected override AIVar.AIVarType varType => AIVar.AIVarType.Vector2Int;
    }
    [Serializable]
    public class AIVarVector3IntDef : AIVarDefinition<Vector3Int>
    {
        /// <summary>
        /// Same truncation as the 2D version: (0.9f, 3.5f, -2.2f) becomes (0, 3, -2).
        /// </summary>
        public AIVarVector3IntDef(float x, float y, float z) : base(new Vector3Int((int)x, (int)y,(int)z))
        {
        }

        public AIVarVector3IntDef(int x, int y, int z) : base(new Vector3Int(x, y , z))
        {
        }
        public AIVarVector3IntDef() : base()
        {
        }

        public AIVarVector3IntDef(Vector3Int defVal) : base(defVal)
        {
        }

        public static implicit operator AIVarVector3IntDef(Vector3Int def)
        {
            return new AIVarVector3IntDef(def);
        }

        public static implicit operator Vector3Int(AIVarVector3IntDef def)
        {
            return def.GetVal();
        }

        protected override AIVar.AIVarType varType => AIVar.AIVarType.Vector3Int;
    }
}
