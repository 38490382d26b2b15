/*
 * Sweeps a line, circle or box cast along castDir across a 2D collider's own shape and past both
 * of its sides, and returns the hits of the first cast that a filter accepts. The static
 * ComplexCollider2DCast and its Get helpers do the geometry. The component calls it every frame
 * with the collider's target mask and moves a red marker sphere to the first hit, while the gizmo
 * methods draw the same sweep with Extentions helpers. DrawGizmos repeats the start and length
 * maths of the cast, so the two must change together.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Utility{
    public class JG_ComplexCollider2DCaster : MonoBehaviour{
        [Header("Core")]
        [SerializeField] private float castDistMulti = 1;
        [SerializeField] private Vector2 castDir = Vector2.right;
        [SerializeField] private int drawnCubesCount = 5;
        [SerializeField] private Collider2D col;
        [SerializeField] private bool applyCircle = false;
        [SerializeField] private bool applyLine = true;
        [SerializeField] private bool applyBox = false;
        [Header("Gizmos")]
        [SerializeField] private bool drawSelectedOnly = true;
        [SerializeField] private Color color = Color.blue;
        /// <summary>
        /// Filled in Awake from the IJG_BodyPhysicsInfo on the collider's object; until then it is
        /// 0, which selects no layers.
        /// </summary>
        private LayerMask mask = 0;
        private BoxCollider2D box2d=>col as BoxCollider2D;
        private CircleCollider2D circle=>col as CircleCollider2D;
        private GameObject contactPoint;
        private void Awake(){
            mask = col.GetComponent<IJG_BodyPhysicsInfo>().targetMask;
            // Creates the marker object once; Update only moves it.
            contactPoint = Extentions.LogSphere(transform.position,Color.red,0.1f);
        }
        private void Update() {
            var hits = ComplexCollider2DCast(col,castDistMulti,castDir,mask,null,applyLine,applyCircle,applyBox);
            // RaycastHit2D converts to false when it hit no collider, so such a first result
            // counts as no contact and the marker is parked at (99,99,99).
            if(hits.Count >0 && hits[0]){
                contactPoint.transform.position = hits[0].point;
            }
            else{
                contactPoint.transform.position = Vector3.one*99;
            }
        }
        private void OnDrawGizmosSelected() {
            // Exactly one of the two gizmo callbacks draws, chosen by drawSelectedOnly, so the
            // sweep is never drawn twice.
            if(drawSelectedOnly){
                DrawGizmos();
            }
        }
        private void OnDrawGizmos() {
            if(drawSelectedOnly){
                return;
            }
            DrawGizmos();
        }
        private void DrawGizmos(){
            if(!col){
                return;
            }
            var box2d =this.col as BoxCollider2D;
            var circle=this.col as CircleCollider2D;
            float originalShapeDiameter = GetShapeDiameter(box2d,circle);
            float castLineDis = (originalShapeDiameter*castDistMulti) + (originalShapeDiameter*castDistMulti); 
            float totalDiameter =castLineDis+originalShapeDiameter;
            Vector2 startPos  =(Vector2)col.transform.position+col.offset - totalDiameter/2 * castDir;
            //circle cast
            float circleRad = GetCircleCastRad(box2d,circle); 
            Extentions.LogSphereCast(totalDiameter,drawnCubesCount,startPos,castDir,circleRad,color);
            //cube cast
            Vector2 boxSize = GetBoxSizeCastSize(box2d,circle);
            if(!Mathf.Approximately(boxSize.magnitude, 0)){
                Extentions.LogCubeCast(totalDiameter,drawnCubesCount,startPos,castDir,boxSize,color);
            }
        }
        /// <summary>
        /// The defaults here enable all three casts, unlike the component's fields, which enable
        /// only the line cast.
        /// </summary>
        public static List<RaycastHit2D> ComplexCollider2DCast(Collider2D col ,float castDistMulti,Vector2 castDir,LayerMask mask,System.Func<List<RaycastHit2D>,bool> areGoodHits =null,bool applyLine = true, bool applyCircle = true,bool applyBox=true){
            #region Utility
            // Null or empty hit lists never pass; with no areGoodHits filter, any non-empty list
            // does.
            bool AreGoodHitsTest(List<RaycastHit2D>hitsToTest){
                if(hitsToTest == null || hitsToTest.Count == 0){
                    return false;
                }
                if(areGoodHits == null){
                    return true;
                }
                return areGoodHits(hitsToTest);
            }
            #endregion
            // A missing collider yields an empty list before any geometry is read.
            if(!col){
                return new List<RaycastHit2D>();
            }
            var box2d =col as BoxCollider2D;
            var circle=col as CircleCollider2D;
            float originalShapeDiameter = GetShapeDiameter(box2d,circle);
            Vector2 originalShapeExtents = col.bounds.extents;
            // Each side of the shape is extended by diameter × castDistMulti: a box of size (2,1)
            // with castDistMulti 1 gives diameter 2, castLineDis 4 and totalDiameter 6, so the
            // cast starts 3 units behind the centre (transform plus offset) and ends 3 ahead, 2
            // past each edge, with circle radius 0.5; the start offset assumes castDir has length
            // 1.
            float castLineDis = (originalShapeDiameter*castDistMulti) + (originalShapeDiameter*castDistMulti); 
            float totalDiameter =castLineDis+originalShapeDiameter;
            Vector2 startPos  =(Vector2)col.transform.position+col.offset - totalDiameter/2 * castDir;
            RaycastHit2D[] hits;
            List<RaycastHit2D> results = new List<RaycastHit2D>();
            //line cast
            if(applyLine){
                hits= Physics2D.RaycastAll(startPos,castDir,totalDiameter,mask);
                results = hits.ToList();
                if(AreGoodHitsTest(results)){
                    return results;
                }
            }
            //circle cast
            if(applyCircle){
                float circleRad = GetCircleCastRad(box2d,circle); 
                hits= Physics2D.CircleCastAll(startPos,circleRad,castDir,totalDiameter,mask);
                results = hits.ToList();
                if(AreGoodHitsTest(results)){
                    return results;
                }
            }
            //cube cast
            if(applyBox){
                Vector2 boxSize = GetBoxSizeCastSize(box2d,circle);
                // A zero size only comes back when the collider is neither a box nor a circle; the
                // method then returns empty without casting the box.
                if(Mathf.Approximately(boxSize.magnitude, 0)){
                    return new List<RaycastHit2D>();
                }
                hits= Physics2D.BoxCastAll(startPos,boxSize,0,castDir,totalDiameter,mask);
                results = hits.ToList();
                if(AreGoodHitsTest(results)){
                    return results;
                }
            }
            // Reached when every enabled cast came back empty or was rejected by the filter.
            return new List<RaycastHit2D>();
        }
        public static Vector2 GetBoxSizeCastSize(BoxCollider2D box2d , CircleCollider2D circle){
            if(box2d){
                return box2d.size;
            }
            else if(circle){
                // A circle is swept as a square whose side equals its radius, half the circle's
                // width.
                return Vector2.one*circle.radius;
            }
            // Any other collider type logs a warning; across these three helpers it falls back to
            // a zero box size, a 0.5 radius and a 0.5 diameter.
            Debug.LogWarning("Could not find a collider");
            return Vector2.zero;
        }
        public static float GetCircleCastRad(BoxCollider2D box2d , CircleCollider2D circle){
            if(box2d){
                // A box's circle cast uses half the box's height as the radius.
                return box2d.size.y/2;
            }
            else if(circle){
                return circle.radius;
            }
            Debug.LogWarning("Could not find a collider");
            return 0.5f;
        }
        public static float GetShapeDiameter(BoxCollider2D box2d , CircleCollider2D circle){
            if(box2d){
                return box2d.size.x;
            }
            else if(circle){
                return circle.radius*2;
            }
            Debug.LogWarning("Could not find a collider");
            return 0.5f;
        }
    }
}
