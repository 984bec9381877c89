/*
 * Checks the TrajectoryPlanning routines by geometry rather than by fixed tables.
 * GetInterpolationCurve turns key points into evenly stepped XYZ curves (a line, an arc, a spline,
 * a fitted circle, a helix or an evolvent), StraightTrajectory_5Axis turns XYZABC poses into
 * motion data with a speed per record, and GenerateMotionData turns a list of poses into axis
 * values. Results come back through ref arrays and an int status: 1 on success, -1 for refused
 * input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garretor.Motion.TrajectoryPlannings;
using Xunit;
using static Garretor.Motion.TrajectoryPlannings.TrajectoryPlanning;

namespace Garretor.Motion.Trajectory.Planning.Tests
{
    public class TrajectoryPlanningTests
    {
        /// <summary>
        /// Euclidean distance, used to check radii, step lengths and how close a curve comes to a
        /// key point.
        /// </summary>
        private static double Dist(XYZ p, XYZ q)
        {
            return Math.Sqrt(Math.Pow(p.X - q.X, 2) + Math.Pow(p.Y - q.Y, 2) + Math.Pow(p.Z - q.Z, 2));
        }

        /// <summary>
        /// Builds the straight-line input with the given step and an angle step of 1, runs
        /// StraightTrajectory_5Axis and passes its status out through result. motionData starts
        /// null and is filled by the ref call.
        /// </summary>
        private static XYZABC[] Straight5Axis(double deta_len, out int result, params XYZABC[] points)
        {
            var input = new InputParamForStraightLine();
            input.points = points;
            input.deta_len = deta_len;
            input.deta_deg = 1;
            XYZABC[] motionData = null;
            result = StraightTrajectory_5Axis(input, ref motionData);
            return motionData;
        }

        [Fact]
        public void TwoPointsGiveALineAtTheStep()
        {
            XYZ[] output = null;
            // From (0,0,0) to (10,0,0) at step 1 the line takes 10 steps, so there are 11 points
            // whose X equals their index.
            Assert.Equal(1, GetInterpolationCurve(new[] { new XYZ(0, 0, 0), new XYZ(10, 0, 0) }, 1, ref output));
            Assert.Equal(11, output.Length);
            for (int i = 0; i < output.Length; i++)
            {
                Assert.Equal(i, output[i].X, 9);
                Assert.Equal(0, output[i].Y, 9);
            }
        }

        [Fact]
        public void ThreePointsGiveAnArcOrALineWhenCollinear()
        {
            XYZ[] output = null;
            // The three points lie on a circle of radius 10 about the origin, and the arc through
            // them is the upper half, about 31.4 long. It gives 31 points, all at radius 10, none
            // below y = 0, ending at (-10,0,0).
            Assert.Equal(1, GetInterpolationCurve(new[] { new XYZ(10, 0, 0), new XYZ(0, 10, 0), new XYZ(-10, 0, 0) }, 1, ref output));
            Assert.Equal(31, output.Length);
            Assert.All(output, p => Assert.Equal(10, Dist(p, new XYZ(0, 0, 0)), 6));
            Assert.True(output.All(p => p.Y >= -1e-9));
            Assert.Equal(-10, output.Last().X, 9);

            // Three collinear points give no circle, so the result is the 11-point line from 0 to
            // 10.
            Assert.Equal(1, GetInterpolationCurve(new[] { new XYZ(0, 0, 0), new XYZ(5, 0, 0), new XYZ(10, 0, 0) }, 1, ref output));
            Assert.Equal(11, output.Length);
            Assert.All(output, p => Assert.Equal(0, p.Y, 9));
        }

        [Fact]
        public void FourPointsGiveASplineThroughTheKeyPoints()
        {
            var keys = new[] { new XYZ(0, 0, 0), new XYZ(10, 5, 0), new XYZ(20, 0, 0), new XYZ(30, 5, 0) };
            XYZ[] output = null;
            // A copy is passed so keys stays as written for the assertions that follow, whatever
            // the call does with its argument.
            Assert.Equal(1, GetInterpolationCurve((XYZ[])keys.Clone(), 1, ref output));
            Assert.Equal(34, output.Length);
            // Every key point has an output point within 1e-6 of it, so the spline passes through
            // each of them.
            Assert.All(keys, k => Assert.Equal(0, output.Min(p => Dist(p, k)), 6));
            for (int i = 1; i < output.Length; i++)
            {
                // Steps that end on a key point are left out; every other step is 1 long to two
                // decimals.
                if (keys.All(k => Dist(output[i], k) > 1e-6))
                {
                    Assert.Equal(1, Dist(output[i], output[i - 1]), 2);
                }
            }

            XYZ[] repeated = null;
            // Listing a key point twice gives exactly the same curve as listing it once.
            Assert.Equal(1, GetInterpolationCurve(new[] { keys[0], keys[1], keys[1], keys[2], keys[3] }, 1, ref repeated));
            Assert.Equal(output, repeated);
        }

        [Fact]
        public void OneDistinctPointIsRefused()
        {
            XYZ[] output = null;
            // Two equal points count as one distinct point, so the status is -1 and output stays
            // null. The helix overload refuses them too.
            Assert.Equal(-1, GetInterpolationCurve(new[] { new XYZ(1, 1, 1), new XYZ(1, 1, 1) }, 1, ref output));
            Assert.Null(output);
            Assert.Equal(-1, GetInterpolationCurve(new[] { new XYZ(1, 1, 1), new XYZ(1, 1, 1) }, new XYZ(0, 0, 0), 1, ref output, CurveType.Helix));
        }

        [Fact]
        public void FittedCircleLiesOnTheCircleThroughThePoints()
        {
            var points = new[] { new XYZ(10, 0, 5), new XYZ(0, 10, 5), new XYZ(-10, 0, 5), new XYZ(0, -10, 5) };
            XYZ[] output = null;
            // The four points lie on a circle of radius 10 about (0,0,5) in the plane z = 5. The
            // fitted circle comes back as 61 points, each at radius 10, and it ends where it
            // starts.
            Assert.Equal(1, GetInterpolationCurve(points, new XYZ(), 1, ref output, CurveType.CircleFitting));
            Assert.Equal(61, output.Length);
            Assert.All(output, p => Assert.Equal(10, Dist(p, new XYZ(0, 0, 5)), 6));
            Assert.Equal(0, Dist(output.First(), output.Last()), 9);

            // the same circle in a plane tilted about the y axis
            var tilted = points.Select(p => new XYZ(p.X / Math.Sqrt(2), p.Y, 5 - p.X / Math.Sqrt(2))).ToArray();
            // The tilt keeps each point 10 from (0,0,5): (10,0,5) becomes about (7.07,0,-2.07), an
            // offset of 7.07 in X and -7.07 in Z, and sqrt(50+50) = 10.
            Assert.Equal(1, GetInterpolationCurve(tilted, new XYZ(), 1, ref output, CurveType.CircleFitting));
            Assert.All(output, p => Assert.Equal(10, Dist(p, new XYZ(0, 0, 5)), 6));

            // Two points are not enough to fit a circle.
            Assert.Equal(-1, GetInterpolationCurve(points.Take(2).ToArray(), new XYZ(), 1, ref output, CurveType.CircleFitting));
        }

        [Fact]
        public void HelixRunsFromStartToEndWithRadiusAndHeightGrowingTogether()
        {
            XYZ[] output = null;
            // About the origin, the start (5,0,0) has radius 5 at height 0 and the end (0,10,10)
            // has radius 10 at height 10, so every point has radius 5 + z/2. With the default
            // direction the first step goes toward negative y, and the curve needs 39 points.
            Assert.Equal(1, GetInterpolationCurve(new[] { new XYZ(5, 0, 0), new XYZ(0, 10, 10) }, new XYZ(0, 0, 0), 1, ref output, CurveType.Helix));
            Assert.Equal(39, output.Length);
            Assert.Equal(0, Dist(output.First(), new XYZ(5, 0, 0)), 4);
            Assert.Equal(0, Dist(output.Last(), new XYZ(0, 10, 10)), 4);
            Assert.All(output, p => Assert.Equal(5 + p.Z / 2, Math.Sqrt(p.X * p.X + p.Y * p.Y), 3));
            Assert.True(output[1].Y < 0);

            // Counter-clockwise, the first step goes toward positive y and the curve takes only 18
            // points.
            Assert.Equal(1, GetInterpolationCurve(new[] { new XYZ(5, 0, 0), new XYZ(0, 10, 10) }, new XYZ(0, 0, 0), 1, ref output, CurveType.Helix, 1, RotationDirection.CounterClockwise));
            Assert.Equal(18, output.Length);
            Assert.True(output[1].Y > 0);

            // Going down to z = -10, the radius still grows from 5 to 10, so it is 5 - z/2.
            Assert.Equal(1, GetInterpolationCurve(new[] { new XYZ(5, 0, 0), new XYZ(0, 10, -10) }, new XYZ(0, 0, 0), 1, ref output, CurveType.Helix));
            Assert.All(output, p => Assert.Equal(5 - p.Z / 2, Math.Sqrt(p.X * p.X + p.Y * p.Y), 3));

            // equal radii: a cylindrical helix
            Assert.Equal(1, GetInterpolationCurve(new[] { new XYZ(5, 0, 0), new XYZ(0, 5, 10) }, new XYZ(0, 0, 0), 1, ref output, CurveType.Helix));
            // Each step before the final one is 1 long to two decimals.
            Assert.All(output, p => Assert.Equal(5, Math.Sqrt(p.X * p.X + p.Y * p.Y), 6));
            for (int i = 1; i < output.Length - 1; i++)
            {
                Assert.Equal(1, Dist(output[i], output[i - 1]), 2);
            }

            // from the centre: it spirals out to the end point and no further
            foreach (int turns in new[] { 1, 2 })
            {
                // Starting at the centre, with one turn or two, the last point is within 1 of
                // (10,0,10), and no point is farther from the centre than the end point, at
                // sqrt(100+100).
                Assert.Equal(1, GetInterpolationCurve(new[] { new XYZ(0, 0, 0), new XYZ(10, 0, 10) }, new XYZ(0, 0, 0), 1, ref output, CurveType.Helix, turns));
                Assert.InRange(Dist(output.Last(), new XYZ(10, 0, 10)), 0, 1);
                Assert.All(output, p => Assert.InRange(Dist(p, new XYZ(0, 0, 0)), 0, Math.Sqrt(200) + 1e-9));
            }
        }

        [Fact]
        public void EvolventUnwindsFromTheBaseCircleByArcLength()
        {
            XYZ[] output = null;
            // With a base radius of 5 about the origin, point i lies sqrt(25+10i) from the centre.
            // That is the distance of a circle involute after arc length i, since the unwound
            // tangent length squared is 2·5·i. So i = 0 gives 5 and i = 20 gives 15, all in z = 0.
            Assert.Equal(1, GetInterpolationCurve(new[] { new XYZ(5, 0, 0), new XYZ(0, 20, 0) }, new XYZ(0, 0, 0), 1, ref output, CurveType.Evolvent, 1, RotationDirection.CounterClockwise));
            Assert.Equal(21, output.Length);
            for (int i = 0; i < output.Length; i++)
            {
                Assert.Equal(Math.Sqrt(25 + 10 * i), Dist(output[i], new XYZ(0, 0, 0)), 3);
                Assert.Equal(0, output[i].Z, 9);
            }
            // Counter-clockwise, the curve leaves toward positive y and also ends with positive y.
            Assert.True(output[1].Y > 0 && output.Last().Y > 0);

            // clockwise it turns the other way, three quarters of a turn to the same side
            Assert.Equal(1, GetInterpolationCurve(new[] { new XYZ(5, 0, 0), new XYZ(0, 20, 0) }, new XYZ(0, 0, 0), 1, ref output, CurveType.Evolvent, 1, RotationDirection.Clockwise));
            Assert.True(output[1].Y < 0 && output.Last().Y > 0);

            // closed: then a full circle about the centre at the end radius, at the same step
            var centre = new XYZ(100, 0, 0);
            Assert.Equal(1, GetInterpolationCurve(new[] { new XYZ(105, 0, 0), new XYZ(100, 20, 0) }, centre, 1, ref output, CurveType.Evolvent, 1, RotationDirection.CounterClockwise, true));
            // The radius is read from output[20]. A radius of 15 gives a circumference of 2π·15 ≈
            // 94.2, which fits the 94 or 95 extra points at step 1.
            double radius = Dist(output[20], centre);
            Assert.InRange(output.Length - 21, 94, 95);
            // Index 21 and the step onto it are not checked. From 22 on, every point is at that
            // radius and 1 from the one before.
            for (int i = 22; i < output.Length; i++)
            {
                Assert.Equal(radius, Dist(output[i], centre), 6);
                Assert.Equal(1, Dist(output[i], output[i - 1]), 2);
            }
        }

        [Fact]
        public void Straight5AxisGivesMotionDataFromStartToEnd()
        {
            // A move of 10 with B going from 10 to 30 at step 1 gives 12 records. X never goes
            // back, B rises at every record, and from the third record on every speed is positive
            // and finite.
            var motionData = Straight5Axis(1, out int result, new XYZABC(0, 0, 0, 0, 10, 0), new XYZABC(10, 0, 0, 0, 30, 0));
            Assert.Equal(1, result);
            Assert.Equal(12, motionData.Length);
            Assert.Equal(10, motionData.Last().X, 9);
            Assert.Equal(30, motionData.Last().B, 9);
            for (int i = 1; i < motionData.Length; i++)
            {
                Assert.True(motionData[i].X >= motionData[i - 1].X);
                Assert.True(motionData[i].B > motionData[i - 1].B);
            }
            Assert.True(motionData.Skip(2).All(p => p.velocityOf_5Axis > 0 && !double.IsInfinity(p.velocityOf_5Axis)));
        }

        [Fact]
        public void Straight5AxisTooShortToReachTheSpeedRisesAndFalls()
        {
            // A move of 0.15 at step 0.01 gives 16 records whose peak speed is between 0.8 and
            // 0.9. Speeds rise at each record from index 3 through 9.
            var motionData = Straight5Axis(0.01, out int result, new XYZABC(0, 0, 0, 0, 0, 0), new XYZABC(0.15, 0, 0, 0, 0, 0));
            Assert.Equal(1, result);
            Assert.Equal(16, motionData.Length);
            var speeds = motionData.Select(p => p.velocityOf_5Axis).ToArray();
            Assert.InRange(speeds.Skip(2).Max(), 0.8, 0.9);
            for (int i = 3; i <= 9; i++)
            {
                Assert.True(speeds[i] > speeds[i - 1]);
            }
            // equal acceleration and deceleration from rest to rest: the fall mirrors the rise
            for (int i = 4; i <= 9; i++)
            {
                // Index i pairs with 19 - i, so 4 pairs with 15 and 9 with 10; 15 is the last of
                // the 16 records.
                Assert.Equal(speeds[i], speeds[19 - i], 6);
            }
        }

        [Fact]
        public void Straight5AxisTurnsTheToolBeforeAndAfterTheLine()
        {
            var start = new XYZABC(0, 0, 0, 0, 10, 0);
            var end = new XYZABC(3, 0, 0, 0, 30, 0);
            // The first set moves to X 3 at B 10 and then turns to B 30 in place. The second turns
            // to B 20 at the start, moves to (3,0,0) at B 30, then turns to B 40. Both must end at
            // X 3 with the last key point's B, and neither X nor B may fall.
            foreach (var points in new[] { new[] { start, new XYZABC(3, 0, 0, 0, 10, 0), end }, new[] { start, new XYZABC(0, 0, 0, 0, 20, 0), end, new XYZABC(3, 0, 0, 0, 40, 0) } })
            {
                var motionData = Straight5Axis(1, out int result, points);
                Assert.Equal(1, result);
                Assert.Equal(3, motionData.Last().X, 9);
                Assert.Equal(points.Last().B, motionData.Last().B, 9);
                for (int i = 1; i < motionData.Length; i++)
                {
                    Assert.True(motionData[i].X >= motionData[i - 1].X && motionData[i].B >= motionData[i - 1].B);
                }
            }

            // a turn between two lines
            Straight5Axis(1, out int again, start, new XYZABC(3, 0, 0, 0, 10, 0), end, new XYZABC(6, 0, 0, 0, 30, 0));
            Assert.Equal(1, again);
        }

        [Fact]
        public void Straight5AxisKeepsTheOrientationAtARepeatedKeyPoint()
        {
            var pose = new XYZABC(0, 0, 0, 0, 10, 20);
            // The repeated pose is a step of zero length, and every record keeps B 10 and C 20.
            var motionData = Straight5Axis(1, out int result, pose, pose, new XYZABC(3, 0, 0, 0, 10, 20));
            Assert.Equal(1, result);
            Assert.All(motionData, p => Assert.Equal(new[] { 10.0, 20 }, new[] { p.B, p.C }));
        }

        [Fact]
        public void Straight5AxisWithNoTravelIsRefused()
        {
            // The position stays the same and only B changes; with no travel the call returns -1.
            Straight5Axis(1, out int result, new XYZABC(1, 2, 3, 0, 0, 0), new XYZABC(1, 2, 3, 0, 20, 0));
            Assert.Equal(-1, result);
        }

        [Fact]
        public void MotionDataTakesTheStationsAxisValues()
        {
            var poses = new List<XYZABC> { new XYZABC(1, 2, 3, 0, 0, 0), new XYZABC(4, 5, 6, 0, 0, 0) };
            var motionData = new XYZABC[2];
            // Each record takes the six values of its pose, in order.
            Assert.Equal(1, GenerateMotionData(1, poses, 2, ref motionData));
            Assert.Equal(new[] { 1.0, 2, 3, 0, 0, 0 }, motionData[0].ToArray());
            Assert.Equal(new[] { 4.0, 5, 6, 0, 0, 0 }, motionData[1].ToArray());
        }

        [Fact]
        public void MotionDataKeepsTheAxesNearThePreviousPoint()
        {
            var poses = new List<XYZABC>
            {
                new XYZABC(0, 0, 0, 0, 10, 170),
                new XYZABC(1, 0, 0, 0, -10, 10),
                new XYZABC(2, 0, 0, 0, -15, 0)
            };
            var motionData = new XYZABC[3];
            Assert.Equal(1, GenerateMotionData(1, poses, 3, ref motionData));
            // Pose 2's B -10, C 10 comes out as 10 and 190 in the last two values: B negated and
            // 180 added to C. That puts C 20 from the previous 170 rather than 160 away.
            Assert.Equal(new[] { 1.0, 0, 0, 10, 190 }, motionData[1].ToArrayXYZBC());
            // Pose 3's -15, 0 likewise becomes 15, 180, which is 10 from the previous 190.
            Assert.Equal(new[] { 2.0, 0, 0, 15, 180 }, motionData[2].ToArrayXYZBC());
        }
    }
}
