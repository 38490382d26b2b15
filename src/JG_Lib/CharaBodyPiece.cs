/*
 * Maps body-part kinds and named custom transforms on a character to Transforms, so other code can
 * find points on the body. Lookups by kind or by custom name go through GetPiece, which first
 * sends RefreshPosition to every listed piece. The static GetPieceFrom finds the component on a
 * transform or any of its descendants. The closest-piece methods gather the non-null transforms
 * and return the one nearest a world point.
 */
using UnityEngine;
using JG_Lib;
using System.Collections.Generic;

namespace JG_Lib
{
    public class CharaBodyPiece : MonoBehaviour
    {
        [TextArea(3, 5)]
        [SerializeField]
        string hint = "This must be on the same game object where the JG_CharaModelBody is at";

        public List<Transform> customPieces = new List<Transform>();

        /// <summary>
        /// If several entries share a type, GetPiece returns the first one whose transform is set;
        /// entries without a transform are skipped by every lookup.
        /// </summary>
        public List<BodyPiece> pieces = new List<BodyPiece>();

        [System.Serializable]
        public struct BodyPiece
        {
            public BodyPieceType pieceType;
            public Transform pieceTransform;
        }

        /// <summary>
        /// Searches first for a CharaBodyPiece componnent with retreving the sub pieces from it, Else null is returned
        /// </summary>
        public static Transform GetPieceFrom(Transform from, BodyPieceType pieceType, string customPieceName = "")
        {
            var piecesRetreiver = from.GetComponentInChildren<CharaBodyPiece>();

            if (!piecesRetreiver)
            {
                return null;
            }

            return piecesRetreiver.GetPiece(pieceType, customPieceName);
        }

        public Transform GetPiece(BodyPieceType pieceType, string customPieceName)
        {
            RefreshPositions();

            if (pieceType==BodyPieceType.Custom) {

                // Matched by GameObject name, and the first match wins; a miss logs a warning and
                // returns null.
                var piece = customPieces.Find((p) => { return p && p.name == customPieceName; });

                if (piece == null) 
                {            
                    Debug.LogWarning("Could not find body piece (" +  customPieceName + ") : on : " + name, gameObject);
                }

                return piece;        
            }

            // Find returns default(BodyPiece) when nothing matches, so a miss shows up below as a
            // null pieceTransform rather than an exception.
            var bPiece = pieces.Find((p) => { return p.pieceType == pieceType && p.pieceTransform; });

            if (bPiece.pieceTransform==null)
            {
                Debug.LogWarning("Could not find body piece (" + pieceType.ToString() + ") : on : " + name, gameObject);
            }

            return bPiece.pieceTransform;
        }

        public Transform GetClosestPiece(Vector3 spawnPos)
        {
            var bodyPieces = GetBodyPiecesTransforms();
            return GetClosest(bodyPieces, spawnPos);     
        }

        public Transform GetClosestCustomPiece(Vector3 spawnPos)
        {
            return GetClosest(customPieces, spawnPos);
        }

        public Transform GetClosestPieceAll(Vector3 spawnPos)
        {
            var bodyPieces = GetBodyPiecesTransforms();

            // The body list is built fresh on each call, so appending the custom pieces here
            // leaves both serialized lists unchanged.
            bodyPieces.AddList(customPieces);

            return GetClosest(bodyPieces, spawnPos);
        }

        /// <summary>
        /// Only a strictly nearer transform replaces the current pick, so ties go to the earlier
        /// entry, and an empty or all-null list gives null. Example: distances 3, 1, 1 return the
        /// second entry.
        /// </summary>
        Transform GetClosest(List<Transform> from, Vector3 toPos)
        {
            Transform closestPiece = null;

            var closestDist = float.MaxValue;

            for (int i = 0; i < from.Count; i++)
            {
                if (!from[i])
                    continue;

                var dist = Vector3.Distance(from[i].position, toPos);

                if (dist < closestDist)
                {
                    closestPiece = from[i];

                    closestDist = dist;
                }
            }

            return closestPiece;
        }

        List<Transform> GetBodyPiecesTransforms()
        {
            List<Transform> bodyPieces = new List<Transform>();

            foreach (BodyPiece piece in pieces)
            {
                if (piece.pieceTransform)
                {
                    bodyPieces.Add(piece.pieceTransform);
                }
            }

            return bodyPieces;
        }

        /// <summary>
        /// DontRequireReceiver lets pieces that have no RefreshPosition handler pass without an
        /// error.
        /// </summary>
        public void RefreshPositions()
        {
            foreach (var piece in customPieces)
            {
                if (piece)
                    piece.gameObject.SendMessage("RefreshPosition", SendMessageOptions.DontRequireReceiver);
            }

            foreach (var piece in pieces)
            {
                if (piece.pieceTransform)
                    piece.pieceTransform.gameObject.SendMessage("RefreshPosition", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
