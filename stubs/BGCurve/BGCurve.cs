// Stand-in for BansheeGz BGCurve: a cubic bezier curve component and the math/cursor/translate/rotate components that move an object along it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BansheeGz.BGSpline.Curve
{
    /// <summary>
    /// A curve made of points; between two points runs a cubic bezier segment whose inner control points are the
    /// points' handles (relative to the point; an Absent point has none, so two Absent points give a straight line).
    /// Points are in the curve object's local space.
    /// </summary>
    public class BGCurve : MonoBehaviour
    {
        public enum Mode2DEnum
        {
            XY
        }

        static int nextVersion;

        // Replaced, never changed in place, so a clone made from this component never shares edits with it.
        BGCurvePoint[] points = new BGCurvePoint[0];
        internal int version;

        /// <summary>Recorded only: XY, the one mode, is always on (AddPoint flattens z).</summary>
        public Mode2DEnum Mode2D { get; set; }

        public BGCurvePoint[] Points
        {
            get { return points; }
        }

        public int PointsCount
        {
            get { return points.Length; }
        }

        public void Clear()
        {
            points = new BGCurvePoint[0];
            version = ++nextVersion;
        }

        public BGCurvePoint AddPoint(BGCurvePoint point)
        {
            point.PositionLocal.z = 0;
            point.ControlFirstLocal.z = 0;
            point.ControlSecondLocal.z = 0;
            BGCurvePoint[] more = new BGCurvePoint[points.Length + 1];
            Array.Copy(points, more, points.Length);
            more[points.Length] = point;
            points = more;
            version = ++nextVersion;
            return point;
        }
    }

    [Serializable]
    public class BGCurvePoint
    {
        public enum ControlTypeEnum
        {
            Absent,
            BezierSymmetrical,
            BezierIndependant
        }

        public ControlTypeEnum ControlType;
        public Vector3 PositionLocal;
        /// <summary>Handles relative to the point: the first towards the previous point, the second towards the next.</summary>
        public Vector3 ControlFirstLocal;
        public Vector3 ControlSecondLocal;

        /// <summary>Only local coordinates (useWorldCoordinates false) are supported.</summary>
        public BGCurvePoint(BGCurve curve, Vector3 position, ControlTypeEnum controlType, Vector3 controlFirst, Vector3 controlSecond, bool useWorldCoordinates)
        {
            if (useWorldCoordinates)
            {
                throw new NotSupportedException("BGCurvePoint: world coordinates are not supported by this stand-in");
            }
            PositionLocal = position;
            ControlType = controlType;
            ControlFirstLocal = controlFirst;
            ControlSecondLocal = controlSecond;
        }

        public BGCurvePoint(BGCurve curve, Vector3 position, ControlTypeEnum controlType, bool useWorldCoordinates)
            : this(curve, position, controlType, Vector3.zero, Vector3.zero, useWorldCoordinates)
        {
        }
    }

    public class BGCurveBaseMath
    {
        [Flags]
        public enum Fields
        {
            PositionAndTangent = 3
        }
    }

    /// <summary>Base of the curve components; they work with the BGCurve on the same GameObject.</summary>
    public abstract class BGCc : MonoBehaviour
    {
        public BGCurve Curve
        {
            get { return GetComponent<BGCurve>(); }
        }

        /// <summary>Tells the components that follow this one that its parameters changed.</summary>
        public virtual void FireChangedParams()
        {
        }
    }
}

namespace BansheeGz.BGSpline.Components
{
    using BansheeGz.BGSpline.Curve;

    /// <summary>Length, position and tangent along the curve by distance (arc length found by sampling each segment).</summary>
    public class BGCcMath : BGCc
    {
        const int Samples = 32;

        int builtVersion = -1;
        Vector3[] segmentControls = new Vector3[0]; // 4 per segment
        float[] lengths = new float[] { 0 };        // cumulative length at each sample

        /// <summary>Recorded only: position and tangent are always available.</summary>
        public BGCurveBaseMath.Fields Fields { get; set; }

        public float GetDistance()
        {
            Build();
            return lengths[lengths.Length - 1];
        }

        /// <summary>Distance from the start to point i.</summary>
        public float GetDistanceOfPoint(int i)
        {
            Build();
            return lengths[Math.Min(i * Samples, lengths.Length - 1)];
        }

        /// <summary>World position at that distance (clamped to the curve).</summary>
        public Vector3 CalcPositionByDistance(float distance)
        {
            int segment;
            float t;
            if (!Locate(distance, out segment, out t))
            {
                BGCurvePoint[] points = Curve.Points;
                return points.Length == 0 ? transform.position : transform.TransformPoint(points[0].PositionLocal);
            }
            return transform.TransformPoint(Bezier(segment, t));
        }

