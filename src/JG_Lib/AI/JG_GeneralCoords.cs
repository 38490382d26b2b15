using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.AI
{
    public static class JG_GeneralCoords
    {
        /// <summary>
        /// A component implementing ICustomizedPos supplies the reference point; otherwise the
        /// transform position is used.
        /// </summary>
        public static Vector3 GetCustomizedPosition(this GameObject go)
        {
            ICustomizedPos _custom = go.GetComponent<ICustomizedPos>();
            if (_custom != null) { //if we comparing components, better have a component that implements this interface
                return _custom.GetCustomizedPos();
            }
            return go.transform.position;
        }
        /// <summary>
        /// Get the closest unit to a certain point
        /// </summary>
        /// <param name="comparisionPoint"></param>
        /// <param name="ignoreY">will reduce vector calculations based on Y (will make Y mot count towards how close it is)</param>
        /// <param name="ignoreZ">will reduce vector calculations based on Z (will make Z mot count towards how close it is)</param>
        /// <returns></returns>
        public static GameObject GetClosest<T>(GameObject comparisionPoint, List<T> units, bool ignoreY = true, bool ignoreZ = true)
            where T : UnityEngine.Component
        {
            Vector3 _comparisionPointPos = comparisionPoint.GetCustomizedPosition();
            var _closestDistance = float.MaxValue;
            GameObject _closestPoint = null;
            foreach (var item in units) {
                Vector3 _currPointPos = item.gameObject.GetCustomizedPosition();
                var _toCompare = _comparisionPointPos - _currPointPos;
                _toCompare = new Vector3(_toCompare.x, ignoreY ? 0 : _toCompare.y, ignoreZ ? 0 : _toCompare.z);
                var _distance = _toCompare.magnitude;
                if (_distance <= _closestDistance) {
                    _closestDistance = _distance;
                    _closestPoint = item.gameObject;
                }
            }
            return _closestPoint;
        }
        /// <summary>
        /// A more sensetive filter if a certain unit to the player is in a certain location to where they are facing
        /// </summary>
        /// <param name="comparisionPoint"></param>
        /// <param name="dotThreshold"></param>
        /// <returns></returns>
        public static List<T> GetObjsInDir<T>(GameObject comparisionPoint, List<T> units, Vector3 comparisionDir, float dotThreshold = 0)
            where T : UnityEngine.Component
        {
            var _values = new List<T>();
            foreach (var item in units) {
                Vector3 _itemToCompPointDir = comparisionPoint.GetCustomizedPosition() - item.gameObject.GetCustomizedPosition();
                var _toCompare = comparisionDir;
                var _dot = Vector3.Dot(_itemToCompPointDir.normalized, _toCompare);
                if (_dot > dotThreshold) {
                    _values.Add(item);
                }
            }
            return _values;
        }

        /// <summary>
        /// Maps a dot product to -1, 0 or 1; values within 0.0001 of zero count as 0, e.g. 0.00005
        /// gives 0 and -0.3 gives -1.
        /// </summary>
        private static int GetGeneralDirection(float dot)
        {
            var _eps = 0.0001f;
            return 
                Mathf.Abs(dot) < _eps ? 
                    0 
                    :
                    dot > 0 ? 1 
                    : -1;
        }

        /// <summary>
        /// think of it as the direction the game object is facing to, to determine 4-directional facing you can only provide the left and right values
        /// </summary>
        /// <param name="localRight"></param>
        /// <param name="localUp"></param>
        /// <param name="localForward"></param>
        /// <returns></returns>
        public static Vector3Int GetGeneralFacingDir(Vector3 localRight, Vector3 localUp, Vector3 localForward)
        {
            float _dotRight = Vector3.Dot(localRight, Vector3.right);
            float _dotUp = Vector3.Dot(localUp, Vector3.up);
            float _dotForward = Vector3.Dot(localForward, Vector3.forward);
            Vector3Int _result = new Vector3Int(
                GetGeneralDirection(_dotRight), GetGeneralDirection(_dotUp), GetGeneralDirection(_dotForward));
            return _result;
        }
        /// <summary>
        /// think of it as the direction the game object is facing to, to determine 4-directional facing you can only provide the left and right values
        /// </summary>
        /// <param name="localRight"></param>
        /// <param name="localUp"></param>
        /// <returns></returns>
        public static Vector2Int GetGeneralFacingDir(Vector3 localRight, Vector3 localUp)
        {
            float _dotRight = Vector3.Dot(localRight, Vector3.right);
            float _dotUp = Vector3.Dot(localUp, Vector3.up);
            Vector2Int _result = new Vector2Int(GetGeneralDirection(_dotRight), GetGeneralDirection(_dotUp));
            return _result;
        }
        /// <summary>
        /// returns the right facing of 
        /// </summary>
        /// <param name="localRight">right is the only relevant value for this method</param>
        /// <returns></returns>
        public static int GetGeneralRightFacingDir(Vector3 localRight)
        {
            float _dotRight = Vector3.Dot(localRight, Vector3.right);
            return _dotRight > 0 ? 1 : -1;
        }

        /// <summary>
        /// directions to right = 1, left = -1, up = 1, down = -1, forward = 1, backward = -1, stationed = 0
        /// </summary>
        /// <param name="ofPoint"></param>
        /// <param name="comparisonPoint"></param>
        /// <returns></returns>
        public static Vector3Int GetGeneralCoordinate(GameObject ofPoint, GameObject comparisonPoint, float threshold = -1)
        {
            if (threshold < 0) {
                threshold = Mathf.Epsilon;
            }
            Vector3Int _result = new();
            {
                var _diff = Mathf.Abs(ofPoint.transform.position.x - comparisonPoint.transform.position.x);
                var _closeToPoint = _diff < threshold;
                if (ofPoint.transform.position.x > comparisonPoint.transform.position.x && !_closeToPoint) {
                    _result.x = 1; //to the right
                }
                else if (ofPoint.transform.position.x < comparisonPoint.transform.position.x && !_closeToPoint) {
                    _result.x = -1; //to the left
                }
            }

            {
                var _diff = Mathf.Abs(ofPoint.transform.position.z - comparisonPoint.transform.position.z);
                var _closeToPoint = _diff < threshold;
                if (ofPoint.transform.position.z > comparisonPoint.transform.position.z && !_closeToPoint) {
                    _result.z = 1; //forward
                }
                else if (ofPoint.transform.position.z < comparisonPoint.transform.position.z && !_closeToPoint) {
                    _result.z = -1; //backward
                }
            }

            {
                var _diff = Mathf.Abs(ofPoint.transform.position.y - comparisonPoint.transform.position.y);
                var _closeToPoint = _diff < threshold;
                if (ofPoint.transform.position.y > comparisonPoint.transform.position.y && !_closeToPoint) {
                    _result.y = 1; //up
                }
                else if (ofPoint.transform.position.y < comparisonPoint.transform.position.y && !_closeToPoint) {
                    _result.y = -1; //down
                }
            }
            return _result;
        }

        /// <summary>
        /// Turns a side into its opposite, for example left -1 into right 1; 0 stays 0.
        /// </summary>
        public static int FlipGeneralCoord(int coord)
        {
            return -coord;
        }

        public enum AxisChoice
        {
            X, Y, Z,
        }
        /// <summary>
        /// basically it sweeps all way left, all way right, top, bottom, forward, and backword, with the option of ignoring one of the axises
        /// </summary>
        /// <param name="units"></param>
        /// <param name="comparisionPoint"></param>
        /// <returns></returns>
        public static Dictionary<Vector3Int, List<T>> SplitUnitsOnAllAxes<T>(List<T> units, GameObject comparisionPoint,
            bool includeX, bool includeY, bool includeZ, bool fillZeroes, float threshold = -1)
            where T : UnityEngine.Component
        {
            // With fillZeroes, all 27 keys from (-1,-1,-1) to (1,1,1) exist up front, so callers
            // can index any side without checking.
            Dictionary<Vector3Int, List<T>> _result = new();
            if (fillZeroes) {
                for (int _i = -1; _i <= 1; _i++) {
                    for (int _j = -1; _j <= 1; _j++) {
                        for (int _k = -1; _k <= 1; _k++) {
                            _result[new(_i, _j, _k)] = new();
                        }
                    }
                }
            }

            foreach (var _u in units) {
                if (_u == null) {
                    continue;
                }
                var _posVal = GetGeneralCoordinate(_u.gameObject, comparisionPoint, threshold);
                // Excluded axes are forced to 0, which merges units that differ only on those axes
                // into one bucket.
                if (!includeX) {
                    _posVal.x = 0;
                }
                if (!includeY) {
                    _posVal.y = 0;
                }
                if (!includeZ) {
                    _posVal.z = 0;
                }
                if (!_result.ContainsKey(_posVal)) {
                    _result.Add(_posVal, new List<T>());
                }
                _result[_posVal].Add(_u);
            }
            return _result;
        }
        /// <summary>
        /// basically it sweeps all way left, all way right, top, bottom, forward, and backword, with the option of ignoring one of the axises
        /// </summary>
        /// <param name="units"></param>
        /// <param name="comparisionPoint"></param>
        /// <param name="axisChoice"></param>
        /// <returns></returns>
        public static Dictionary<int, List<T>> SplitUnitsOnAxis<T>(List<T> units, GameObject comparisionPoint, AxisChoice axisChoice, float threshold = -1)
            where T : UnityEngine.Component
        {
            Dictionary<int, List<T>> _result = new();
            // Keys -1, 0 and 1 always exist, so lookups for any side are safe even with an empty
            // unit list.
            _result[0] = new(); _result[-1] = new(); _result[1] = new();
            foreach (var _u in units) {
                if(_u == null) {
                    continue;
                }
                // The enum value is used as a Vector3Int index, so AxisChoice must stay in the
                // order X, Y, Z.
                var _posVal = GetGeneralCoordinate(_u.gameObject, comparisionPoint, threshold)[(int)axisChoice];
                if (!_result.ContainsKey(_posVal)) {
                    _result.Add(_posVal, new List<T>());
                }
                _result[_posVal].Add(_u);
            }
            return _result;
        }

        /// <summary>
        /// similar to split on axis using unity body since we deal with that class in particular whenver we are using this
        /// </summary>
        /// <param name="units"></param>
        /// <param name="comparisionPoint"></param>
        /// <returns></returns>
        public static Dictionary<int, List<T>> SplitUnitsOnX<T>(List<T> units, GameObject comparisionPoint, float threshold = -1)
            where T : UnityEngine.Component
        {
            return SplitUnitsOnAxis(units, comparisionPoint, AxisChoice.X, threshold);
        }
    }
}
