/*
 * Runs three trajectory-planning demonstrations and prints their results: a straight path through
 * key points, queried at one time and at one distance; an arc through three points; and a
 * two-point 5-axis straight move turned into motion samples. Each call fills a caller-supplied
 * output object or ref array.
 */
using System;
using Garretor.Motion.TrajectoryPlannings;
using Garretor.Motion.TrajectoryPlanningsCPP;
using static Garretor.Motion.TrajectoryPlannings.TrajectoryPlanning;

// Straight line through the native planner, with one time and one distance query.
var line = new InputParamOfStraightLine();
// Eighteen values, laid out as three consecutive six-number entries.
line.point = new double[] { 0, 0, 0, 0, 0, 0, 10, 0, 0, 0, 30, 0, 10, 10, 0, 0, 30, 90 };
line.v_a = new V_a(0, 2, 0, 1, 1);
// Each count is set to match the length of the array that follows it, giving one query of each
// kind.
line.numTime = 1;
line.timeSet = new double[] { 7.5 };
line.numDis = 1;
line.disSet = new double[] { 4 };
var planned = new OutputOfTra();
Console.WriteLine($"StraightLine: {TrajectoryPlanningByCPP.StraightLine(line, planned)}, length {planned.length}, time {planned.time}");
// Index 0 is the only entry, since one time query was set.
Console.WriteLine($"  at 7.5 s: ({string.Join(", ", planned.PointTimeSet[0].positionAndPosture)}) between points {planned.PointTimeSet[0].seqNumLeft} and {planned.PointTimeSet[0].seqNumRight}");
Console.WriteLine($"  at distance 4: ({string.Join(", ", planned.PointDisSet[0].positionAndPosture)})");

// Arc through three key points with the C# planner.
XYZ[] arc = null;
// The array starts null and the call fills it through ref; ^1 below picks its last point.
int result = GetInterpolationCurve(new[] { new XYZ(10, 0, 0), new XYZ(0, 10, 0), new XYZ(-10, 0, 0) }, 1, ref arc);
Console.WriteLine($"Arc: {result}, {arc.Length} points, from ({arc[0].X}, {arc[0].Y}, {arc[0].Z}) to ({arc[^1].X}, {arc[^1].Y}, {arc[^1].Z})");

// 5-axis straight trajectory to motion data.
var straight = new InputParamForStraightLine();
straight.points = new[] { new XYZABC(0, 0, 0, 0, 10, 0), new XYZABC(10, 0, 0, 0, 30, 0) };
straight.deta_len = 1;
straight.deta_deg = 1;
XYZABC[] motionData = null;
// The planner fills motionData through ref, and the loop below prints every sample.
result = StraightTrajectory_5Axis(straight, ref motionData);
Console.WriteLine($"StraightTrajectory_5Axis: {result}, {motionData.Length} motion points");
foreach (var p in motionData)
{
    Console.WriteLine($"  X {p.X:F3}  Y {p.Y:F3}  Z {p.Z:F3}  B {p.B:F3}  C {p.C:F3}  vel {p.velocityOf_5Axis:F4}");
}
