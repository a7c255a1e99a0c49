/*
 * Moves a fish along a spline built from path data. A pooled object carries the BGCurve and its
 * cursor components. One of the Set overloads fills the curve from configured points and binds the
 * translate and rotate components to the fish's transform, and StartMove rewinds the cursor and
 * gives it a speed. The linear changer then advances the cursor over time. At the last point,
 * OnPointReached either hands the fish to FishMgr for a fresh path or raises isMoveEnd. Set must
 * run before any movement, since OnPointReached reads the owner that Set stores.
 */
using UnityEngine;
using BansheeGz.BGSpline.Curve;
using BansheeGz.BGSpline.Components;

namespace NorvaBex.GameClient.Fish
{
    public class FishMovement : MonoBehaviour
    {

        public BGCurve curve;
        BGCcMath math;
        public BGCcCursor cursor;
        BGCcCursorChangeLinear linear;
        /// <summary>
        /// Speed restored on unfreeze; Awake seeds it from the component and StartMove replaces it,
        /// but SetSpeed(float) leaves it untouched.
        /// </summary>
        float originalSpeed;
        BGCcCursorObjectTranslate translate;
        [HideInInspector]
        public BGCcCursorObjectRotate rotate;
        private FishBehaviour owner;
        /// <summary>
        /// Cleared by each Set call and raised only when a fish without special handling reaches
        /// its last point.
        /// </summary>
        public bool isMoveEnd;

        /// <summary>
        /// True when the path's first point has a negative x; only the two-argument PathPointData
        /// overload updates it.
        /// </summary>
        public bool isFromLeft = true;

        void Awake()
        {
            curve = gameObject.GetComponent<BGCurve>();
            // Awake sets the pooled object's components up once: the curve works in the XY plane,
            // the math component keeps positions and tangents, and Stop halts the cursor at the
            // curve's end instead of wrapping.
            curve.Mode2D = BGCurve.Mode2DEnum.XY;
            math = curve.gameObject.GetComponent<BGCcMath>();
            math.Fields = BGCurveBaseMath.Fields.PositionAndTangent;
            cursor = curve.gameObject.GetComponent<BGCcCursor>();
            linear = curve.gameObject.GetComponent<BGCcCursorChangeLinear>();
            originalSpeed = linear.Speed;
            linear.OverflowControl = BGCcCursorChangeLinear.OverflowControlEnum.Stop;
            linear.AddPointReached(OnPointReached);
            translate = curve.gameObject.GetComponent<BGCcCursorObjectTranslate>();
            rotate = curve.gameObject.GetComponent<BGCcCursorObjectRotate>();
            rotate.UpMode = BGCcCursorObjectRotate.RotationUpEnum.WorldCustom;
            rotate.UpCustom = Vector3.forward;
            rotate.OffsetAngle = new Vector3(90, -90, 0);
        }



        public void Set(FishBehaviour fishBehaviour, PathPointData pathPointData)
        {
            isMoveEnd = false;
            // Clearing first matters because the object comes from a pool and may still hold a
            // previous fish's points.
            curve.Clear();
            owner = fishBehaviour;
            // Binding both components to the fish makes cursor motion move and turn the fish
            // rather than this path object.
            translate.ObjectToManipulate = fishBehaviour.transform;
            rotate.ObjectToManipulate = fishBehaviour.transform;
  
            var pointInfos = pathPointData.points;
            isFromLeft = pointInfos[0].point[0] < 0;
            for (int i = 0; i < pointInfos.Length; i++)
            {
                var pointInfo = pointInfos[i];

                BGCurvePoint.ControlTypeEnum pointType = GetPointType(pointInfo.type);

                Vector3 pointPos = new Vector3(pointInfo.point[0], pointInfo.point[1], 0);
                if (i == 0)
                {
                    // Placing the fish on the first point keeps it from showing at its old spot
                    // before StartMove runs.
                    fishBehaviour.transform.localPosition = pointPos;
                }

                BGCurvePoint newPoint = null;

                // Type 0 adds a point without handles; any other type reads two control pairs, so
                // such points need control[0] and control[1].
                if (pointInfo.type != 0)
                {
                    Vector3 cotrol0 = new Vector3(pointInfo.control[0][0], pointInfo.control[0][1]);
                    Vector3 cotrol1 =  new Vector3(pointInfo.control[1][0], pointInfo.control[1][1]);
                    // Only the handles are rotated by rotationZ; anchor positions stay as
                    // configured. With rotationZ 90, a handle (1, 0) becomes about (0, 1).
                    if (pathPointData.rotationZ != 0)
                    {
                        //对坐标进行旋转
                        var q = Quaternion.Euler(0, 0, pathPointData.rotationZ);
                        Matrix4x4 m = Matrix4x4.Rotate(q);
                        Vector3 c0 = m.MultiplyVector(new Vector3(pointInfo.control[0][0], pointInfo.control[0][1], 0));
                        Vector3 c1 = m.MultiplyVector(new Vector3(pointInfo.control[1][0], pointInfo.control[1][1], 0));
                        cotrol0 = new Vector3(c0.x, c0.y);
                        cotrol1 = new Vector3(c1.x, c1.y);
                    }
                    newPoint = new BGCurvePoint(curve, pointPos, pointType, cotrol0, cotrol1, false);

              
                }
                else
                {
                    newPoint = new BGCurvePoint(curve, pointPos, pointType, false);
                }
                curve.AddPoint(newPoint);
            }
        }