        /// <summary>Normalized world tangent at that distance (zero for a curve without length).</summary>
        public Vector3 CalcTangentByDistance(float distance)
        {
            int segment;
            float t;
            if (!Locate(distance, out segment, out t))
            {
                return Vector3.zero;
            }
            Vector3 p0 = segmentControls[segment * 4], p1 = segmentControls[segment * 4 + 1], p2 = segmentControls[segment * 4 + 2], p3 = segmentControls[segment * 4 + 3];
            float u = 1 - t;
            Vector3 d = 3 * u * u * (p1 - p0) + 6 * u * t * (p2 - p1) + 3 * t * t * (p3 - p2);
            if (d.magnitude < 1e-6f)
            {
                d = p3 - p0;
            }
            return (transform.rotation * d).normalized;
        }

        void Build()
        {
            BGCurve curve = Curve;
            if (curve.version == builtVersion)
            {
                return;
            }
            builtVersion = curve.version;
            BGCurvePoint[] points = curve.Points;
            int segments = Math.Max(0, points.Length - 1);
            segmentControls = new Vector3[segments * 4];
            lengths = new float[segments * Samples + 1];
            for (int s = 0; s < segments; s++)
            {
                BGCurvePoint a = points[s], b = points[s + 1];
                Vector3 p0 = a.PositionLocal, p3 = b.PositionLocal;
                Vector3 p1 = a.ControlType == BGCurvePoint.ControlTypeEnum.Absent ? p0 : p0 + a.ControlSecondLocal;
                Vector3 p2 = b.ControlType == BGCurvePoint.ControlTypeEnum.Absent ? p3 : p3 + b.ControlFirstLocal;
                if (a.ControlType == BGCurvePoint.ControlTypeEnum.Absent && b.ControlType == BGCurvePoint.ControlTypeEnum.Absent)
                {
                    // A straight segment, parameterised evenly.
                    p1 = p0 + (p3 - p0) / 3f;
                    p2 = p0 + (p3 - p0) * (2f / 3f);
                }
                segmentControls[s * 4] = p0;
                segmentControls[s * 4 + 1] = p1;
                segmentControls[s * 4 + 2] = p2;
                segmentControls[s * 4 + 3] = p3;
                Vector3 previous = p0;
                for (int k = 1; k <= Samples; k++)
                {
                    Vector3 p = Bezier(s, (float)k / Samples);
                    lengths[s * Samples + k] = lengths[s * Samples + k - 1] + (p - previous).magnitude;
                    previous = p;
                }
            }
        }

        Vector3 Bezier(int segment, float t)
        {
            float u = 1 - t;
            return u * u * u * segmentControls[segment * 4] + 3 * u * u * t * segmentControls[segment * 4 + 1]
                + 3 * u * t * t * segmentControls[segment * 4 + 2] + t * t * t * segmentControls[segment * 4 + 3];
        }

        // Finds the segment and its bezier parameter at a distance; false when the curve has no segment.
        bool Locate(float distance, out int segment, out float t)
        {
            Build();
            segment = 0;
            t = 0;
            if (lengths.Length < 2)
            {
                return false;
            }
            float total = lengths[lengths.Length - 1];
            distance = Mathf.Clamp(distance, 0, total);
            int hi = Array.BinarySearch(lengths, distance);
            if (hi < 0)
            {
                hi = ~hi;
            }
            hi = Math.Max(1, Math.Min(hi, lengths.Length - 1));
            int lo = hi - 1;
            float span = lengths[hi] - lengths[lo];
            float f = span > 0 ? (distance - lengths[lo]) / span : 0;
            segment = lo / Samples;
            t = (lo - segment * Samples + f) / Samples;
            return true;
        }
    }

    /// <summary>A position on the curve, as a distance from its start.</summary>
    public class BGCcCursor : BGCc
    {
        float distance;

        /// <summary>Clamped to [0, curve length]; a change makes the translate/rotate components follow at once.</summary>
        public float Distance
        {
            get { return distance; }
            set
            {
                BGCcMath math = GetComponent<BGCcMath>();
                float clamped = Mathf.Clamp(value, 0, math != null ? math.GetDistance() : 0);
                if (clamped != distance)
                {
                    distance = clamped;
                    FireChangedParams();
                }
            }
        }

        public float DistanceRatio
        {
            get
            {
                float length = GetComponent<BGCcMath>().GetDistance();
                return length > 0 ? distance / length : 0;
            }
            set { Distance = value * GetComponent<BGCcMath>().GetDistance(); }
        }

        public Vector3 CalculatePosition()
        {
            return GetComponent<BGCcMath>().CalcPositionByDistance(distance);
        }

