/*
 * Runs every TrajectoryPlanningByCPP planner (straight line, circle, helix, evolvent, spline and
 * circle fitting) on the same three key points with one time query and one distance query. Each
 * test then checks that OutputOfTra holds the same length, timing, per-point data and query
 * answers. The shared expectations live in AssertPlanned, so the planner tests differ only in the
 * extra input fields they set. A last test shows that a single key point is refused with status 0
 * and empty query results.
 */
using Garretor.Motion.TrajectoryPlanningsCPP;
using Xunit;

namespace Garretor.Motion.Trajectory.Planning.Tests
{
    public class TrajectoryPlanningByCPPTests
    {
        /// <summary>
        /// Three key points of six values each, at positions (0,0,0), (10,0,0) and (10,10,0): two
        /// legs of 10, so 20 in all. The last three values go from (0,10,0) to (0,30,0) to
        /// (0,30,90).
        /// </summary>
        private static readonly double[] KeyPoints = { 0, 0, 0, 0, 0, 0, 10, 0, 0, 0, 30, 0, 10, 10, 0, 0, 30, 90 };

        /// <summary>
        /// Fills the fields shared by every input type; the new() constraint lets one helper build
        /// any of them. It asks for one time query at 7.5 and one distance query at 4.
        /// </summary>
        private static T Input<T>(double[] point) where T : InputParamOfTra, new()
        {
            var input = new T();
            input.point = point;
            input.v_a = new V_a(0, 2, 0, 1, 1);
            input.numTime = 1;
            input.timeSet = new double[] { 7.5 };
            input.numDis = 1;
            input.disSet = new double[] { 4 };
            return input;
        }

        private static void AssertPlanned(OutputOfTra output)
        {
            Assert.Equal(20, output.length, 9);
            Assert.Equal(10, output.time, 9);
            Assert.Equal(3, output.numInterpPoints);
            Assert.Equal(KeyPoints, output.coordinates[..18]);
            // dis_v_time[3..6] is the second key point's entry: distance 10, speed 2, time 5.
            Assert.Equal(new double[] { 10, 2, 5 }, output.dis_v_time[3..6]);

            // The 7.5 query is 2.5 past the second key point's time of 5, which at speed 2 is 5
            // along the second leg, giving (10,5,0). That is 5 from key point 2 and 5 from key
            // point 3, with key points numbered from 1, and the last value 45 lies midway between
            // 0 and 90.
            var byTime = Assert.Single(output.PointTimeSet);
            Assert.Equal(new double[] { 10, 5, 0, 0, 30, 45 }, byTime.positionAndPosture);
            Assert.Equal((2, 5.0, 3, 5.0), (byTime.seqNumLeft, byTime.disLeft, byTime.seqNumRight, byTime.disRight));

            // The distance query of 4 falls on the first leg, 4 after key point 1 and 6 before key
            // point 2.
            var byDis = Assert.Single(output.PointDisSet);
            Assert.Equal(new double[] { 4, 0, 0, 0, 12, 0 }, byDis.positionAndPosture);
            Assert.Equal((1, 4.0, 2, 6.0), (byDis.seqNumLeft, byDis.disLeft, byDis.seqNumRight, byDis.disRight));
        }

        [Fact]
        public void StraightLineAnswersTimeAndDistanceQueries()
        {
            var output = new OutputOfTra();
            Assert.Equal(1, TrajectoryPlanningByCPP.StraightLine(Input<InputParamOfStraightLine>(KeyPoints), output));
            AssertPlanned(output);
        }

        [Fact]
        public void CircleAnswersTimeAndDistanceQueries()
        {
            var output = new OutputOfTra();
            Assert.Equal(1, TrajectoryPlanningByCPP.Circle(Input<InputParamOfCircle>(KeyPoints), output));
            AssertPlanned(output);
        }

        [Fact]
        public void HelixAnswersTimeAndDistanceQueries()
        {
            var input = Input<InputParamOfHelix>(KeyPoints);
            input.center = new double[] { 5, 5, 0 };
            input.numCir = 1;
            var output = new OutputOfTra();
            Assert.Equal(1, TrajectoryPlanningByCPP.Helix(input, output));
            AssertPlanned(output);
        }

        [Fact]
        public void EvolventAnswersTimeAndDistanceQueries()
        {
            var input = Input<InputParamOfEvolvent>(KeyPoints);
            input.center = new double[] { 5, 5, 0 };
            input.numCir = 1;
            var output = new OutputOfTra();
            Assert.Equal(1, TrajectoryPlanningByCPP.Evolvent(input, output));
            AssertPlanned(output);
        }

        [Fact]
        public void SplineAnswersTimeAndDistanceQueries()
        {
            var input = Input<InputParamOfSpline>(KeyPoints);
            input.numDivisions = 10;
            var output = new OutputOfTra();
            Assert.Equal(1, TrajectoryPlanningByCPP.Spline(input, output));
            AssertPlanned(output);
        }

        [Fact]
        public void FittingCircleAnswersQueriesAndGivesMotionData()
        {
            var output = new OutputOfTra();
            Assert.Equal(1, TrajectoryPlanningByCPP.FittingCircle(Input<InputParamOfCircle>(KeyPoints), output));
            AssertPlanned(output);
            // motionData starts with the positions of the three key points in order, three values
            // each.
            Assert.Equal(new double[] { 0, 0, 0, 10, 0, 0, 10, 10, 0 }, output.motionData[..9]);
        }

        [Fact]
        public void SingleKeyPointIsRefused()
        {
            var output = new OutputOfTra();
            // KeyPoints[..6] is only the first key point.
            Assert.Equal(0, TrajectoryPlanningByCPP.StraightLine(Input<InputParamOfStraightLine>(KeyPoints[..6]), output));
            Assert.Empty(output.PointTimeSet);
            Assert.Empty(output.PointDisSet);
        }
    }
}