        /// <summary>
        /// Same build as the path-table overload, but reads a formation sub-path's points and
        /// rotation and leaves isFromLeft unchanged.
        /// </summary>
        public void Set(FishBehaviour fishBehaviour, PathFormationSub pathFormationSub)
        {
            isMoveEnd = false;
            curve.Clear();
            owner = fishBehaviour;
            translate.ObjectToManipulate = fishBehaviour.transform;
            rotate.ObjectToManipulate = fishBehaviour.transform;
            
            var pointInfos = pathFormationSub.points;
            for (int i = 0; i < pointInfos.Length; i++)
            {
                var pointInfo = pointInfos[i];

                BGCurvePoint.ControlTypeEnum pointType = GetPointType(pointInfo.type);

                Vector3 pointPos = new Vector3(pointInfo.point[0], pointInfo.point[1], 0);
                if (i == 0)
                {
                    fishBehaviour.transform.localPosition = pointPos;
                }

                BGCurvePoint newPoint = null;
                
                if (pointInfo.type != 0)
                {
                    Vector3 cotrol0 = new Vector3(pointInfo.control[0][0], pointInfo.control[0][1]);
                    Vector3 cotrol1 =  new Vector3(pointInfo.control[1][0], pointInfo.control[1][1]);
                    if (pathFormationSub.rotationZ != 0)
                    {
                        //对坐标进行旋转
                        var q = Quaternion.Euler(0, 0, pathFormationSub.rotationZ);
                        Matrix4x4 m = Matrix4x4.Rotate(q);
                        Vector3 c0 = m.MultiplyVector(new Vector3(pointInfo.control[0][0], pointInfo.control[0][1], 0));
                        Vector3 c1 = m.MultiplyVector(new Vector3(pointInfo.control[1][0], pointInfo.control[1][1], 0));
                        cotrol0 = new Vector3(c0.x, c0.y);
                        cotrol1 = new Vector3(c1.x, c1.y);
                    }
                    newPoint = new BGCurvePoint(curve, pointPos, pointType, cotrol0, cotrol1, false);
                }
                else
                {
                    newPoint = new BGCurvePoint(curve, pointPos, pointType, false);
                }
                curve.AddPoint(newPoint);
            }
        }