        public Vector3 CalculateTangent()
        {
            return GetComponent<BGCcMath>().CalcTangentByDistance(distance);
        }

        /// <summary>Makes the translate and rotate components on this object apply the cursor now.</summary>
        public override void FireChangedParams()
        {
            BGCcCursorObjectTranslate translate = GetComponent<BGCcCursorObjectTranslate>();
            if (translate != null)
            {
                translate.Apply();
            }
            BGCcCursorObjectRotate rotate = GetComponent<BGCcCursorObjectRotate>();
            if (rotate != null)
            {
                rotate.Apply();
            }
        }
    }

    /// <summary>Moves the cursor by Speed units per second each Update and reports the points it passes.</summary>
    public class BGCcCursorChangeLinear : BGCc
    {
        public enum OverflowControlEnum
        {
            Cycle,
            Stop
        }

        OverflowControlEnum overflowControl;
        Action<int> pointReached;

        public float Speed { get; set; } = 5;

        /// <summary>Set when the cursor stops at an end (OverflowControl Stop); cleared when OverflowControl changes.</summary>
        public bool Stopped { get; private set; }

        public OverflowControlEnum OverflowControl
        {
            get { return overflowControl; }
            set
            {
                if (value != overflowControl)
                {
                    Stopped = false;
                }
                overflowControl = value;
            }
        }

        /// <summary>The handler gets the index of every point the cursor passes, the end point included when it stops there.</summary>
        public void AddPointReached(Action<int> handler)
        {
            pointReached += handler;
        }

        void Update()
        {
            BGCurve curve = GetComponent<BGCurve>();
            BGCcMath math = GetComponent<BGCcMath>();
            BGCcCursor cursor = GetComponent<BGCcCursor>();
            if (Stopped || Speed == 0 || curve == null || math == null || cursor == null || curve.PointsCount == 0)
            {
                return;
            }
            float length = math.GetDistance();
            float from = cursor.Distance;
            float to = from + Speed * Time.deltaTime;
            bool forward = Speed > 0;
            List<int> reached = new List<int>();
            Passed(math, curve.PointsCount, from, Mathf.Clamp(to, 0, length), reached);
            if (forward ? to >= length : to <= 0)
            {
                int end = forward ? curve.PointsCount - 1 : 0;
                if (overflowControl == OverflowControlEnum.Stop)
                {
                    if (!reached.Contains(end))
                    {
                        reached.Add(end);
                    }
                    to = forward ? length : 0;
                    Stopped = true;
                }
                else if (overflowControl == OverflowControlEnum.Cycle)
                {
                    to = length > 0 ? (forward ? to - length : to + length) % length : 0;
                    Passed(math, curve.PointsCount, forward ? -1 : length + 1, to, reached);
                }
            }
            cursor.Distance = to;
            if (pointReached != null)
            {
                foreach (int i in reached)
                {
                    pointReached(i);
                }
            }
        }

        // Adds the points after 'from' up to and including 'to', in the order of travel.
        static void Passed(BGCcMath math, int count, float from, float to, List<int> list)
        {
            for (int n = 0; n < count; n++)
            {
                int i = to >= from ? n : count - 1 - n;
                float d = math.GetDistanceOfPoint(i);
                if (to >= from ? d > from && d <= to : d < from && d >= to)
                {
                    list.Add(i);
                }
            }
        }
    }

    /// <summary>Puts ObjectToManipulate at the cursor's world position whenever the cursor changes.</summary>
    public class BGCcCursorObjectTranslate : BGCc
    {
        public Transform ObjectToManipulate { get; set; }

        internal void Apply()
        {
            if (ObjectToManipulate != null)
            {
                ObjectToManipulate.position = GetComponent<BGCcCursor>().CalculatePosition();
            }
        }
    }

    /// <summary>
    /// Turns ObjectToManipulate, whenever the cursor changes, to LookRotation(tangent, UpCustom) * Euler(OffsetAngle)
    /// (UpMode WorldCustom, the only mode, is recorded only).
    /// </summary>
    public class BGCcCursorObjectRotate : BGCc
    {
        public enum RotationUpEnum
        {
            WorldCustom
        }

        public Transform ObjectToManipulate { get; set; }
        public RotationUpEnum UpMode { get; set; }
        public Vector3 UpCustom { get; set; } = Vector3.up;
        public Vector3 OffsetAngle { get; set; }

        internal void Apply()
        {
            if (ObjectToManipulate == null)
            {
                return;
            }
            Vector3 tangent = GetComponent<BGCcCursor>().CalculateTangent();
            if (tangent == Vector3.zero)
            {
                return;
            }
            ObjectToManipulate.rotation = Quaternion.LookRotation(tangent, UpCustom) * Quaternion.Euler(OffsetAngle);
        }
    }
}
