/*
 * Moves gizmos along a path shape in the path's local space: a line, a circle, a sine wave, or a
 * polygon that can be spline-smoothed and open or closed. A Reset* shape method picks the shape
 * and computes its total length, the dot count and, for polygons, the sampled points and
 * per-segment lengths. ResetMotion stores how a shared offset advances. CalcOffset turns that
 * motion plus each child gizmo's positionOffset into an offset in 0..1, with Follow mode steering
 * toward the touch point, and CalcPosition and CalcAngle map an offset to a point and an angle.
 * Update rebuilds the polygon after MovePoint and lays out guide dots, and
 * CollidesWithPathOnOffset tests a moving circle against the sampled segments.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalneRen
{
    public enum PathTypes
    {
        Line,
        Circle,
        Wave,
        Polygon
    }

    public enum PathMotionTypes
    {
        None,
        Loop,
        PingPong,
        ZigZag,
        Follow,
        Phased,
        Beat
    }

    public class Path : Gizmo
    {
        private PathTypes _pathType;

        /// <summary>
        /// Control points come from ResetPolygon or MovePoint. CalcPosition and collision walk
        /// _points, which is the same array when unsmoothed and the spline samples when smoothed.
        /// </summary>
        private Vector2[] _controlPoints;
        private Vector2[] _points;
        /// <summary>
        /// _lengths[i] is the distance from _points[i] to _points[i + 1]; for polygons they sum to
        /// _length.
        /// </summary>
        private float[] _lengths;
        private bool _smooth;
        private bool _closed;
        /// <summary>
        /// Set by MovePoint and cleared by Update after it reruns CalcLength.
        /// </summary>
        private bool _pointsAreDirty;

        // props

        private float _radius;
        /// <summary>
        /// For Line and Wave this is the horizontal span passed in, for Circle the circumference,
        /// and for Polygon the sum of the segment lengths.
        /// </summary>
        private float _length;

        private float _amplitude;
        /// <summary>
        /// Held in radians across the whole path, because ResetWave multiplies the given value by
        /// 2π.
        /// </summary>
        private float _frequency;
        private float _waveOffset;

        /// <summary>
        /// Start of the motion in offset units; in Follow mode CalcOffset advances it directly on
        /// each call.
        /// </summary>
        private float _motionOffset;
        private PathMotionTypes _motionType;

        private float _motionVelocity;

        // other

        private float _dotsSpacing = 40f;
        private List<Gizmo> _gizmos = new List<Gizmo>();
        private FDrawingSprite _debug;
        private int _nrOfDots;

        public bool showDots;

        public float height;

        /// <summary>
        /// Counts Update calls since Reset; dots are positioned only once this passes 1.
        /// </summary>
        private int _framesActive;

        public Path()
            : base(GizmoTypes.Path)
        {
        }

        /// <summary>
        /// Returns the path to defaults for reuse: it empties the tracked gizmo list, shows dots,
        /// restarts the frame count, and sets Loop motion with zero offset and velocity. The shape
        /// stays as it was until a Reset* shape method runs.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            _gizmos.Clear();
            _pointsAreDirty = false;
            showDots = true;
            height = 0;
            _framesActive = 0;
            ResetMotion(PathMotionTypes.Loop, 0, 0);
        }

        #region New

        /// <summary>
        /// The line spans -length/2 to +length/2 along local x, and CalcLength keeps the given
        /// length unchanged.
        /// </summary>
        public void ResetLine(float posX, float posY, float length)
        {
            SetPosition(posX, posY);
            _pathType = PathTypes.Line;
            _length = length;
            _nrOfDots = (int)(_length / _dotsSpacing);
            AddDebug();
        }

        /// <summary>
        /// The length is the circumference 2πr, so radius 100 gives about 628.3 and 15 dots.
        /// </summary>
        public void ResetCircle(float posX, float posY, float radius)
        {
            SetPosition(posX, posY);
            _pathType = PathTypes.Circle;
            _radius = radius;
            CalcLength();
            _nrOfDots = (int)(_length / _dotsSpacing);
            AddDebug();
        }

        /// <summary>
        /// Frequency is given in whole cycles across the path: 2 becomes 4π, so the sine completes
        /// two cycles as offset goes from 0 to 1. The length stays the horizontal span, not the
        /// curve's arc length.
        /// </summary>
        public void ResetWave(float posX, float posY, float length, float amplitude, float frequency, float waveOffset)
        {
            SetPosition(posX, posY);
            _pathType = PathTypes.Wave;
            _length = length;
            _amplitude = amplitude;
            _frequency = frequency * Mathf.PI * 2;
            _waveOffset = waveOffset;
            CalcLength();
            _nrOfDots = (int)(_length / _dotsSpacing);
            AddDebug();
        }

        /// <summary>
        /// Keeps the caller's array as the control points without copying it, so later MovePoint
        /// calls write into that same array.
        /// </summary>
        public void ResetPolygon(float posX, float posY, Vector2[] points, bool smooth)
        {
            SetPosition(posX, posY);
            _pathType = PathTypes.Polygon;
            _controlPoints = points;
            _points = points;
            _smooth = smooth;
            _closed = false;
            CalcLength();
            _nrOfDots = (int)(_length / _dotsSpacing);
            AddDebug();
        }

        /// <summary>
        /// Also marks every tracked child gizmo obsolete.
        /// </summary>
        public override void SetObsolete()
        {
            base.SetObsolete();
            for (int i = 0; i < _gizmos.Count; i++)
            {
                _gizmos[i].SetObsolete();
            }
        }

        public float[] GetArray(params float[] elements)
        {
            return elements;
        }

        /// <summary>
        /// Builds control points pairwise from xs and ys, so ys must be at least as long as xs.
        /// </summary>
        public void ResetPolygon(float posX, float posY, float[] xs, float[] ys, bool smooth, bool closed = false)
        {
            SetPosition(posX, posY);
            _pathType = PathTypes.Polygon;
            Vector2[] points = new Vector2[xs.Length];
            for (int i = 0; i < xs.Length; i++)
            {
                points[i].x = xs[i];
                points[i].y = ys[i];
            }
            _controlPoints = points;
            _points = points;
            _smooth = smooth;
            // The other ResetPolygon overload always makes an open path.
            _closed = closed;
            CalcLength();
            _nrOfDots = (int)(_length / _dotsSpacing);
            AddDebug();
        }



        /// <summary>
        /// Only stores the values; CalcOffset and PositionDots read them on each use.
        /// </summary>
        public void ResetMotion(PathMotionTypes motionType, float motionOffset, float motionVelocity)
        {
            _motionType = motionType;
            _motionOffset = motionOffset;
            _motionVelocity = motionVelocity;
        }

        #endregion

        #region Calculations

        /// <summary>
        /// Fills _length, and for polygons also _points and _lengths. Line and Wave keep the length
        /// set by their Reset method.
        /// </summary>
        private void CalcLength()
        {

            switch (_pathType)
            {
                case PathTypes.Line:

                    break;

                case PathTypes.Circle:

                    _length = (Mathf.PI * 2f) * _radius;

                    break;

                case PathTypes.Wave:

                    break;

                case PathTypes.Polygon:

                    // calc spline
                    if (_smooth)
                    {
                        if (_closed)
                        {
                            CalcSplineClosed();
                        }
                        else
                        {
                            CalcSpline();
                        }
                    }
                    else
                    {
                        _points = _controlPoints;
                    }

                    // calc total and partial lengths
                    _length = 0f;
                    // Allocates one length per consecutive pair of points; an empty point array
                    // gives a negative size and throws.
                    _lengths = new float[_points.Length - 1];
                    for (int i = 0; i < _points.Length - 1; i++)
                    {
                        Vector2 p1 = _points[i];
                        Vector2 p2 = _points[i + 1];
                        _lengths[i] = NMMath.calcDistance(p1.x, p1.y, p2.x, p2.y);
                        _length += _lengths[i];
                    }

                    break;
            }
        }

        /// <summary>
        /// Evaluates a + b·u + c·u² + d·u³ in Horner form and truncates the result to a whole
        /// number, so sampled spline points lie on integer coordinates.
        /// </summary>
        private int EvalCubic(float a, float b, float c, float d, float u)
        {
            return (int)(((d * u + c) * u + b) * u + a);
        }

        /// <summary>
        /// Builds a natural cubic spline through open control points and needs at least two of
        /// them. For each axis it solves a tridiagonal system for the tangent at every control
        /// point, builds one cubic per segment, then samples it. With 4 control points there are 3
        /// cubics and 3·3 + 1 = 10 sampled points.
        /// </summary>
        private void CalcSpline()
        {
            int nrOfInterpolations = 3;
            int nrOfCubics = _controlPoints.Length - 1;
            Cubics[] cubicsX = new Cubics[_controlPoints.Length - 1];
            Cubics[] cubicsY = new Cubics[_controlPoints.Length - 1];
            float[] g = new float[_controlPoints.Length];
            _points = new Vector2[nrOfCubics * nrOfInterpolations + 1];

            // x
            float[] fTemp = new float[_controlPoints.Length + 1];
            // These are the forward-sweep factors of the tridiagonal solve: the end rows have 2 on
            // the diagonal and the inner rows have 4, as a natural spline requires.
            fTemp[0] = 1f / 2f;
            for (int i = 1; i < nrOfCubics; i++)
            {
                fTemp[i] = 1f / (4f - fTemp[i - 1]);
            }

            fTemp[nrOfCubics] = 1f / (2f - fTemp[nrOfCubics - 1]);
            float[] Dx = new float[_controlPoints.Length + 1];

            Dx[0] = 3f * (_controlPoints[1].x - _controlPoints[0].x) * fTemp[0];
            for (int i = 1; i < nrOfCubics; i++)
            {
                Dx[i] = (3f * (_controlPoints[i + 1].x - _controlPoints[i - 1].x) - Dx[i - 1]) * fTemp[i];
            }

            Dx[nrOfCubics] = (3f * (_controlPoints[nrOfCubics].x - _controlPoints[nrOfCubics - 1].x) - Dx[nrOfCubics - 1]) * fTemp[nrOfCubics];
            g[nrOfCubics] = Dx[nrOfCubics];
            // Back substitution gives g[i], the tangent at control point i.
            for (int i = nrOfCubics - 1; i >= 0; i--)
            {
                g[i] = Dx[i] - fTemp[i] * g[i + 1];
            }

            // Hermite form: each cubic starts at point i with slope g[i] and ends at point i + 1
            // with slope g[i + 1].
            for (int i = 0; i < nrOfCubics; i++)
            {
                cubicsX[i].a = _controlPoints[i].x;
                cubicsX[i].b = g[i];
                cubicsX[i].c = 3f * (_controlPoints[i + 1].x - _controlPoints[i].x) - 2f * g[i] - g[i + 1];
                cubicsX[i].d = 2f * (_controlPoints[i].x - _controlPoints[i + 1].x) + g[i] + g[i + 1];
            }

            // y
            Dx[0] = 3f * (_controlPoints[1].y - _controlPoints[0].y) * fTemp[0];
            for (int i = 1; i < nrOfCubics; i++)
            {
                Dx[i] = (3f * (_controlPoints[i + 1].y - _controlPoints[i - 1].y) - Dx[i - 1]) * fTemp[i];
            }

            Dx[nrOfCubics] = (3f * (_controlPoints[nrOfCubics].y - _controlPoints[nrOfCubics - 1].y) - Dx[nrOfCubics - 1]) * fTemp[nrOfCubics];
            g[nrOfCubics] = Dx[nrOfCubics];
            for (int i = nrOfCubics - 1; i >= 0; i--)
            {
                g[i] = Dx[i] - fTemp[i] * g[i + 1];
            }

            for (int i = 0; i < nrOfCubics; i++)
            {
                cubicsY[i].a = _controlPoints[i].y;
                cubicsY[i].b = g[i];
                cubicsY[i].c = 3f * (_controlPoints[i + 1].y - _controlPoints[i].y) - 2f * g[i] - g[i + 1];
                cubicsY[i].d = 2f * (_controlPoints[i].y - _controlPoints[i + 1].y) + g[i] + g[i + 1];
            }

            // interpolate
            int fvpCounter = 0;
            _points[fvpCounter].x = EvalCubic(cubicsX[0].a, cubicsX[0].b, cubicsX[0].c, cubicsX[0].d, 0f);
            _points[fvpCounter].y = EvalCubic(cubicsY[0].a, cubicsY[0].b, cubicsY[0].c, cubicsY[0].d, 0f);
            fvpCounter++;
            for (int cubicsCounter = 0; cubicsCounter < nrOfCubics; cubicsCounter++)
            {
                for (int i = 1; i <= nrOfInterpolations; i++)
                {
                    float fX = (float)i / (float)nrOfInterpolations;
                    _points[fvpCounter].x = EvalCubic(cubicsX[cubicsCounter].a, cubicsX[cubicsCounter].b, cubicsX[cubicsCounter].c, cubicsX[cubicsCounter].d, fX);
                    _points[fvpCounter].y = EvalCubic(cubicsY[cubicsCounter].a, cubicsY[cubicsCounter].b, cubicsY[cubicsCounter].c, cubicsY[cubicsCounter].d, fX);
                    fvpCounter++;
                }
            }
        }

        /// <summary>
        /// Builds a periodic cubic spline, where the curve wraps from the last control point back
        /// to the first. The wrap adds corner terms to the tridiagonal system, and g together with
        /// the fTemp2..fTemp4 accumulators carry them through elimination. One cubic is built per
        /// control point, with the last joining point n-1 back to point 0.
        /// </summary>
        private void CalcSplineClosed()
        {
            int nrOfCubics = _controlPoints.Length;
            float[] g = new float[nrOfCubics];
            float[] f = new float[nrOfCubics];
            float[] fTemp = new float[nrOfCubics];
            float[] Dx = new float[nrOfCubics];
            Cubics[] cubicsX = new Cubics[nrOfCubics];
            Cubics[] cubicsY = new Cubics[nrOfCubics];


            //// x/////
            int nrOfInterpolations = 5;
            nrOfCubics = _controlPoints.Length - 1;
            // Sized for 5 samples per segment plus one; segments shorter than 50 units use fewer
            // samples, so the array is cut to the samples taken once they are in.
            _points = new Vector2[nrOfCubics * nrOfInterpolations + nrOfInterpolations];
            float fTemp1, fTemp2, fTemp3, fTemp4;
            int i;
            fTemp[1] = 0.25f;
            fTemp1 = fTemp[1];
            g[1] = fTemp[1];
            Dx[0] = fTemp1 * 3 * (_controlPoints[1].x - _controlPoints[nrOfCubics].x);
            fTemp2 = 4f;
            fTemp3 = 3 * (_controlPoints[0].x - _controlPoints[nrOfCubics - 1].x);
            fTemp4 = 1f;
            for (i = 1; i < nrOfCubics; i++)
            {
                fTemp[i + 1] = fTemp1 = 1 / (4 - fTemp[i]);
                g[i + 1] = -fTemp1 * g[i];
                Dx[i] = fTemp1 * (3 * (_controlPoints[i + 1].x - _controlPoints[i - 1].x) - Dx[i - 1]);
                fTemp2 -= fTemp4 * g[i];
                fTemp3 -= fTemp4 * Dx[i - 1];
                fTemp4 = -fTemp[i] * fTemp4;
            }
            // Folds the wrap-around corner terms into the last equation. Its solution
            // f[nrOfCubics] then feeds each earlier back-substitution step through g.
            fTemp2 -= (fTemp4 + 1) * (fTemp[nrOfCubics] + g[nrOfCubics]);
            Dx[nrOfCubics] = fTemp3 - (fTemp4 + 1) * Dx[nrOfCubics - 1];
            f[nrOfCubics] = Dx[nrOfCubics] / fTemp2;
            f[nrOfCubics - 1] = Dx[nrOfCubics - 1] - (fTemp[nrOfCubics] + g[nrOfCubics]) * f[nrOfCubics];
            for (i = nrOfCubics - 2; i >= 0; i--)
            {
                f[i] = Dx[i] - fTemp[i + 1] * f[i + 1] - g[i + 1] * f[nrOfCubics];
            }
            for (i = 0; i < nrOfCubics; i++)
            {
                cubicsX[i].a = _controlPoints[i].x;
                cubicsX[i].b = f[i];
                cubicsX[i].c = 3 * (_controlPoints[i + 1].x - _controlPoints[i].x) - 2 * f[i] - f[i + 1];
                cubicsX[i].d = 2 * (_controlPoints[i].x - _controlPoints[i + 1].x) + f[i] + f[i + 1];
            }
            // This extra cubic closes the loop from the last control point to control point 0,
            // using f[0] as its end slope.
            cubicsX[nrOfCubics].a = _controlPoints[nrOfCubics].x;
            cubicsX[nrOfCubics].b = f[nrOfCubics];
            cubicsX[nrOfCubics].c = 3 * (_controlPoints[0].x - _controlPoints[nrOfCubics].x) - 2 * f[nrOfCubics] - f[0];
            cubicsX[nrOfCubics].d = 2 * (_controlPoints[nrOfCubics].x - _controlPoints[0].x) + f[nrOfCubics] + f[0];

            //// y/////
            fTemp[1] = 0.25f;
            fTemp1 = fTemp[1];
            g[1] = fTemp[1];
            Dx[0] = fTemp1 * 3 * (_controlPoints[1].y - _controlPoints[nrOfCubics].y);
            fTemp2 = 4;
            fTemp3 = 3 * (_controlPoints[0].y - _controlPoints[nrOfCubics - 1].y);
            fTemp4 = 1;
            for (i = 1; i < nrOfCubics; i++)
            {
                fTemp[i + 1] = fTemp1 = 1 / (4 - fTemp[i]);
                g[i + 1] = -fTemp1 * g[i];
                Dx[i] = fTemp1 * (3 * (_controlPoints[i + 1].y - _controlPoints[i - 1].y) - Dx[i - 1]);
                fTemp2 -= fTemp4 * g[i];
                fTemp3 -= fTemp4 * Dx[i - 1];
                fTemp4 = -fTemp[i] * fTemp4;
            }
            fTemp2 -= (fTemp4 + 1) * (fTemp[nrOfCubics] + g[nrOfCubics]);
            Dx[nrOfCubics] = fTemp3 - (fTemp4 + 1) * Dx[nrOfCubics - 1];
            f[nrOfCubics] = Dx[nrOfCubics] / fTemp2;
            f[nrOfCubics - 1] = Dx[nrOfCubics - 1] - (fTemp[nrOfCubics] + g[nrOfCubics]) * f[nrOfCubics];
            for (i = nrOfCubics - 2; i >= 0; i--)
            {
                f[i] = Dx[i] - fTemp[i + 1] * f[i + 1] - g[i + 1] * f[nrOfCubics];
            }
            for (i = 0; i < nrOfCubics; i++)
            {
                cubicsY[i].a = _controlPoints[i].y;
                cubicsY[i].b = f[i];
                cubicsY[i].c = 3 * (_controlPoints[i + 1].y - _controlPoints[i].y) - 2 * f[i] - f[i + 1];
                cubicsY[i].d = 2 * (_controlPoints[i].y - _controlPoints[i + 1].y) + f[i] + f[i + 1];
            }
            cubicsY[nrOfCubics].a = _controlPoints[nrOfCubics].y;
            cubicsY[nrOfCubics].b = f[nrOfCubics];
            cubicsY[nrOfCubics].c = 3 * (_controlPoints[0].y - _controlPoints[nrOfCubics].y) - 2 * f[nrOfCubics] - f[0];
            cubicsY[nrOfCubics].d = 2 * (_controlPoints[nrOfCubics].y - _controlPoints[0].y) + f[nrOfCubics] + f[0];

            int counter = 0;
            // Loops over all n segments, including the closing one; the modulo indexing makes the
            // last segment end at control point 0.
            for (int cubicsCounter = 0; cubicsCounter < nrOfCubics + 1; cubicsCounter++)
            {
                Vector2 p1 = _controlPoints[(cubicsCounter + 0) % _controlPoints.Length];
                Vector2 p2 = _controlPoints[(cubicsCounter + 1) % _controlPoints.Length];
                float d = NMMath.calcDistance(p1.x, p1.y, p2.x, p2.y);
                // The sample count grows with segment length: 25 units gives Lerp(1, 5, 0.5) = 3
                // samples, 50 or more gives 5, and very short segments give 1.
                int inte = (int)Mathf.Lerp(1, nrOfInterpolations, Mathf.Clamp01(d / 50f));
                for (i = 1; i <= inte; i++)
                {
                    // Samples run from u = 1/inte up to u = 1, so each joint is written once as
                    // the end of the segment before it.
                    float fX = (float)i / (float)inte;
                    _points[counter].x = Mathf.Round(EvalCubic(cubicsX[cubicsCounter].a, cubicsX[cubicsCounter].b, cubicsX[cubicsCounter].c, cubicsX[cubicsCounter].d, fX));
                    _points[counter].y = Mathf.Round(EvalCubic(cubicsY[cubicsCounter].a, cubicsY[cubicsCounter].b, cubicsY[cubicsCounter].c, cubicsY[cubicsCounter].d, fX));
                    counter++;
                }
            }
            System.Array.Resize(ref _points, counter);
            // Overwrites the last sample with the first one, so the polyline ends exactly where it
            // started.
            _points[_points.Length - 1] = _points[0];
        }

        #endregion

        #region Gizmos

        /// <summary>
        /// Ignores null. Otherwise it tracks the gizmo, makes this path its parent and adds it as a
        /// display child, so SetObsolete reaches it.
        /// </summary>
        public void AddGizmo(Gizmo gizmo)
        {
            if (gizmo == null)
                return;

            _gizmos.Add(gizmo);
            gizmo.parent = this;
            AddChild(gizmo);
        }

        public void RemoveGizmo(Gizmo gizmo)
        {
            gizmo.parent = null;
            gizmo.RemoveFromContainer();
            _gizmos.Remove(gizmo);
        }




        #endregion

        #region Misc

        private void AddDebug()
        {
        }

        #endregion

        #region Public

        /// <summary>
        /// Turns the path's motion into one child's offset. In Follow mode it probes positions 0.05
        /// ahead of and behind the current offset, and whichever lies nearer the touch point sets
        /// the direction. Velocity then changes by 5 per unit of monster time toward that side,
        /// clamped to ±0.35 on circles and ±0.55 otherwise. Each call also advances _motionOffset,
        /// so the number of calls per frame changes the speed.
        /// </summary>
        private float CalcOffset(Gizmo gizmo)
        {
            if (_motionType == PathMotionTypes.Follow)
            {
                Vector2 pos1 = CalcPosition(_motionOffset + 0.05f);
                Vector2 pos2 = CalcPosition(_motionOffset - 0.05f);

                Vector2 touch = StageToLocal(Core.touchPos);

                float dist1 = 0;
                float dist2 = 0;

                // On waves only the horizontal distance counts, since offset maps linearly to x.
                // Other shapes compare squared distances, which rank the same way as plain
                // distances.
                if (_pathType == PathTypes.Wave)
                {
                    dist1 = Mathf.Abs(touch.x - pos1.x);
                    dist2 = Mathf.Abs(touch.x - pos2.x);
                }
                else
                {
                    dist1 = NMMath.calcSquaredDistance(pos1.x, pos1.y, touch.x, touch.y);
                    dist2 = NMMath.calcSquaredDistance(pos2.x, pos2.y, touch.x, touch.y);
                }

                float vel = (_pathType == PathTypes.Circle) ? 0.35f : 0.55f;
                if (dist1 < dist2)
                {
                    _motionVelocity += Core.monsterTime * 5;
                    _motionVelocity = Mathf.Min(_motionVelocity, vel);
                }
                else
                {
                    _motionVelocity -= Core.monsterTime * 5;
                    _motionVelocity = Mathf.Max(_motionVelocity, -vel);
                }

                _motionOffset += Core.monsterTime * _motionVelocity;

                // Each gizmo's positionOffset shifts it along the same shared motion, and the sum
                // is reduced modulo 1.
                return RXMath.Mod(_motionOffset + gizmo.positionOffset, 1f);
            }
            else
            {
                // Other motion types take their base value from CalcValue over the range 0 to 1,
                // using the stored velocity, offset and type.
                float t = CalcValue(0f, 1f, _motionVelocity, _motionOffset, _motionType) + gizmo.positionOffset;
                return RXMath.Mod(t, 1f);
            }
        }

        /// <summary>
        /// Maps an offset to a local point. Line and Wave map 0..1 linearly onto x from -length/2
        /// to +length/2. Circle turns the offset into an angle, so 0.25 gives (0, radius).
        /// </summary>
        public Vector2 CalcPosition(float offset)
        {
            switch (_pathType)
            {
                case PathTypes.Line:

                    float x = NMMath.Lerp(-_length * 0.5f, _length * 0.5f, offset);
                    return new Vector2(x, 0f);

                case PathTypes.Circle:

                    float k = offset * Mathf.PI * 2;
                    return new Vector2(Mathf.Cos(k) * _radius, Mathf.Sin(k) * _radius);

                case PathTypes.Wave:

                    float xx = NMMath.Lerp(-_length * 0.5f, _length * 0.5f, offset);
                    return new Vector2(xx, Mathf.Sin(offset * _frequency + _waveOffset) * _amplitude);

                case PathTypes.Polygon:

                    //find length and it's point
                    float ss = RXMath.Mod(offset, 1f) * _length;
                    int pointIdx = 0;
                    while (ss > _lengths[pointIdx])
                    {
                        ss -= _lengths[pointIdx++];
                    }
                    float x1 = _points[pointIdx].x;
                    float y1 = _points[pointIdx].y;
                    float x2 = _points[pointIdx + 1].x;
                    float y2 = _points[pointIdx + 1].y;
                    float s = ss / _lengths[pointIdx];
                    return new Vector2(NMMath.Lerp(x1, x2, s), NMMath.Lerp(y1, y2, s));

                default:

                    return GetPosition();
            }

        }

        /// <summary>
        /// Combines the shared motion with the gizmo's offset, then returns the position; in Follow
        /// mode this call also advances the motion.
        /// </summary>
        public Vector2 CalcPosition(Gizmo gizmo)
        {
            float offset = CalcOffset(gizmo);
            return CalcPosition(offset);
        }

        /// <summary>
        /// Returns an angle in degrees. Circle gives -offset·360, Line uses the base rotation
        /// offset, and Wave logs a message and returns 0.
        /// </summary>
        public float CalcAngle(float offset)
        {
            switch (_pathType)
            {
                case PathTypes.Line:

                    return _rotationOffset * 360f;

                case PathTypes.Circle:

                    return -offset * 360f;

                case PathTypes.Wave:

                    Debug.Log("WARNING: CalcAngle for PathTypes.Wave is not suported");

                    break;

                case PathTypes.Polygon:

                    //find length and it's point
                    float ss = offset * _length;
                    int pointIdx = 0;
                    while (ss > _lengths[pointIdx])
                    {
                        ss -= _lengths[pointIdx++];
                    }
                    float x1 = _points[pointIdx].x;
                    float y1 = _points[pointIdx].y;
                    float x2 = _points[pointIdx + 1].x;
                    float y2 = _points[pointIdx + 1].y;
                    // The direction points from the segment's end back to its start, and 90
                    // degrees are subtracted from its angle.
                    Vector2 dir = new Vector2(x1 - x2, y1 - y2);
                    return RXUtils.GetAngle(dir) - 90f;
            }

            return 0f;
        }

        /// <summary>
        /// Places at least one dot. Dots sit 1/n apart in offset, all shifted by the current motion
        /// value, and are converted to stage coordinates for the shared Dots instance. For example,
        /// 5 dots with t = 0.1 land at 0.1, 0.3, 0.5, 0.7 and 0.9.
        /// </summary>
        private void PositionDots()
        {
            int nrOfDots = System.Math.Max(1, _nrOfDots);
            float t = CalcValue(0f, 1f, _motionVelocity, _motionOffset, _motionType);
            for (int i = 0; i < nrOfDots; i++)
            {
                float offs = (float)i / (float)nrOfDots + t;
                offs = RXMath.Mod(offs, 1f);
                Vector2 p = CalcPosition(offs);
                p = LocalToOther(p, stage);
                Dots.instance.PositionDot(p);
            }
        }

        /// <summary>
        /// Converts both stage positions into path space, then checks each sampled segment for
        /// crossing the move from oldPos to pos, or for touching a circle of the given radius at
        /// pos. The first hit sets offset to where that segment starts and returns true; on a miss,
        /// offset is left unchanged.
        /// </summary>
        public bool CollidesWithPathOnOffset(Vector2 pos, Vector2 oldPos, float radius, ref float offset)
        {
            Vector2 posCorrected = OtherToLocal(stage, pos);
            Vector2 oldPosCorrected = OtherToLocal(stage, oldPos);

            for (int i = 0; i < _points.Length - 1; i++)
            {
                Vector2 a = _points[i];
                Vector2 b = _points[i + 1];

                if (NMMath.LinesIntersect(a, b, posCorrected, oldPosCorrected) || NMMath.LineAndCircleIntersect(a, b, posCorrected, radius))
                {
                    offset = GetOffsetOfPoint(i);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the fraction of the total length that lies before point pointIdx, so lengths 30
        /// and 70 give 0.3 for index 1.
        /// </summary>
        public float GetOffsetOfPoint(int pointIdx)
        {
            float dist = 0;
            for (int i = 0; i < pointIdx; i++)
            {
                dist += _lengths[i];
            }
            return dist / _length;
        }

        #endregion

        #region Overrides

        public override void Update()
        {
            base.Update();


            // Recomputes at most once per frame, so several moved points cost a single spline
            // rebuild.
            if (_pointsAreDirty)
            {
                CalcLength();
                AddDebug();
                _pointsAreDirty = false;
            }

            _framesActive++;
            // Needs a stage because dot positions are converted to stage coordinates.
            if (showDots && _framesActive > 1 && !obsolete && _stage != null)
            {
                PositionDots();
            }
        }


        #endregion

        #region Properties

        public float radius
        {
            set { _radius = value; AddDebug(); }
            get { return _radius; }
        }

        public float amplitude
        {
            set { _amplitude = value; AddDebug(); }
            get { return _amplitude; }
        }

        public float frequency
        {
            set { _frequency = value; AddDebug(); }
            get { return _frequency; }
        }

        public float waveOffset
        {
            set { _waveOffset = value; AddDebug(); }
            get { return _waveOffset; }
        }

        public float motionVelocity
        {
            get { return _motionVelocity; }
        }

        public float motionOffset
        {
            set { _motionOffset = value; }
            get { return _motionOffset; }
        }

        public PathMotionTypes motionType
        {
            get { return _motionType; }
        }

        /// <summary>
        /// Writes only the control point; the sampled points and lengths catch up on the next
        /// Update.
        /// </summary>
        public void MovePoint(int idx, Vector2 pos)
        {
            _controlPoints[idx] = pos;
            _pointsAreDirty = true;
        }

        public float length
        {
            set { _length = value; }
            get { return _length; }
        }

        /// <summary>
        /// Returns the sampled points, or for unsmoothed polygons the control point array itself.
        /// </summary>
        public Vector2[] points
        {
            get { return _points; }
        }

        public PathTypes pathType
        {
            get
            {
                return _pathType;
            }
        }

        #endregion
    }
}