        /// <summary>
        /// Path-table build that shifts every anchor by pointOffset: point (-10, 2) with offset (1,
        /// 3) gives (-9, 5). Handles are not shifted, and pointOffset needs at least two entries.
        /// </summary>
        public void Set(FishBehaviour fishBehaviour, PathPointData pathPointData, float[] pointOffset)
        {
            isMoveEnd = false;
            curve.Clear();
            owner = fishBehaviour;
            translate.ObjectToManipulate = fishBehaviour.transform;
            rotate.ObjectToManipulate = fishBehaviour.transform;

            var pointInfos = pathPointData.points;
            for (int i = 0; i < pointInfos.Length; i++)
            {
                var pointInfo = pointInfos[i];

                BGCurvePoint.ControlTypeEnum pointType = GetPointType(pointInfo.type);

                Vector3 pointPos = new Vector3(pointInfo.point[0] + pointOffset[0], pointInfo.point[1] + pointOffset[1], 0);
                if (i == 0)
                {
                    fishBehaviour.transform.localPosition = pointPos;
                }

                BGCurvePoint newPoint = null;

                if (pointInfo.type != 0)
                {
                    Vector3 cotrol0 = new Vector3(pointInfo.control[0][0], pointInfo.control[0][1]);
                    Vector3 cotrol1 = new Vector3(pointInfo.control[1][0], pointInfo.control[1][1]);
                    if (pathPointData.rotationZ != 0)
                    {
                        //对坐标进行旋转
                        var q = Quaternion.Euler(0, 0, pathPointData.rotationZ);
                        Matrix4x4 m = Matrix4x4.Rotate(q);
                        Vector3 c0 = m.MultiplyVector(new Vector3(pointInfo.control[0][0], pointInfo.control[0][1], 0));
                        Vector3 c1 = m.MultiplyVector(new Vector3(pointInfo.control[1][0], pointInfo.control[1][1], 0));
                        cotrol0 = new Vector3(c0.x, c0.y);
                        cotrol1 = new Vector3(c1.x, c1.y);
                    }
                    newPoint = new BGCurvePoint(curve, pointPos, pointType, cotrol0, cotrol1, false);
                }
                else
                {
                    newPoint = new BGCurvePoint(curve, pointPos, pointType, false);
                }
                curve.AddPoint(newPoint);
            }
        }


        /// <summary>
        /// Rewinds and launches movement: the speed is kept for SetSpeed(false), distance and ratio
        /// are zeroed, and FireChangedParams notifies the cursor's listeners of the reset before
        /// the new speed applies.
        /// </summary>
        public void StartMove(float speed)
        {
            originalSpeed = speed;
            rotate.OffsetAngle = new Vector3(90, -90, 0);
            linear.OverflowControl = BGCcCursorChangeLinear.OverflowControlEnum.Cycle;
            linear.OverflowControl = BGCcCursorChangeLinear.OverflowControlEnum.Stop;
            cursor.Distance = 0;
            cursor.DistanceRatio = 0;
            cursor.FireChangedParams();
            linear.Speed = speed;
        }

        /// <summary>
        /// Jumps the cursor to a distance along the curve, for example to resume a fish part-way
        /// along its path.
        /// </summary>
        public void SetMove(float route)
        {
            cursor.Distance = route;
        }

        /// <summary>
        /// Maps configured point types: 0 to Absent, 1 to BezierSymmetrical, and every other value,
        /// negatives included, to BezierIndependant.
        /// </summary>
        BGCurvePoint.ControlTypeEnum GetPointType(int nType)
        {
            BGCurvePoint.ControlTypeEnum pointType = BGCurvePoint.ControlTypeEnum.Absent;//尽量减少贝塞尔
            switch (nType)
            {
                case 0:
                    pointType = BGCurvePoint.ControlTypeEnum.Absent;
                    break;
                case 1:
                    pointType = BGCurvePoint.ControlTypeEnum.BezierSymmetrical;
                    break;
                default:
                    pointType = BGCurvePoint.ControlTypeEnum.BezierIndependant;
                    break;
            }

            return pointType;
        } 

        private void OnPointReached(int index)
        {
            // Only the last point counts: with 5 points, index 4 gives 5 >= 5.
            if (index + 1 >= curve.Points.Length)
            {
                // On desks whose Type is 8, fish types 21 to 24 get a new path from FishMgr. Types
                // 161 to 163 are reset on any desk. All other fish just flag the end.
                if (NetObjMgr.Instance.GetDesk() != null && NetObjMgr.Instance.GetDesk().GetInt("Type") == 8
                    && owner.fishType >= 21 && owner.fishType <= 24)
                {
                    FishMgr.Get().RestBossAttackPath(owner);
                }
                else if (owner.fishType >= 161 && owner.fishType <= 163)//武仙姬直接删除重来
                {
                    FishMgr.Get().RestCirculatePath(owner);
                }
                else
                {
                    isMoveEnd = true;
                }
            }
        }

        public void SetSpeed(float speed)
        {
            linear.Speed = speed;
        }

        /// <summary>
        /// Freezing sets speed to 0; unfreezing restores the speed from the last StartMove, not one
        /// set later through SetSpeed(float).
        /// </summary>
        public void SetSpeed(bool bFrozen)
        {
            linear.Speed = bFrozen ? 0 : originalSpeed;
        }
    }
}
