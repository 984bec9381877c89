/*
 * Plans paths for a five-axis machine whose poses are X, Y, Z plus tool angles B and C in degrees.
 * Key points are sampled into evenly spaced points along straight lines, circles, least-squares
 * fitted circles, spiral helices, involutes or cardinal splines, and orientation changes are
 * sampled as rotations of the tool direction. StraightTrajectory_5Axis drives the five-axis path:
 * PreProcessing inserts points around B-zero transitions, and RtcpFor5Axis with PosDir2PosAng
 * turns each segment into B/C samples. A GetDVTpara then collects step lengths until
 * GetDisVelTime, called directly or through RtcpDVT, turns them into distance, speed and time, and
 * the results feed ControlByTime, ControlByDis, GenerateMotionData and SpeedPlanning in that
 * order. The two GetInterpolationCurve overloads are separate entry points that return XYZ samples
 * only; they share the curve builders and the static MathNet builders, and errors come back as
 * integer codes such as -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra;
using System.Runtime.InteropServices;


namespace Garretor.Motion.TrajectoryPlannings
{
    /// <summary>
    /// Every method of the class is static, so it holds no per-instance state; the nested types
    /// carry parameters and results between the helpers.
    /// </summary>
    public class TrajectoryPlanning
    {

        /// <summary>
        /// Holds one velocity-profile segment not yet handed to GetDisVelTime: the per-step
        /// lengths, their total, and the sample range from indexOfStart up to indexOfEnd. Being a
        /// struct that holds a List, copies share the same list object, and RtcpDVT takes it by ref
        /// so that replacing the whole value reaches the caller.
        /// </summary>
        private struct GetDVTpara
        {
            /// <summary>
            /// Step lengths in sample order; GetDisVelTime reads entry i - 1 for sample i, so it
            /// needs at least one entry fewer than the sample count.
            /// </summary>
            public List<double> lengthBetweenPoints;
            /// <summary>
            /// Total distance the profile must cover; straight blocks add linear length and RtcpDVT
            /// adds turned angle in radians, so the unit depends on the kind of block.
            /// </summary>
            public double length;
            public int indexOfStart;
            /// <summary>
            /// indexOfEnd - indexOfStart is the sample count passed to GetDisVelTime.
            /// </summary>
            public int indexOfEnd;
            /// <summary>
            /// The list is only created here, so a default-constructed value has a null list;
            /// StraightTrajectory_5Axis builds its first segment through this constructor.
            /// </summary>
            public GetDVTpara(int start, int end, double len)
            {
                lengthBetweenPoints = new List<double>();
                this.indexOfStart = start;
                this.indexOfEnd = end;
                this.length = len;
            }
            /// <summary>
            /// Both arguments are offsets added to the current values, not new values: starting
            /// from (0, 0, 0), Modify(5, 2.0) leaves indexOfEnd at 5 and length at 2.0, while
            /// indexOfStart is untouched.
            /// </summary>
            public void Modify(int end,double len)
            {
                this.indexOfEnd += end;
                this.length += len;
            }
        }
        #region 数据结构
        /// <summary>
        /// Bare point used by the two GetInterpolationCurve overloads and their curve builders,
        /// which handle positions only.
        /// </summary>
        public struct XYZ
        {
            public double X;
            public double Y;
            public double Z;
            public XYZ(double x, double y, double z)
            {
                X = x;
                Y = y;
                Z = z;
            }
            /// <summary>
            /// Reads the first three elements, so a shorter array throws IndexOutOfRangeException;
            /// GetEvolventCurve and GetHelixCurve use it to turn MathNet vector results back into
            /// points.
            /// </summary>
            public XYZ(double[] xyz)
            {
                X = xyz[0];
                Y = xyz[1];
                Z = xyz[2];
            }
        }
        /// <summary>
        /// Linear profile settings as GetDisVelTime reads them: v0 start speed, v1 cruise speed, v2
        /// end speed, a0 acceleration, a1 deceleration.
        /// </summary>
        public struct VelParam
        {
            public double v0;
            public double v1;
            public double v2;
            public double a0;
            public double a1;
            /// <summary>
            /// This element order is the layout GetDisVelTime indexes as velAndacc[0] to
            /// velAndacc[4], so reordering it changes the profile.
            /// </summary>
            public double[] ToArray()
            {
                return new double[] { v0, v1, v2, a0, a1 };
            }
            public VelParam(double velStart, double vel, double velEnd, double acc, double dec)
            {
                v0 = velStart;
                v1 = vel;
                v2 = velEnd;
                a0 = acc;
                a1 = dec;
            }
        }
        /// <summary>
        /// Same five-value layout as VelParam, used for runs whose accumulated length is a turned
        /// angle in radians; StraightTrajectory_5Axis passes it when flushing blocks built by
        /// RtcpDVT.
        /// </summary>
        public struct AngVelParam
        {
            public double w0;
            public double w1;
            public double w2;
            public double alpha0;
            public double alpha1;
            public double[] ToArray()
            {
                return new double[] { w0, w1, w2, alpha0, alpha1 };
            }
            public AngVelParam(double velStart, double vel, double velEnd, double acc, double dec)
            {
                w0 = velStart;
                w1 = vel;
                w2 = velEnd;
                alpha0 = acc;
                alpha1 = dec;
            }
        }
        /// <summary>
        /// Five-axis pose: X, Y, Z positions and A, B, C angles in degrees; the shown code reads B
        /// and C as tool angles and writes A as 0 in axis output. velocityOf_5Axis is filled in by
        /// SpeedPlanning.
        /// </summary>
        public struct XYZABC
        {
            public double X;
            public double Y;
            public double Z;
            public double A;
            public double B;
            public double C;
            public double velocityOf_5Axis;
            public double[] ToArray()
            {
                return new double[] { X, Y, Z, A, B, C };
            }
            /// <summary>
            /// Drops A to give the five-value X, Y, Z, B, C layout that GenerateMotionData compares
            /// with converted axis values.
            /// </summary>
            public double[] ToArrayXYZBC()
            {
                return new double[] { X, Y, Z, B, C };
            }
            /// <summary>
            /// Needs at least six elements; the speed comes only from vel, never from the array.
            /// </summary>
            public XYZABC(double[] array, double vel = 0.0)
            {
                X = array[0];
                Y = array[1];
                Z = array[2];
                A = array[3];
                B = array[4];
                C = array[5];
                velocityOf_5Axis = vel;
            }
            public XYZABC(double x, double y, double z, double a, double b, double c, double vel = 0.0)
            {
                X = x;
                Y = y;
                Z = z;
                A = a;
                B = b;
                C = c;
                velocityOf_5Axis = vel;
            }
            /// <summary>
            /// The operators act on the six coordinates only and leave velocityOf_5Axis at 0 in the
            /// result; ControlByTime and ControlByDis use them to blend two samples linearly.
            /// </summary>
            public static XYZABC operator +(XYZABC left, XYZABC right)
            {
                return new XYZABC(left.X + right.X, left.Y + right.Y, left.Z + right.Z, left.A + right.A, left.B + right.B, left.C + right.C);
            }
            public static XYZABC operator -(XYZABC left, XYZABC right)
            {
                return new XYZABC(left.X - right.X, left.Y - right.Y, left.Z - right.Z, left.A - right.A, left.B - right.B, left.C - right.C);
            }
            public static XYZABC operator *(double left, XYZABC right)
            {
                return new XYZABC(left * right.X, left * right.Y, left * right.Z, left * right.A, left * right.B, left * right.C);
            }
            public static XYZABC operator *(XYZABC left, double right)
            {
                return new XYZABC(left.X * right, left.Y * right, left.Z * right, left.A * right, left.B * right, left.C * right);
            }
        }
        /// <summary>
        /// One planned profile sample: cumulative distance from the profile origin, speed at that
        /// sample and time of arrival.
        /// </summary>
        public struct DisVelTime
        {
            public double dis;
            public double vel;
            public double time;
            public DisVelTime(double d, double v, double t)
            {
                dis = d;
                vel = v;
                time = t;
            }
            /// <summary>
            /// Exact floating-point equality on all three fields; GetDisVelTime compares against
            /// (0, 0, 0) to tell a fresh profile from one continuing an earlier block.
            /// </summary>
            public static bool operator == (DisVelTime left,DisVelTime right)
            {
                if (left.dis == right.dis && left.vel == right.vel && left.time == right.time)
                {
                    return true;
                }
                return false;
            }
            public static bool operator != (DisVelTime left, DisVelTime right)
            {
                if (left.dis == right.dis && left.vel == right.vel && left.time == right.time)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Answer to one time or distance query: the interpolated pose, the numbers of the two
        /// bracketing samples and the distance from the query to each of them.
        /// </summary>
        public struct TimeOrDisSetOfOutput
        {
            public XYZABC positionAndPosture;
            /// <summary>
            /// Bracketing sample numbers count from 1, that is the array index plus one.
            /// </summary>
            public int seqNumLeft;
            public int seqNumRight;
            public double disLeft;
            public double disRight;
            public TimeOrDisSetOfOutput(XYZABC positAndPostu)
            {
                positionAndPosture = positAndPostu;
                seqNumLeft = 0;
                seqNumRight = 0;
                disLeft = 0.0;
                disRight = 0.0;
            }
            /// <summary>
            /// Formats the six pose values, then left number, left distance, right distance and
            /// right number, in that order.
            /// </summary>
            public override string ToString()
            {
                return "(" + positionAndPosture.X.ToString() + " " + positionAndPosture.Y.ToString() + " " + positionAndPosture.Z.ToString()
                    + "   " + positionAndPosture.A.ToString() + " " + positionAndPosture.B.ToString() + " " + positionAndPosture.C.ToString() + ") "
                    + seqNumLeft.ToString() + "   " + disLeft.ToString() + "   " + disRight.ToString() + "   " + seqNumRight.ToString() + "   ";
            }
        }
        /// <summary>
        /// Input bundle for a five-axis job: key points, linear and angular profile settings,
        /// sampling steps and optional time or distance queries.
        /// </summary>
        public abstract class InputParamOf5Axis
        {
            public XYZABC[] points;
            public VelParam velParam;
            public AngVelParam angVelParam;
            /// <summary>
            /// numTime sets how many timeSet entries are queried and the size of PointTimeSet;
            /// numDis does the same for disSet and PointDisSet.
            /// </summary>
            public int numTime;
            public int numDis;
            public double[] timeSet;
            public double[] disSet;
            /// <summary>
            /// Passed as the first argument of every PosAngToAxis5 call in GenerateMotionData.
            /// </summary>
            public int stationID;
            /// <summary>
            /// deta_len is the linear sample spacing and deta_deg the angular spacing in degrees
            /// used by StraightTrajectory_5Axis.
            /// </summary>
            public double deta_len;
            public double deta_deg;
            /// <summary>
            /// Sets default profiles and station 1; points stays null and both sampling steps stay
            /// 0 until the caller assigns them, and NumOfPoint throws while points is null.
            /// </summary>
            public InputParamOf5Axis()
            {
                this.velParam = new VelParam(0, 1, 0, 5, 5);
                this.angVelParam = new AngVelParam(0, 0.05, 0, 1, 1);
                this.stationID = 1;
            }
            /// <summary>
            /// Unlike the parameterless constructor this one leaves stationID and both sampling
            /// steps at 0.
            /// </summary>
            public InputParamOf5Axis(XYZABC[] keyPoints, VelParam velparam, AngVelParam angvelparam)
            {
                this.points = keyPoints;
                this.velParam = velparam;
                this.angVelParam = angvelparam;
            }
            /// <summary>
            /// Reads the current points array, so after PreProcessing in StraightTrajectory_5Axis
            /// the count includes inserted points.
            /// </summary>
            public int NumOfPoint
            {
                get
                { return points.Length; }
            }
        }
        public class InputParamForStraightLine : InputParamOf5Axis
        {
            public InputParamForStraightLine()
            {}
        }
        /// <summary>
        /// Adds a center, a turn direction and a turn count that defaults to one turn.
        /// </summary>
        public class InputParamForCircle : InputParamOf5Axis
        {
            public XYZABC center;
            public RotationDirection rotationDirection;
            public int numOfTurns = 1;
            public InputParamForCircle() 
            {}
        }
        public class InputParamForHelix : InputParamForCircle
        {
            public InputParamForHelix() 
            {}
        }
        public class InputParamForEvolvent : InputParamForCircle
        {
            public InputParamForEvolvent() 
            {}
        }
        public class InputParamForSpline : InputParamOf5Axis
        {
            public InputParamForSpline() {}
        }
        /// <summary>
        /// Result bundle; StraightTrajectory_5Axis fills coordinates and disVelTime, and the query
        /// helpers read both lists at the same index.
        /// </summary>
        public class OutputParamOf5Axis
        {
            public DisVelTime[] disVelTime;
            /// <summary>
            /// Number of poses in coordinates, including the final key point appended at the end.
            /// </summary>
            public int numInterpPoints;
            public List<XYZABC> coordinates = new List<XYZABC>();

            /// <summary>
            /// One entry per time query, sized from numTime; PointDisSet is sized from numDis.
            /// </summary>
            public TimeOrDisSetOfOutput[] PointTimeSet;
            public TimeOrDisSetOfOutput[] PointDisSet;
            public OutputParamOf5Axis()
            {}
        }
        // 插值曲线类型
        public enum CurveType
        { 
           /// <summary>
           /// Picks the builder in the center-taking GetInterpolationCurve overload; a value
           /// outside these three leaves the output empty with result 0.
           /// </summary>
           CircleFitting=0,
           Helix=1,
           Evolvent=2
        }
        // 旋转方向
        public enum RotationDirection
        { 
           /// <summary>
           /// Turn direction for the helix and involute builders.
           /// </summary>
           Clockwise=0, 
           CounterClockwise=1
        }
        #endregion
        #region  调用C#动态链接库函数接口
        // 用于转换坐标点姿态为轴坐标值的C#DLL动态库接口
        [DllImport("calibration.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public extern static int PosAngToAxis5(int stationID, int size, double[] posAng, int sizeOfAxis5, double[] axis5);
        #endregion

        /// <summary>
        /// Shorthand for Math.PI used by the degree-radian conversions.
        /// </summary>
        private static readonly double PI = Math.PI;
        /// <summary>
        /// Shared factories for the dense MathNet vectors and matrices built throughout the class.
        /// </summary>
        private static readonly MathNet.Numerics.LinearAlgebra.VectorBuilder<double> VectorBuilder = MathNet.Numerics.LinearAlgebra.Vector<double>.Build;
        private static readonly MathNet.Numerics.LinearAlgebra.MatrixBuilder<double> MatrixBuilder = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build;
        #region 子函数
        /// <summary>
        /// 拟合算法函数  参考qq组文件夹书籍 P25
        /// </summary>
        /// <param name="M">置入点矩阵（global）</param>
        /// <param name="numOfPoints">置入点个数（归一化后）</param>
        /// <returns>拟合圆心坐标、半径</returns>
        private static double[] Fitting(Matrix<double> M, int numOfPoints, ref double[] normalVector)
        {
            // Fits a circle in space to the rows of M: first a plane n·p = 1 by least squares,
            // then a center on that plane that best equalizes distances to every pair of points,
            // then a mean radius and an in-plane basis; GetCircleFittingCurve reads the ten
            // returned numbers.
            Vector<double> I_Vector = VectorBuilder.Dense(numOfPoints, x => 1.0);
            Matrix<double> M_T_M = M.Transpose() * M;
            // Only an exactly zero determinant is reported as null; points on a plane through the
            // origin satisfy n·p = 0 for some n, which makes this matrix singular because the form
            // n·p = 1 cannot describe them.
            if (M_T_M.Determinant() == 0)
                return null;
            else
                M_T_M = M_T_M.Inverse();
            // N solves the normal equations of M·n = 1, so n·p is close to 1 for every point and N
            // is the plane normal, not yet of unit length.
            Vector<double> N_Vector = M_T_M * M.Transpose() * I_Vector;
            double[] X = new double[3];
            // One row per unordered pair of points: 4 points give 6 rows, 5 points give 10.
            Matrix<double> Di_Matrix = MatrixBuilder.Dense(((numOfPoints - 1) * numOfPoints) / 2, 3);
            Vector<double> Fi_Vector = VectorBuilder.Dense(((numOfPoints - 1) * numOfPoints) / 2);
            int I = 0;
            for (int i = 0; i < numOfPoints - 1; i++)
            {
                for (int j = i + 1; j < numOfPoints; j++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        // Each row encodes |a - Pi| = |a - Pj| for the unknown center a: expanding
                        // gives (Pj - Pi)·a = (|Pj|² - |Pi|²) / 2, summed here one coordinate at a
                        // time and halved after the inner loop.
                        Di_Matrix[I, k] = M[j, k] - M[i, k];
                        Fi_Vector[I] = Fi_Vector[I] + Math.Pow(M[j, k], 2) - Math.Pow(M[i, k], 2);
                    }
                    Fi_Vector[I] = Fi_Vector[I] / 2;
                    I = I + 1;
                }
            }
            // Bordered 4x4 system for minimizing |D·a - F|² under N·a = 1: the top-left block is
            // DᵀD, the border row and column are N, and the fourth unknown is the Lagrange
            // multiplier.
            Matrix<double> RightMatrix = MatrixBuilder.Dense(4, 4);
            Matrix<double> tmp_Matrix = Di_Matrix.Transpose() * Di_Matrix;
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    RightMatrix[i, j] = tmp_Matrix[i, j];
                }
                RightMatrix[3, i] = N_Vector[i];
                RightMatrix[i, 3] = N_Vector[i];
            }
            RightMatrix[3, 3] = 0;
            // The last right-hand entry keeps its initial 1, which is the right side of the plane
            // condition N·a = 1.
            Vector<Double> P_Vector = VectorBuilder.Dense(4, x => 1.0);
            Vector<Double> tmp_Vector = Di_Matrix.Transpose() * Fi_Vector;
            for (int i = 0; i < 3; i++)
            {
                P_Vector[i] = tmp_Vector[i];
            }
            // The first three results are the center; the multiplier in the fourth entry is
            // dropped.
            tmp_Vector = RightMatrix.Inverse() * P_Vector;
            Vector<Double> a = VectorBuilder.Dense(3);
            for (int i = 0; i < 3; i++)
            {
                a[i] = tmp_Vector[i];
            }
            // The radius is the mean distance from the points to the fitted center, so points
            // lying exactly on a circle give its true radius.
            double R = 0;
            for (int i = 0; i < numOfPoints; i++)
            {
                double tmp = 0;
                for (int j = 0; j < 3; j++)
                {
                    tmp = tmp + Math.Pow(M[i, j] - a[j], 2);
                }
                R = R + Math.Sqrt(tmp);
            }
            R = R / numOfPoints;
            // e1 = N × (1, 0, 0) and e2 = N × e1 give two perpendicular unit vectors in the fitted
            // plane, and GetCircleFittingCurve places its three circle points in this basis.
            var e1 = VectorBuilder.DenseOfArray(new double[3] { 1.0, 0.0, 0.0 });
            N_Vector = N_Vector.Normalize(2.0);
            e1 = Cross(N_Vector, e1, 3).Normalize(2.0);
            var e2 = Cross(N_Vector, e1, 3);
            e2 = e2.Normalize(2.0);
            // The caller's normalVector reference is replaced with the unit normal.
            normalVector = new double[3] { N_Vector[0], N_Vector[1], N_Vector[2] };
            // Layout: center in entries 0 to 2, e1 in 3 to 5, e2 in 6 to 8 and the radius in 9.
            return new double[10] { a[0], a[1], a[2], e1[0], e1[1], e1[2], e2[0], e2[1], e2[2], R };
        }

        private static Vector<double> Cross(Vector<double> p1, Vector<double> p2, int n = 3)
        {
            // Cross product of the first three components; n only sets the length of the result,
            // and only indices 0 to 2 are written.
            Vector<double> p3 = VectorBuilder.Dense(n);
            p3[0] = p1[1] * p2[2] - p1[2] * p2[1];
            p3[1] = p2[0] * p1[2] - p2[2] * p1[0];
            p3[2] = p1[0] * p2[1] - p1[1] * p2[0];
            return p3;
        }
        /// <summary>
        /// 计算阿基米德螺线的长度
        /// </summary>
        /// <param name="d: AB长度"></param>
        /// <param name="h: BC长度"></param>
        /// <param name="fai: 极角角度"></param>
        /// <returns></returns>
        private static double GetLengthOfArchimedesHelix(double d, double h, double fai)
        {
            // Arc length up to polar angle fai of a spiral whose radius is d·fai/2π and height
            // h·fai/2π, with d and h given per full turn; it is an antiderivative whose logarithm
            // carries a constant offset, and callers work with differences so the offset cancels.
            // With d = 0 the (d² + h²)/(2d) term divides by zero, and GetHelixCurve overrides the
            // length when its stepDis is 0.
            return 1.0 / 2.0 / Math.PI * (fai / 2.0 * Math.Sqrt(d * d + h * h + d * d * fai * fai) + (d * d + h * h) / (2 * d) * Math.Log(fai + Math.Sqrt(d * d + h * h + d * d * fai * fai) / d));
        }
        /// <summary>
        /// 求重复点并屏蔽重复点
        /// </summary>
        /// <param name="points">原始坐标点</param>
        /// <param name="numOfPoints">原始坐标点个数</param>
        /// <param name="isRepeat">重复点同key的bool值</param>
        /// <returns></returns>
        private static int FindRepeat(double[,] points, int numOfPoints, bool[] isRepeat, int numOfPoint = 6)
        {
            // Marks each point whose first three coordinates exactly match an earlier point and
            // returns the number of distinct points: with P, Q, P the flags are false, false, true
            // and the result is 2. num starts at 1, so an empty input also returns 1, which both
            // GetInterpolationCurve overloads treat as failure; isRepeat needs numOfPoints
            // entries.
            int num = 1;
            for (int i = 0; i < numOfPoints; i++)
            {
                if (i == 0)
                    isRepeat[i] = false;
                else
                {
                    var vectorP = VectorBuilder.DenseOfArray(new double[3] { points[i, 0], points[i, 1], points[i, 2] });
                    for (int j = 0; j < i; j++)
                    {
                        var vectorQ = VectorBuilder.DenseOfArray(new double[3] { points[j, 0], points[j, 1], points[j, 2] });
                        // Exact comparison, so points that differ only by rounding count as
                        // distinct.
                        if ((vectorP - vectorQ).Norm(2.0) == 0)
                        {
                            isRepeat[i] = true;
                            break;
                        }
                    }
                    // Only a point that matched no earlier one is counted; the callers pass
                    // freshly created flag arrays, whose entries start false.
                    if (isRepeat[i] == false)
                        num = num + 1;
                }

            }
            return num;
        }
        private static int FindRepeat(XYZ[] points, int numOfPoints, bool[] isRepeat)
        {
            // Same duplicate scan for XYZ points; GetInterpolationCurve uses the flags to compact
            // its input.
            int num = 1;
            for (int i = 0; i < numOfPoints; i++)
            {
                if (i == 0)
                    isRepeat[i] = false;
                else
                {
                    var vectorP = VectorBuilder.DenseOfArray(new double[3] { points[i].X, points[i].Y, points[i].Z });
                    for (int j = 0; j < i; j++)
                    {
                        var vectorQ = VectorBuilder.DenseOfArray(new double[3] { points[j].X, points[j].Y, points[j].Z });
                        if ((vectorP - vectorQ).Norm(2.0) == 0)
                        {
                            isRepeat[i] = true;
                            break;
                        }
                    }
                    if (isRepeat[i] == false)
                        num = num + 1;
                }

            }
            return num;
        }
        /// <summary>
        /// 二分法求渐开线参数theta
        /// </summary>
        /// <param name="left">参数theta下限</param>
        /// <param name="right">参数theta上限</param>
        /// <param name="func">渐开线弧长公式</param>
        /// <param name="s">自变量（距离）</param>
        /// <param name="eps">迭代精度</param>
        /// <param name="radius">半径</param>
        /// <returns>theta的值</returns>
        private static double DichotomySolveEvolvent(double left, double right, double s, double eps, double radius, Func<double, double, double> func)
        {
            // Bisection for the involute parameter whose arc length equals s: func(left) - s and
            // func(right) - s must differ in sign, mid is returned once |func(mid) - s| <= eps,
            // and int.MinValue after 10000 halvings. GetEvolventCurve searches [0, theta_Max] for
            // targets up to the total length.
            for (int i = 0; i < 10000; i++)
            {
                double mid = (left + right) / 2.0;
                double tempF = func(mid, radius);
                double delta = Math.Abs(tempF - s);
                if (delta <= eps) return mid;
                // Keeps the half whose ends still bracket s; func(left) is evaluated again on
                // every pass.
                if ((func(left, radius) - s) * (tempF - s) <= 0) right = mid;
                else left = mid;
            }
            return int.MinValue;
        }
        /// <summary>
        /// 渐开线弧长公式
        /// </summary>
        /// <param name="theta">参数表示</param>
        /// <param name="radius">半径</param>
        /// <returns>theta对应的弧长</returns>
        private static double LengthOfEvolvent(double theta, double radius)
        {
            // Arc length of a circle involute from 0 to theta, radius·theta²/2: radius 2 and theta
            // 3 give 9. It grows with theta for theta >= 0, which the bisection relies on.
            return 0.5 * radius * Math.Pow(theta, 2);
        }

        /// <summary>
        /// 二分法求解阿基米德螺线参数theta
        /// </summary>
        /// <param name="left">参数theta下限</param>
        /// <param name="right">参数theta上限</param>
        /// <param name="func">阿基米德螺线长度公式</param>
        /// <param name="s">自变量（距离）</param>
        /// <param name="eps">迭代精度</param>
        /// <returns>theta的值</returns>
        private static double DichotomySolveHelix(double left, double right, double s, double eps, double d, double h, Func<double, double, double, double> func)
        {
            // Same bisection over the spiral length function, whose first two arguments are the
            // per-turn radial growth d and height h passed by GetHelixCurve.
            for (int i = 0; i < 10000; i++)
            {
                double mid = (left + right) / 2.0;
                double tempF = func(d, h, mid);
                double delta = Math.Abs(tempF - s);
                if (delta <= eps) return mid;
                if ((func(d, h, left) - s) * (tempF - s) <= 0) right = mid;
                else left = mid;
            }
            return int.MinValue;
        }

        private static XYZABC[] PreProcessing(XYZABC[] points)
        {

            // Copies the key points and, between neighbours where B switches between zero and
            // non-zero while C differs, inserts one pose that changes C while B is still zero.
            // Example: (P1, B 0, C 0) then (P2, B 30, C 90) gains (P1, B 0, C 90) between them;
            // the reverse switch gains (P2, B 0, earlier C) just before the zero-B point. The
            // result holds between n and 2n - 1 points.
            List<XYZABC> output_seq = new List<XYZABC>();
            for (int p_index = 0; p_index < points.Length; p_index++)
            {
                output_seq.Add(points[p_index]);
                // The last point has no successor, so it is copied without a check.
                if (p_index < points.Length - 1)
                {
                    if ((points[p_index].B == 0 && points[p_index + 1].B != 0) && (points[p_index].C - points[p_index + 1].C != 0))
                    {
                        var tmp = points[p_index];
                        tmp.C = points[p_index + 1].C;
                        output_seq.Add(tmp);
                    }
                    else if ((points[p_index].B != 0 && points[p_index + 1].B == 0) && (points[p_index].C - points[p_index + 1].C != 0))
                    {
                        var tmp = points[p_index + 1];
                        tmp.C = points[p_index].C;
                        output_seq.Add(tmp);
                    }
                }
            }
            return output_seq.ToArray();
        }

        private static double LengthBetween2Points(XYZABC p1, XYZABC p2)
        {
            // Squared Euclidean distance over all six coordinates, mixing lengths and degrees;
            // callers take the square root themselves.
            return Math.Pow(p1.X - p2.X, 2.0) + Math.Pow(p1.Y - p2.Y, 2.0) + Math.Pow(p1.Z - p2.Z, 2.0) + Math.Pow(p1.A - p2.A, 2.0)
                   + Math.Pow(p1.B - p2.B, 2.0) + Math.Pow(p1.C - p2.C, 2.0);
        }
        private static int GetDisVelTime(ref DisVelTime[] disVelTime, DisVelTime theLast, double[] velAndacc, List<double> lengthBetweenPoints, double length, int numOfPoints)
        {
            // Plans distance, speed and time for numOfPoints samples spaced by lengthBetweenPoints
            // over length, with velAndacc in the VelParam layout [v0, v1, v2, a0, a1]. It returns
            // -1 for a negative length, count, parameter or step, or a zero peak speed, and 1 once
            // disVelTime holds a new array.
            if (length < 0 || numOfPoints < 0)
            {
                return -1;
            }

            // Each of the five profile parameters must be non-negative.
            for (int i = 0; i < 5; i++)
            {
                if (velAndacc[i] < 0)
                {
                    return -1;//速度参数设定错误
                }
            }
            double t0 = 0, t1 = 0, t = 0,
                   s0 = 0, s1 = 0, s = 0;
            double sumLength = 0;
            // X is the peak speed reached by accelerating from v0 at a0 and then braking to v2 at
            // a1 over exactly length, from (X² - v0²)/(2·a0) + (X² - v2²)/(2·a1) = length; with v0
            // = v2 = 0, a0 = a1 = 5 and length 1, X = √5 ≈ 2.236.
            double X = Math.Sqrt((2 * velAndacc[3] * velAndacc[4] * length + velAndacc[3] * Math.Pow(velAndacc[2], 2) + velAndacc[4] * Math.Pow(velAndacc[0], 2)) / (velAndacc[3] + velAndacc[4]));
            // With positive accelerations X is zero only when length, v0 and v2 are all zero, so a
            // zero-length move with zero end speeds is rejected.
            if (X <= 0)
                return -1;//速度参数设定错误
            // The peak would pass the cruise speed, so the profile is trapezoidal with
            // acceleration, cruise and braking; with the numbers above and v1 = 1: t0 = t1 = 0.2,
            // s0 = s1 = 0.1, cruise s = 0.8 over t = 0.8, total 1.2.
            if (X > velAndacc[1])
            {
                t0 = (velAndacc[1] - velAndacc[0]) / velAndacc[3];
                t1 = (velAndacc[1] - velAndacc[2]) / velAndacc[4];
                s0 = velAndacc[0] * t0 + 0.5 * velAndacc[3] * Math.Pow(t0, 2);
                // Braking distance from v1 down to v2, written as v1·t1 - a1·t1²/2.
                s1 = velAndacc[1] * t1 - 0.5 * velAndacc[4] * Math.Pow(t1, 2);
                s = length - s1 - s0;
                t = s / velAndacc[1];
                // The caller's array is replaced, so any array passed in only serves as the
                // reference that receives the new one.
                disVelTime = new DisVelTime[numOfPoints];
                for (int i = 0; i < numOfPoints; i++)
                {
                    if (i == 0)
                    {
                        // A zero theLast means the profile starts the path at distance and time 0;
                        // otherwise sample 0 continues from theLast's distance and time, with 0.01
                        // added to the time in this branch.
                        if (theLast == new DisVelTime(0, 0, 0))
                        {
                            disVelTime[0].dis = 0;
                            disVelTime[0].vel = velAndacc[0];
                            disVelTime[0].time = 0;
                        }
                        else
                        {
                            disVelTime[0].dis = theLast.dis;
                            disVelTime[0].vel = velAndacc[0];
                            disVelTime[0].time = theLast.time + 0.01;
                        }
                        continue;
                    }
                    // A negative step returns -1 after disVelTime has already been replaced by a
                    // partly filled array.
                    if (lengthBetweenPoints[i - 1] < 0)
                    { return -1; }
                    sumLength = sumLength + lengthBetweenPoints[i - 1];
                    double time = 0;
                    // Acceleration phase: v = √(2·a0·d + v0²) and time (v - v0)/a0; at d = 0.05
                    // with the numbers above, v ≈ 0.707 and time ≈ 0.141.
                    if (sumLength < s0)
                    {
                        disVelTime[i].vel = Math.Sqrt(2.0 * velAndacc[3] * sumLength + Math.Pow(velAndacc[0], 2));
                        time = (disVelTime[i].vel - velAndacc[0]) / velAndacc[3];
                    }
                    else if (sumLength >= s0 && sumLength <= s + s0)
                    {
                        // Cruise phase at constant v1, time counted from the end of acceleration;
                        // at d = 0.5 the time is 0.3 / 1 + 0.2 = 0.5... with s0 = 0.1 that is (0.5
                        // - 0.1) / 1 + 0.2 = 0.6.
                        disVelTime[i].vel = velAndacc[1];
                        time = (sumLength - s0) / velAndacc[1] + t0;
                    }
                    else
                    {
                        // Summed steps can exceed length through rounding; clamping keeps the
                        // square root argument non-negative and gives exactly v2 at the end.
                        if (length - sumLength < 0)
                            sumLength = length;
                        // Braking phase, speed from the distance left: at d = 0.95, v ≈ 0.707 and
                        // time = (1 - 0.707)/5 + 0.2 + 0.8 ≈ 1.059.
                        disVelTime[i].vel = Math.Sqrt(2.0 * velAndacc[4] * (length - sumLength) + Math.Pow(velAndacc[2], 2.0));
                        time = (velAndacc[1] - disVelTime[i].vel) / velAndacc[4] + t0 + t;
                    }
                    if (theLast == new DisVelTime(0, 0, 0))
                    {
                        disVelTime[i].dis = sumLength;
                        disVelTime[i].time = time;
                    }
                    else
                    {
                        // A continuing profile is shifted by sample 0, so distances and times stay
                        // cumulative across blocks.
                        disVelTime[i].dis = disVelTime[0].dis + sumLength;
                        disVelTime[i].time = disVelTime[0].time + time;
                    }
                }
            }
            else
            {
                // Triangular profile: the peak X stays below cruise speed, so braking starts right
                // after acceleration; with v0 = v2 = 0, a0 = a1 = 5 and length 0.1, X ≈ 0.707, s0
                // = s1 = 0.05 and t0 ≈ 0.141.
                s0 = (Math.Pow(X, 2) - Math.Pow(velAndacc[0], 2)) / 2.0 / velAndacc[3];
                s1 = (Math.Pow(X, 2) - Math.Pow(velAndacc[2], 2)) / 2.0 / velAndacc[4];
                t0 = (X - velAndacc[0]) / velAndacc[3];
                disVelTime = new DisVelTime[numOfPoints];
                for (int i = 0; i < numOfPoints; i++)
                {
                    if (i == 0)
                        if (theLast == new DisVelTime(0, 0, 0))
                        {
                            disVelTime[0].dis = 0;
                            disVelTime[0].vel = velAndacc[0];
                            disVelTime[0].time = 0;
                        }
                        else
                        {
                            disVelTime[0].dis = theLast.dis;
                            disVelTime[0].vel = velAndacc[0];
                            // In this branch a continuing profile adds 0.1 to theLast's time.
                            disVelTime[0].time = theLast.time + 0.1;
                        }
                    else
                    {
                        // Samples up to s0 are still accelerating; later ones brake from X using
                        // the distance left to the end.
                        sumLength = sumLength + lengthBetweenPoints[i - 1];
                        double time = 0;
                        if (sumLength <= s0)
                        {
                            disVelTime[i].vel = Math.Sqrt(2.0 * velAndacc[3] * sumLength + Math.Pow(velAndacc[0], 2));
                            time = (disVelTime[i].vel - velAndacc[0]) / velAndacc[3];
                        }
                        else
                        {

                            disVelTime[i].vel = Math.Sqrt(2.0 * velAndacc[4] * (length - sumLength) + Math.Pow(velAndacc[2], 2));
                            // Braking time counts down from the peak, (X - v)/a1, after the t0
                            // spent accelerating.
                            time = (X - disVelTime[i].vel) / velAndacc[4] + t0;
                        }
                        if (theLast == new DisVelTime(0, 0, 0))
                        {
                            disVelTime[i].dis = sumLength;
                            disVelTime[i].time = time;
                        }
                        else
                        {
                            disVelTime[i].dis = disVelTime[0].dis + sumLength;
                            disVelTime[i].time = disVelTime[0].time + time;
                        }
                    }
                }
            }
            // 1 signals success; disVelTime now holds numOfPoints samples.
            return 1;
        }
        /// <summary>
        /// 5轴规划空间中最小旋转几何计算，（扇面旋转（旋转面））.-->
        /// </summary>
        private static int RtcpDVT(double degree, int numOfPoints, bool isDoneRtcp, bool isStart, ref GetDVTpara dVTparam, double deta_deg, ref DisVelTime[] disVelTime, DisVelTime theLast,double[] v_a)
        {
            // Adds an orientation-only block of numOfPoints samples, each step deta_deg in
            // radians, to the segment in dVTparam. When the previous block was also
            // orientation-only or the path is just starting, it only extends the segment and
            // returns 0; otherwise it first flushes the accumulated segment through GetDisVelTime
            // with v_a, starts a new segment at the old end and returns 1 so the caller appends
            // the flushed samples.
            if (isDoneRtcp | isStart)
            {
                for (int i = 0; i < numOfPoints; i++)
                {
                    dVTparam.lengthBetweenPoints.Add(deta_deg / 180.0 * Math.PI);
                }
                // Grows the range by numOfPoints samples and the length by the turned angle in
                // radians: 30 degrees adds π/6 ≈ 0.524.
                dVTparam.Modify(numOfPoints, degree / 180.0 * PI);
                return 0;
            }
            // Flushes the segment built so far; theLast lets the new samples continue the previous
            // distance and time.
            GetDisVelTime(ref disVelTime,theLast, v_a, dVTparam.lengthBetweenPoints, dVTparam.length, dVTparam.indexOfEnd - dVTparam.indexOfStart);
            // The new segment begins at the old end with a one-sample range, which Modify below
            // grows by numOfPoints - 1 to numOfPoints samples.
            dVTparam = new GetDVTpara(dVTparam.indexOfEnd, dVTparam.indexOfEnd + 1, 0);
            for (int i = 0; i < numOfPoints; i++)
            {
                dVTparam.lengthBetweenPoints.Add(deta_deg / 180.0 * Math.PI);
            }
            degree = degree / 180.0 * PI;
            dVTparam.Modify(numOfPoints-1,degree);
            return 1;
        }

        /// <summary>
        /// 计算5轴速度
        /// </summary>
        /// <param name="dvt"></param>
        /// <param name="numInterpPoints"></param>
        /// <param name="motionData"></param>
        /// <returns></returns>
        private static int SpeedPlanning(DisVelTime[] dvt, int numInterpPoints, ref XYZABC[] motionData)
        {
            // For each sample after the first, speed is the six-coordinate distance from the
            // previous axis sample over the time difference of the matching dvt entries;
            // motionData[0] keeps its speed. Both arrays need numInterpPoints entries, and equal
            // times give an infinite or NaN speed under floating-point division.
            for (int i = 0; i < numInterpPoints-1; i++)
            {
                // All six axis values are included, so the distance mixes length and angle units.
                double distance = LengthBetween2Points(motionData[i + 1], motionData[i]);
                double timeInterval = dvt[i + 1].time - dvt[i].time;
                distance = Math.Sqrt(distance);
                motionData[i + 1].velocityOf_5Axis = distance / timeInterval;
            }
            return 1;
        }
        /// <summary>
        ///  通过时间查询坐标点
        /// </summary>
        /// <param name="num">获取点的个数</param>
        /// <param name="timeSet">时间时序集</param>
        /// <param name="disVelTime">路径规划输出参数</param>
        /// <param name="numOfInterpPoints">路径规划输出参数</param>
        /// <param name="coordinates"></param>
        /// <param name="controlPoints"></param>
        /// <returns></returns>
        private static int ControlByTime(int num, double[] timeSet, DisVelTime[] disVelTime, List<XYZABC> coordinates, int numOfInterpPoints, ref TimeOrDisSetOfOutput[] controlPoints)
        {
            // For each query time, binary-searches the sample times for the bracketing pair and
            // blends their poses by time fraction. Times must be non-decreasing and each query
            // within [0, last time]; the first query out of range returns -1 and leaves earlier
            // results in place. Example: times 0, 0.2, 0.5 and query 0.35 give left 1, right 2,
            // fraction 0.5 and sample numbers 2 and 3.
            for (int i = 0; i < num; i++)
            {
                if (timeSet[i] < 0 || (timeSet[i] > disVelTime[numOfInterpPoints - 1].time))
                    return -1;

                int left = 0, right = numOfInterpPoints - 1, mid = 0;
                bool flag = false;
                // The loop keeps time[left] <= query <= time[right] until the pair is adjacent;
                // mid lies strictly between left and right, so it is at least 1.
                while (right - left > 1)
                {
                    mid = (left + right) / 2;
                    if (timeSet[i] < disVelTime[mid].time)
                        right = mid;
                    else if (timeSet[i] > disVelTime[mid].time)
                        left = mid;
                    else
                    {
                        // On an exact hit mid's neighbours become the bracket, both in range
                        // because mid was strictly inside the window, and the pose at mid is used
                        // unblended.
                        left = mid - 1; right = mid + 1;
                        flag = true;
                        break;
                    }
                }
                if (flag == false)
                {
                    controlPoints[i] = new TimeOrDisSetOfOutput((coordinates[left] + ((timeSet[i] - disVelTime[left].time) / (disVelTime[right].time - disVelTime[left].time) * (coordinates[right] - coordinates[left]))));
                }
                else
                {
                    controlPoints[i] = new TimeOrDisSetOfOutput(coordinates[mid]);
                }
                // disLeft and disRight split the bracket's distance span in proportion to time, so
                // they are linear estimates rather than profile distances.
                controlPoints[i].seqNumLeft = left + 1; controlPoints[i].disLeft = ((timeSet[i] - disVelTime[left].time) / (disVelTime[right].time - disVelTime[left].time)) *
                                                                                        (disVelTime[right].dis - disVelTime[left].dis);
                controlPoints[i].seqNumRight = right + 1; controlPoints[i].disRight = ((disVelTime[right].time - timeSet[i]) / (disVelTime[right].time - disVelTime[left].time)) *
                                                                                        (disVelTime[right].dis - disVelTime[left].dis);
            }
            return 1;
        }
        /// <summary>
        ///  通过长度查询坐标点
        /// </summary>
        /// <param name="num">获取点的个数</param>
        /// <param name="disSet">长度时序集</param>
        /// <param name="disVelTime"></param>
        /// <param name="coordinates"></param>
        /// <param name="numOfInterpPoints"></param>
        /// <param name="controlPoints"></param>
        /// <returns></returns>
        private static int ControlByDis(int num, double[] disSet, DisVelTime[] disVelTime, List<XYZABC> coordinates, int numOfInterpPoints, ref TimeOrDisSetOfOutput[] controlPoints)
        {
            // Distance counterpart of ControlByTime: distances must be non-decreasing and each
            // query within [0, last distance], otherwise -1 is returned at that query.
            for (int i = 0; i < num; i++)
            {
                if (disSet[i] < 0 || (disSet[i] > disVelTime[numOfInterpPoints - 1].dis))
                    return -1;

                int left = 0, right = numOfInterpPoints - 1, mid = 0;
                bool flag = false;
                while (right - left > 1)
                {
                    mid = (left + right) / 2;
                    if (disSet[i] < disVelTime[mid].dis)
                        right = mid;
                    else if (disSet[i] > disVelTime[mid].dis)
                        left = mid;
                    else
                    {
                        left = mid - 1; right = mid + 1;
                        flag = true;
                        break;
                    }
                }
                if (flag == false)
                {
                    // Blends by distance fraction: query 3.2 between samples at 3.0 and 3.5 lands
                    // 0.4 of the way to the right pose.
                    controlPoints[i] = new TimeOrDisSetOfOutput((coordinates[left] + ((disSet[i] - disVelTime[left].dis) / (disVelTime[right].dis - disVelTime[left].dis) * (coordinates[right] - coordinates[left]))));
                }
                else
                {
                    controlPoints[i] = new TimeOrDisSetOfOutput(coordinates[mid]);
                }
                // Distances to the bracket come straight from the differences, 0.2 and 0.3 for the
                // same example.
                controlPoints[i].seqNumLeft = left + 1; controlPoints[i].disLeft = disSet[i] - disVelTime[left].dis;
                controlPoints[i].seqNumRight = right + 1; controlPoints[i].disRight = disVelTime[right].dis - disSet[i];
            }
            return 1;
        }

        /// <summary>
        /// 通过坐标值变换求姿态值
        /// </summary>
        /// <param name="dir1"></param>
        /// <param name="dir2"></param>
        /// <param name="theta"></param>
        /// <returns></returns>
        private static double[] RotationByDirectionAndTheta(double[] dir1,double[] dir2, double theta)
        {
            // Rotates dir1 about axis dir2 by theta radians with the axis-angle rotation matrix,
            // right-handed, so a positive theta about +Z turns +X toward +Y.
            double tmp = Math.Pow(Math.Pow(dir2[0], 2.0) + Math.Pow(dir2[1], 2.0) + Math.Pow(dir2[2], 2.0), 0.5);
            // dir2 is normalized in place, so the caller's array changes; RtcpFor5Axis reuses the
            // same axis array, and normalizing a unit vector again leaves it unchanged. A zero
            // axis divides by zero.
            dir2[0] = dir2[0] / tmp; dir2[1] = dir2[1] / tmp; dir2[2] = dir2[2] / tmp;
            var dirVector = VectorBuilder.DenseOfArray(dir1);
            var rotationMatrix = new double[3][] { new double[3] {dir2[0] * dir2[0] * (1 - Math.Cos(theta)) + Math.Cos(theta), dir2[1]*dir2[0]*(1 - Math.Cos(theta)) - dir2[2] * Math.Sin(theta), dir2[2]*dir2[0] * (1 - Math.Cos(theta)) + dir2[1] * Math.Sin(theta)},
                                                   new double[3] {dir2[0] * dir2[1] * (1 - Math.Cos(theta)) + dir2[2] * Math.Sin(theta), dir2[1] * dir2[1] * (1 - Math.Cos(theta)) + Math.Cos(theta), dir2[2]*dir2[1] * (1 - Math.Cos(theta)) - dir2[0] * Math.Sin(theta)},
                                                   new double[3] {dir2[0] * dir2[2] * (1 - Math.Cos(theta)) - dir2[1] * Math.Sin(theta), dir2[1] * dir2[2] * (1 - Math.Cos(theta)) + dir2[0] * Math.Sin(theta), dir2[2]*dir2[2] * (1 - Math.Cos(theta)) + Math.Cos(theta)}};
            var R_Matrix = MatrixBuilder.DenseOfRowArrays(rotationMatrix);
            var tmp_Vector = R_Matrix * dirVector;
            return new double[] { tmp_Vector[0], tmp_Vector[1], tmp_Vector[2] };
        }
        /// <summary>
        ///  欧拉变换->转角pose
        /// </summary>
        /// <param name="theLast"></param>
        /// <param name="coordinates"></param>
        /// <param name="posdir"></param>
        /// <returns></returns>
        private static int PosDir2PosAng(ref XYZABC[] coordinates, XYZABC theLast, double[] posdir, int isBZero, bool isStart,XYZABC point1,int numOfInterP)
        {

            // Turns unit tool directions, packed as x, y, z triples in posdir, into B and C angles
            // in degrees for numOfInterP poses, choosing among equivalent angle pairs the one
            // nearest a reference. isBZero -1 does nothing and returns 0, 0 is the general case
            // with B = ±acos(z), and 1 keeps B at 0 and reads C from the x, y direction; 1 is
            // returned in the last two cases.
            if (isBZero == -1)
                return 0;
            double b1 = 0, c1 = 0;
            if (isStart == false)
            {
                b1 = theLast.B / 180 * PI;
                c1 = theLast.C / 180 * PI;
            }
            for (int xx = 0; xx <= numOfInterP - 1; xx++)
            {
                // The reference for pose 0 is point1's B and C in radians; in the general case
                // each later pose compares against the angles chosen for the one before.
                if (xx == 0)
                {
                    b1 = point1.B / 180 * PI;
                    c1 = point1.C / 180 * PI;
                }
                if (isBZero == 0)
                {
                    // B = acos(z) and B = -acos(z) give the same direction once C is matched:
                    // direction (0, 1, 0) gives (B 90, C 90) or (B -90, C -90).
                    double j = Math.Acos(posdir[2 + 3 * xx]); double k = -Math.Acos(posdir[2 + 3 * xx]);
                    // z exactly 1 means the tool points along +Z: B is 0 and C is free, so pose 0
                    // keeps whichever of point1's C and its half-turn opposite is nearer the
                    // reference, and later poses keep the previous C.
                    if (j == 0)
                    {
                        b1 = 0;
                        if (xx == 0)
                        {
                            double i0 = point1.C / 180 * PI; double j0 = 0;
                            if (i0 > 0)
                                j0 = i0 - PI;
                            else if (i0 < 0)
                                j0 = i0 + PI;
                            if (Math.Abs(c1 - i0) <= Math.Abs(c1 - j0))
                                c1 = i0;
                            else
                                c1 = j0;
                        }
                    }
                    else
                    {
                        double m = Math.Atan2(posdir[1 + 3 * xx] / Math.Sin(j), posdir[3 * xx] / Math.Sin(j));
                        double n = Math.Atan2(posdir[1 + 3 * xx] / Math.Sin(k), posdir[3 * xx] / Math.Sin(k));
                        // When the reference B is non-zero both branches end with the candidate
                        // whose B has the same sign, so the summed-change comparison only decides
                        // when the reference B is 0.
                        if (Math.Abs(j - b1) + Math.Abs(m - c1) <= Math.Abs(k - b1) + Math.Abs(n - c1))
                        {
                            if (b1 * j >= 0)
                            {
                                b1 = j;
                                c1 = m;
                            }
                            else
                            {
                                b1 = k;
                                c1 = n;
                            }
                        }
                        else
                        {
                            if (b1 * k >= 0)
                            {
                                b1 = k;
                                c1 = n;
                            }
                            else
                            {
                                b1 = j;
                                c1 = m;
                            }
                        }
                    }
                    // The chosen angles become the next pose's reference and are stored in
                    // degrees.
                    coordinates[xx].B = b1 / PI * 180;
                    coordinates[xx].C = c1 / PI * 180;
                }
                else
                {

                    // B is held at 0 and C is atan2(y, x) in degrees, swapped for its half-turn
                    // opposite when that is closer to c1, which stays at point1's C in this
                    // branch: C 170 against a reference of -170 becomes -10, 160 degrees away
                    // instead of 340.
                    coordinates[xx].B = 0;
                    coordinates[xx].C = Math.Atan2(posdir[1 + 3 * xx], posdir[3 * xx]) / PI * 180;
                    double c0 = 0;
                    if (coordinates[xx].C > 0)
                        c0 = (coordinates[xx].C - 180) / 180 * PI;
                    else if (coordinates[xx].C < 0)
                        c0 = (coordinates[xx].C + 180) / 180 * PI;
                    if (Math.Abs(c0 - c1) < Math.Abs(coordinates[xx].C / 180 * PI - c1))
                    {
                        coordinates[xx].C = c0 / PI * 180;
                    }

                }
            }
            return 1;
        }
        /// <summary>
        /// 5轴RTCP补偿函数
        /// </summary>
        /// <param name="pointStart"></param>
        /// <param name="pointEnd"></param>
        /// <param name="deta"></param>
        /// <param name="degree"></param>
        /// <param name="coordinates"></param>
        /// <param name="theLast"></param>
        /// <param name="isStart"></param>
        /// <param name="numDivisions0"></param>
        /// <returns></returns>
        private static int RtcpFor5Axis(XYZABC pointStart, XYZABC pointEnd, double deta, ref double degree, ref XYZABC[] coordinates, XYZABC theLast, bool isStart, int numDivisions0)
        {
            // Samples the tool direction turning from pointStart's orientation to pointEnd's along
            // the shortest arc and writes only B and C of each sample into coordinates; positions
            // are set by the caller. deta is the angular step in degrees unless numDivisions0 sets
            // the sample count, and degree returns the total turn in degrees.
            double Dx, Cx, Dy, Cy, Dz, Cz;
            int isBZero = 0;
            // With B 0 at both ends the direction is taken as (cos C, sin C, 0) and PosDir2PosAng
            // is told to keep B at 0; otherwise B is the polar angle from +Z, giving (sin B cos C,
            // sin B sin C, cos B).
            if (pointStart.B == 0 && pointEnd.B == 0)
            {
                isBZero = 1;
                Dx = Math.Cos(pointStart.C / 180.0 * PI);
                Cx = Math.Cos(pointEnd.C / 180.0 * PI);
                Dy = Math.Sin(pointStart.C / 180.0 * PI);
                Cy = Math.Sin(pointEnd.C / 180.0 * PI);
                Dz = 0;
                Cz = 0;
            }
            else
            {
                Dx = Math.Sin(pointStart.B / 180.0 * PI) * Math.Cos(pointStart.C / 180.0 * PI);
                Cx = Math.Sin(pointEnd.B / 180.0 * PI) * Math.Cos(pointEnd.C / 180.0 * PI);
                Dy = Math.Sin(pointStart.B / 180.0 * PI) * Math.Sin(pointStart.C / 180.0 * PI);
                Cy = Math.Sin(pointEnd.B / 180.0 * PI) * Math.Sin(pointEnd.C / 180.0 * PI);
                Dz = Math.Cos(pointStart.B / 180.0 * PI);
                Cz = Math.Cos(pointEnd.B / 180.0 * PI);
            }
            double[] p1 = new double[3] { Dx, Dy, Dz };
            double Dx2Dy2Dz2 = Math.Sqrt(Dx * Dx + Dy * Dy + Dz * Dz);
            double Cx2Cy2Cz2 = Math.Sqrt(Cx * Cx + Cy * Cy + Cz * Cz);
            // Cosine of the angle between the two directions.
            double DC = (Dx * Cx + Dy * Cy + Dz * Cz) / (Dx2Dy2Dz2 * Cx2Cy2Cz2);
            // Directions whose cosine is within 1e-7 of 1 need no rotation: coordinates gets
            // numDivisions0 copies of pointStart, or one when that is 0, degree is left unchanged
            // and -4 is returned.
            if (Math.Abs(DC - 1) < 1e-7)
            {
                if (numDivisions0 != 0)
                {
                    coordinates = new XYZABC[numDivisions0];
                    for (int i = 0; i < numDivisions0; i++)
                    {
                        coordinates[i] = pointStart;
                    }
                }
                else
                {
                    coordinates = new XYZABC[1] { pointStart };
                }
                return -4;
            }
            degree = Math.Acos(DC) / PI * 180;
            // Free mode: one sample per whole deta, so 25 degrees with deta 10 gives 2 divisions
            // and samples at 0, 10 and 20 degrees; the end orientation itself is not sampled.
            int numDivisions = (int)Math.Floor(degree / deta);

            // Rotation axis D × C, perpendicular to both directions, so rotating D about it turns
            // it toward C along the shortest arc.
            double[] N_D_vector = new double[3] { Dy * Cz - Dz * Cy, Dz * Cx - Dx * Cz, Dx * Cy - Dy * Cx };
            // Counted mode: the step becomes degree / (n + 1), so n = 4 over 25 degrees gives
            // samples at 0, 5, 10, 15 and 20 degrees.
            if (numDivisions0 != 0)
            {
                numDivisions = numDivisions0;
                deta = degree / (numDivisions + 1);
            }
            double theta;
            double[] posAndDir;
            double[] pointsPosAndDir = new double[3 * (numDivisions + 1)];
            // n + 1 samples with theta from 0 to n steps, their directions packed in x, y, z
            // triples for PosDir2PosAng.
            for (int i = 0; i <= numDivisions; i++)
            {
                theta = deta / 180.0 * PI * i;
                posAndDir = RotationByDirectionAndTheta(p1, N_D_vector, theta);
                pointsPosAndDir[3 * i] = posAndDir[0];
                pointsPosAndDir[1 + 3 * i] = posAndDir[1];
                pointsPosAndDir[2 + 3 * i] = posAndDir[2];
            }
            // coordinates is reallocated with default poses, so X, Y, Z and A stay 0 until the
            // caller sets them.
            coordinates = new XYZABC[numDivisions + 1];
            // pointStart supplies the reference angles for the first sample.
            PosDir2PosAng(ref coordinates, theLast, pointsPosAndDir, isBZero, isStart, pointStart, numDivisions + 1);
            return 1;
        }
        #endregion

        #region 主函数（规划主程序）（与C++对接函数）
        /// <summary>
        /// 5axis轴()
        /// </summary>
        /// <param name="station_ID">站号</param>
        /// <param name="coordinates">姿态矩阵集合</param>
        /// <param name="numInterpPoints">姿态矩阵集合</param>
        /// <param name="motionData">计算得到的轴坐标点和速度</param>
        /// <returns></returns>
        public static int GenerateMotionData(int station_ID, List<XYZABC> coordinates, int numInterpPoints,ref XYZABC[] motionData)
        {
            // 转换第一个坐标点
            double[] inputDLL = new double[5];
            // Converts each pose into five axis values through PosAngToAxis5 using X, Y, Z, B, C
            // and stores them in X, Y, Z, B, C of motionData, which must already hold
            // numInterpPoints entries. The first pose is converted as given; each later one also
            // tries equivalent poses and keeps the one nearest the previous axis values.
            double[] outputDLL = new double[5];
            inputDLL[0] = coordinates[0].X;
            inputDLL[1] = coordinates[0].Y;
            inputDLL[2] = coordinates[0].Z;
            inputDLL[3] = coordinates[0].B;
            inputDLL[4] = coordinates[0].C;
            PosAngToAxis5(station_ID, 5, inputDLL, 5, outputDLL);
            // 赋值坐标点
            motionData[0] = new XYZABC(outputDLL[0],outputDLL[1],outputDLL[2], 0, outputDLL[3],outputDLL[4]);
            // Candidates are ranked by the summed absolute difference over all five axis values
            // from motionData[i - 1], after each candidate's last axis value has been moved by
            // whole turns of 360 to within 300 of the previous one.
            for (int i = 1; i < numInterpPoints; i++)
            {
                double X = coordinates[i].X, Y = coordinates[i].Y, Z = coordinates[i].Z, B = coordinates[i].B, C = coordinates[i].C;// (1->i-1)变化点

                // For non-zero C, the pose (B, C) and the pose (-B, C ∓ 180) give the same tool
                // direction (sin B cos C, sin B sin C, cos B), so both are converted and compared.
                if (C != 0)
                {
                    double[] tmpData = new double[5] { X, Y, Z, B, C };
                    double[] tmpOutData = new double[5];
                    PosAngToAxis5(station_ID, 5, tmpData, 5, tmpOutData);
                    
                    // Shifting by whole turns keeps the rotary axis from jumping a full revolution
                    // between neighbouring samples.
                    while ((tmpOutData[4] - motionData[i - 1].C) > 300)
                    { tmpOutData[4] = tmpOutData[4] - 360; }
                    // With a previous value of 350 and a raw result of -5, the difference -355 is
                    // below -300, so 360 is added to give 355.
                    while ((tmpOutData[4] - motionData[i - 1].C) < -300)
                    { tmpOutData[4] = tmpOutData[4] + 360; }
                    double[] tmp = new double[5] { X, Y, Z, -B, 0.0 }; 
                    // C above 0 maps to C - 180 and below 0 to C + 180, so C 90 with B 30 becomes
                    // C -90 with B -30.
                    if (C > 0)
                        tmp[4] = -180 + C;
                    else if (C < 0)
                        tmp[4] = 180 + C;
                    double[] tmpData2 = new double[5];
                    PosAngToAxis5(station_ID, 5, tmp, 5, tmpData2);
                    while ((tmpData2[4] - motionData[i - 1].C) > 300)
                    { tmpData2[4] = tmpData2[4] - 360; }
                    while ((tmpData2[4] - motionData[i - 1].C) < -300)
                    { tmpData2[4] = tmpData2[4] + 360; }
                    double sumData = 0; double sumData2 = 0;
                    double[] motionDataTMP = motionData[i - 1].ToArrayXYZBC();
                    for (int j = 0; j < 5; j++)
                    {
                        sumData = sumData + Math.Abs(tmpOutData[j] - motionDataTMP[j]);
                        sumData2 = sumData2 + Math.Abs(tmpData2[j] - motionDataTMP[j]);
                    }
                    // Ties go to the second candidate.
                    if (sumData < sumData2)
                        motionData[i] = new XYZABC(tmpOutData[0],tmpOutData[1],tmpOutData[2], 0, tmpOutData[3],tmpOutData[4]);
                    else
                        motionData[i] = new XYZABC(tmpData2[0], tmpData2[1], tmpData2[2], 0, tmpData2[3], tmpData2[4]);
                }
                else if (C == 0 && B != 0)
                {
                    // With C exactly 0 and B non-zero the equivalent poses are (-B, 180) and (-B,
                    // -180); all three are converted and the smallest total change wins. Only the
                    // five fields are written here, so A keeps what motionData[i] held.
                    double[][] tmpData = new double[3][] { new double[5] { X, Y, Z, B, C }, new double[5] { X, Y, Z, -B, 180 }, new double[5] { X, Y, Z, -B, -180 } };
                    double[][] tmpOutData = new double[3][] { new double[5], new double[5], new double[5] };
                    double[] error = new double[3];
                    for (int xx = 0; xx < 3; xx++)
                    {
                        PosAngToAxis5(station_ID, 5, tmpData[xx], 5, tmpOutData[xx]);
                        while ((tmpOutData[xx][4] - motionData[i - 1].C) > 300)
                        { tmpOutData[xx][4] = tmpOutData[xx][4] - 360; }
                        while ((tmpOutData[xx][4] - motionData[i - 1].C) < -300)
                        { tmpOutData[xx][4] = tmpOutData[xx][4] + 360; }
                        double[] motionDataTMP = motionData[i - 1].ToArrayXYZBC();
                        for (int k = 0; k < 5; k++)
                        {
                            error[xx] = error[xx] + Math.Abs(tmpOutData[xx][k] - motionDataTMP[k]);
                        }
                    }
                    // Picks the minimum of the three errors; a tie between the first two picks the
                    // second, while a tie with the third keeps the earlier pick.
                    int iminNum = 0;
                    if (error[0] - error[1] < 0)
                        iminNum = 0;
                    else
                        iminNum = 1;

                    if (error[2] - error[iminNum] < 0)
                        iminNum = 2;
                    motionData[i].X = tmpOutData[iminNum][0];
                    motionData[i].Y = tmpOutData[iminNum][1];
                    motionData[i].Z = tmpOutData[iminNum][2];
                    motionData[i].B = tmpOutData[iminNum][3];
                    motionData[i].C = tmpOutData[iminNum][4];
                }
                else if (C == 0 && B == 0)
                {
                    // B and C both 0 leave no equivalent pose to compare, so only the turn
                    // shifting is applied.
                    double[] tmpData = new double[5] { X, Y, Z, B, C };
                    double[] tmpOutData = new double[5];
                    PosAngToAxis5(station_ID, 5, tmpData, 5, tmpOutData);
                    while ((tmpOutData[4] - motionData[i - 1].C) > 300)
                        tmpOutData[4] = tmpOutData[4] - 360;
                    while ((tmpOutData[4] - motionData[i - 1].C) < -300)
                    { tmpOutData[4] = tmpOutData[4] + 360; }
                    motionData[i] = new XYZABC(tmpOutData[0], tmpOutData[1], tmpOutData[2], 0, tmpOutData[3], tmpOutData[4]);
                }
            }
            return 1;
        }

        /// <summary>
        /// 1、2轴插值函数
        /// </summary>
        /// <param name="points"></param>
        /// <param name="deta"></param>
        /// <param name="output"></param>
        /// <param name="numOfTurns"></param>
        /// <returns></returns>
        public static int GetInterpolationCurve(XYZ[] points, double deta,ref XYZ[] output, int numOfTurns = 1, double tension = 0.5)
        {
            // Samples a curve through the given points at spacing deta: two distinct points give a
            // line, three give the circle through them (or a line from first to third when nearly
            // collinear), and four or more give a cardinal spline with the given tension.
            // Duplicates are removed first, the last distinct point is appended on success, and
            // fewer than two distinct points return -1.
            List<XYZ> tempOut = new List<XYZ>();
            int numOfInterPoints = 0;//插补点个数
            int numOfPoints = points.Length;
            bool[] isRepeat = new bool[numOfPoints];
            // Counts distinct points; isRepeat flags each later duplicate.
            numOfPoints = FindRepeat(points, numOfPoints, isRepeat);
            if (numOfPoints == 1)
            {
                return -1;
            }
            // Compacts the distinct points to the front of the caller's array in their original
            // order, overwriting it; entries past numOfPoints keep their old values.
            int numTmp = 0;
            for (int i = 0; i < points.Length; i++)
            {
                if (isRepeat[i] == false)
                {
                    points[numTmp].X = points[i].X;
                    points[numTmp].Y = points[i].Y;
                    points[numTmp].Z = points[i].Z;
                    numTmp++;
                }
            }
            int result;
            switch (numOfPoints)
            {
                case 2:
                    result = GetStraightLineCurve(points, deta, tempOut, ref numOfInterPoints);
                    break;
                case 3:
                    {
                        var AB = VectorBuilder.DenseOfArray(new double[3] { points[1].X - points[0].X, points[1].Y - points[0].Y, points[1].Z - points[0].Z });
                        var BC = VectorBuilder.DenseOfArray(new double[3] { points[2].X - points[1].X, points[2].Y - points[1].Y, points[2].Z - points[1].Z });
                        // A cross product below 1e-5 means AB and BC are nearly parallel, so the
                        // middle point is dropped and a line from the first to the third point is
                        // sampled.
                        if (Cross(AB, BC, 3).Norm(2.0) < 1e-5)
                        {
                            XYZ[] points2 = new XYZ[2];
                            points2[0].X = points[0].X;
                            points2[0].Y = points[0].Y;
                            points2[0].Z = points[0].Z;
                            points2[1].X = points[2].X;
                            points2[1].Y = points[2].Y;
                            points2[1].Z = points[2].Z;
                            result = GetStraightLineCurve(points2, deta, tempOut, ref numOfInterPoints);
                        }
                        else
                            result = GetCircleCurve(points, numOfPoints, deta, tempOut, ref numOfInterPoints, numOfTurns);
                        break;
                    }
                default:
                    // Only the distinct prefix is passed, since entries past numOfPoints are
                    // leftovers of the compaction.
                    result = GetCardinalSplineCurve(points.Take(numOfPoints).ToArray(), deta, tempOut, ref numOfInterPoints, tension);
                    break;
            }
            // The builders stop short of their end point, so the last distinct point is appended
            // here and counted.
            if (result == 1)
            {
                tempOut.Add(new XYZ(points[numOfPoints - 1].X, points[numOfPoints - 1].Y, points[numOfPoints - 1].Z));
                numOfInterPoints++;
                int x = 0;
                // On failure output is not reassigned and keeps whatever the caller passed.
                output = new XYZ[numOfInterPoints];
                foreach (var pp in tempOut)
                {
                    output[x].X = pp.X;
                    output[x].Y = pp.Y;
                    output[x].Z = pp.Z;
                    x++;
                }
            }
            return result;
        }
        /// <summary>
        /// 3和4轴插值函数
        /// </summary>
        /// <param name="points">原始关键点坐标序列,最后一个点为圆心点</param>
        /// <param name="deta">长度均分</param>
        /// <param name="outp">输出的坐标序列</param>
        /// <param name="curveType">插值曲线类型</param>
        /// <param name="numOfTurns">圈数，整数，普通螺旋线必须大于等于1，整数</param>
        /// <param name="rotationDirection">转动方向，CounterClockwise为逆时针，Clockwise为顺时针</param>
        /// <param name="isClose">是否封闭，封闭为1，不封闭为0</param>
        public static int GetInterpolationCurve(XYZ[] points, XYZ center, double deta, ref XYZ[] outp, CurveType curveType, int numOfTurns = 1, RotationDirection rotationDirection = RotationDirection.Clockwise, bool isClose = false)
        {
            // Samples a circle fitted to three or more points, an involute or a spiral helix
            // around center at spacing deta, passing turns, direction and closing options to the
            // builder. Duplicates only matter when every point is identical, which returns -1;
            // otherwise the points are used as given.
            List<XYZ> tempOutputPoints = new List<XYZ>();
            int numOfInterPoints = 0;
            int numOfPoints = points.Length;//没有中点的关键点数
            // One extra slot so the helix and involute builders find center as the last key point.
            XYZ[] keyPoints = new XYZ[numOfPoints + 1];
            bool[] isRepeat = new bool[numOfPoints];
            // FindRepeat returns 1 when all points coincide or the array is empty.
            if (FindRepeat(points, numOfPoints, isRepeat) == 1)
                return -1;
            for (int i = 0; i < numOfPoints; i++)
            {
                keyPoints[i] = points[i];
            }
            if (curveType != CurveType.CircleFitting)
                keyPoints[numOfPoints] = center;
            // result stays 0 when curveType matches none of the three branches, and outp then
            // comes back empty.
            int result = 0;
            if (curveType == CurveType.CircleFitting)
            {
                // Circle fitting needs at least three points.
                if (numOfPoints < 3)
                    return -1;
                else
                    result = GetCircleFittingCurve(points, numOfPoints, deta, tempOutputPoints, ref numOfInterPoints, numOfTurns);
            }
            else if (curveType == CurveType.Evolvent)
            {
                result = GetEvolventCurve(keyPoints, numOfPoints + 1, deta, tempOutputPoints, ref numOfInterPoints, numOfTurns, rotationDirection, isClose);
            }
            else if (curveType == CurveType.Helix)
            {
                result = GetHelixCurve(keyPoints, numOfPoints + 1, deta, tempOutputPoints, ref numOfInterPoints, numOfTurns, rotationDirection);
            }
            // 输出
            int index = 0;
            // Unlike the other overload no final key point is appended here; each builder decides
            // its own end points.
            outp = new XYZ[numOfInterPoints];
            foreach (var pp in tempOutputPoints)
            {
                outp[index] = pp;
                index++;
            }
            return result;
        }
        /// <summary>
        /// 插值样条曲线
        /// </summary>
        /// <param name="points"></param>
        /// <param name="deta"></param>
        /// <param name="outp"></param>
        /// <param name="numOfInterPoints"></param>
        /// <param name="tension"></param>
        private static int GetCardinalSplineCurve(XYZ[] points, double deta, List<XYZ> outp, ref int numOfInterPoints, double tension = 0.5)
        {
            // Samples a cardinal spline through all points, one segment per neighbouring pair,
            // each spaced by arc length deta from its own start. A segment uses the points before
            // and after it as tangent controls, repeating the end point on the first and last
            // segment, so at least three points are needed. Each segment's end is left out and the
            // next starts there, so the gap across a joint lies between deta and 2·deta.
            numOfInterPoints = 0;
            for (int i = 0; i < points.Length - 1; i++)
            {
                if (i == 0)
                {
                    // First segment: points[0] doubles as the previous control point.
                    double[,] controlPoints = new double[4, 3] { { points[0].X, points[0].Y, points[0].Z }, { points[0].X, points[0].Y, points[0].Z }, { points[1].X, points[1].Y, points[1].Z }, { points[2].X, points[2].Y, points[2].Z } };
                    // Sample count from the segment's quadrature length: 1.0 long with deta 0.3
                    // gives 3 samples at arc lengths 0, 0.3 and 0.6.
                    int num = (int)Math.Floor(CardinalSplineGaussLegendre(0.0, 1.0, controlPoints, tension) / deta);
                    int temp_numOfInterPoints = 0;
                    XYZ[] tempOut = new XYZ[num];
                    for (int j = 0; j < num; j++)
                    {
                        double s = deta * j;
                        // Maps arc length s to the spline parameter, then evaluates every axis
                        // with that same parameter.
                        double tempT = NewtonIteration_SolveCardinalSplinePoint(0, 1, s, 1e-6, controlPoints, tension);//t
                        tempOut[temp_numOfInterPoints].X = CalculateAxisCoordinate(points[0].X, points[0].X, points[1].X, points[2].X, tension, tempT); //t's method-NewTon
                        tempOut[temp_numOfInterPoints].Y = CalculateAxisCoordinate(points[0].Y, points[0].Y, points[1].Y, points[2].Y, tension, tempT);
                        tempOut[temp_numOfInterPoints].Z = CalculateAxisCoordinate(points[0].Z, points[0].Z, points[1].Z, points[2].Z, tension, tempT);
                        temp_numOfInterPoints++;
                    }
                    for (int j = numOfInterPoints; j < numOfInterPoints + temp_numOfInterPoints; j++)
                    {
                        outp.Add(tempOut[j - numOfInterPoints]);
                    }
                    numOfInterPoints = numOfInterPoints + temp_numOfInterPoints;
                    continue;
                }
                // Last segment: the end point doubles as the following control point. This test
                // comes after the first-segment test, so with exactly three points the second
                // segment takes this path.
                if (i == points.Length - 2)
                {
                    double[,] controlPoints = new double[4, 3] { { points[i - 1].X, points[i - 1].Y, points[i - 1].Z }, { points[i].X, points[i].Y, points[i].Z }, { points[i + 1].X, points[i + 1].Y, points[i + 1].Z }, { points[i + 1].X, points[i + 1].Y, points[i + 1].Z } };
                    int num = (int)Math.Floor(CardinalSplineGaussLegendre(0.0, 1.0, controlPoints, tension) / deta);
                    int temp_numOfInterPoints = 0;
                    XYZ[] tempOut = new XYZ[num];
                    for (int j = 0; j < num; j++)
                    {
                        double s = deta * j;
                        double tempT = NewtonIteration_SolveCardinalSplinePoint(0, 1, s, 1e-6, controlPoints, tension);
                        tempOut[temp_numOfInterPoints].X = CalculateAxisCoordinate(points[i - 1].X, points[i].X, points[i + 1].X, points[i + 1].X, tension, tempT);
                        tempOut[temp_numOfInterPoints].Y = CalculateAxisCoordinate(points[i - 1].Y, points[i].Y, points[i + 1].Y, points[i + 1].Y, tension, tempT);
                        tempOut[temp_numOfInterPoints].Z = CalculateAxisCoordinate(points[i - 1].Z, points[i].Z, points[i + 1].Z, points[i + 1].Z, tension, tempT);
                        temp_numOfInterPoints++;
                    }
                    for (int j1 = numOfInterPoints; j1 < numOfInterPoints + temp_numOfInterPoints; j1++)
                    {
                        outp.Add(tempOut[j1 - numOfInterPoints]);
                    }
                    numOfInterPoints = numOfInterPoints + temp_numOfInterPoints;
                    continue;
                }
                else
                {
                    // Inner segment with real neighbours on both sides.
                    double[,] controlPoints = new double[4, 3] { { points[i - 1].X, points[i - 1].Y, points[i - 1].Z }, { points[i].X, points[i].Y, points[i].Z }, { points[i + 1].X, points[i + 1].Y, points[i + 1].Z }, { points[i + 2].X, points[i + 2].Y, points[i + 2].Z } };
                    int num = (int)Math.Floor(CardinalSplineGaussLegendre(0.0, 1.0, controlPoints, tension) / deta);
                    int temp_numOfInterPoints = 0;
                    XYZ[] tempOut = new XYZ[num];
                    for (int j = 0; j < num; j++)
                    {
                        double s = deta * j;
                        double tempT = NewtonIteration_SolveCardinalSplinePoint(0, 1, s, 1e-6, controlPoints, tension);
                        tempOut[temp_numOfInterPoints].X = CalculateAxisCoordinate(points[i - 1].X, points[i].X, points[i + 1].X, points[i + 2].X, tension, tempT);
                        tempOut[temp_numOfInterPoints].Y = CalculateAxisCoordinate(points[i - 1].Y, points[i].Y, points[i + 1].Y, points[i + 2].Y, tension, tempT);
                        tempOut[temp_numOfInterPoints].Z = CalculateAxisCoordinate(points[i - 1].Z, points[i].Z, points[i + 1].Z, points[i + 2].Z, tension, tempT);
                        temp_numOfInterPoints++;
                    }
                    for (int j = numOfInterPoints; j < numOfInterPoints + temp_numOfInterPoints; j++)
                    {
                        outp.Add(tempOut[j - numOfInterPoints]);
                    }
                    numOfInterPoints = numOfInterPoints + temp_numOfInterPoints;
                    continue;
                }
            }
            return 1;
        }
        /// <summary>
        /// 插值圆弧
        /// </summary>
        /// <param name="points"></param>
        /// <param name="numOfPoints"></param>
        /// <param name="deta">长度均分</param>
        /// <param name="output"></param>
        /// <param name="numOfInterPoints"></param>
        /// <param name="numOfTurns">圈数</param>
        private static int GetCircleCurve(XYZ[] points, int numOfPoints, double deta, List<XYZ> output, ref int numOfInterPoints, int numOfTurns,int isFull=0)
        {
            // Samples arcs of the circle through the first three points: key points are visited
            // cyclically numOfPoints·numOfTurns + isFull times, and each arc between consecutive
            // visits is sampled every deta of arc length from its start, end excluded. With three
            // points, one turn and isFull 0 the arcs are A→B and B→C; isFull 1 adds C→A to close
            // the loop just before A. Travel follows A→B→C about the normal (B - A) × (C - A).
            XYZ temp = new XYZ();
            var A = VectorBuilder.DenseOfArray(new double[3] { points[0].X, points[0].Y, points[0].Z });
            var B = VectorBuilder.DenseOfArray(new double[3] { points[1].X, points[1].Y, points[1].Z });
            var C = VectorBuilder.DenseOfArray(new double[3] { points[2].X, points[2].Y, points[2].Z });
            var centerPoint = VectorBuilder.Dense(3);

            var AB = B - A;
            var BC = C - B;
            var AC = C - A;
            var N_ABC = Cross(AB, BC, 3);
            // Collinear points have no circle and return -1.
            if (N_ABC.Norm(2) == 0)
            {
                return -1;
            }
            // |AB × BC| = |AB|·|BC| means AB is perpendicular to BC, a right angle at B, so AC is
            // a diameter and its midpoint the center; the next two tests cover right angles at A
            // and at C. The comparisons are exact, so other triangles use the general solve.
            if (N_ABC.Norm(2) == AB.Norm(2) * BC.Norm(2))
            {
                centerPoint = (A + C) / 2.0;
            }
            else if (Cross(AB, AC, 3).Norm(2) == AB.Norm(2) * AC.Norm(2))
            {
                centerPoint = (B + C) / 2.0;
            }
            else if (Cross(BC, AC, 3).Norm(2) == BC.Norm(2) * AC.Norm(2))
            {
                centerPoint = (A + B) / 2.0;
            }
            else
            {
                // 第一个平面
                var N_Matrix = MatrixBuilder.DenseOfRowVectors(new Vector<double>[3] { N_ABC, AB, BC });
                // General center: intersection of the triangle's plane N·x = N·A with the
                // perpendicular bisector planes of AB and BC.
                var N_Vector = VectorBuilder.Dense(new double[3] { N_ABC * A, AB * (A + B) / 2.0, BC * (B + C) / 2.0 });
                centerPoint = N_Matrix.Inverse() * N_Vector;
            }
            // Radius from center to A; the local frame puts x toward A, z along the triangle
            // normal and y = z × x, so local angle 0 is A and angles grow counter-clockwise about
            // the normal.
            double R = (A - centerPoint).Norm(2);
            var SY_Vector = (A - centerPoint).Normalize(2);
            var SZ_Vector = Cross(B - A, C - A, 3).Normalize(2);
            var SX_Vector = Cross(SZ_Vector, SY_Vector, 3);
            var S_Matrix = MatrixBuilder.DenseOfColumnVectors(new Vector<double>[3] { SY_Vector, SX_Vector, SZ_Vector });
            double startTheta = 0;
            // Angle step per sample, deta / R radians: R 10 and deta 0.5 give 0.05.
            double LengthForthetaB = deta / R;
            var P_vector = VectorBuilder.Dense(3);
            // Number of cyclic key-point visits; arcs join consecutive visits, so turns - 1 arcs
            // are sampled.
            int turns = numOfPoints * numOfTurns + isFull;
            double[,] points_Pointer = new double[turns, 3];
            for (int i = 0; i < turns; i++)
            {
                int j = i % numOfPoints;
                points_Pointer[i, 0] = points[j].X;
                points_Pointer[i, 1] = points[j].Y;
                points_Pointer[i, 2] = points[j].Z;
            }
            // Slot 0 is reused as the running sample total, slots from 1 hold each arc's count.
            int[] numOfPointsBetween = new int[turns];
            for (int i = 1; i < turns; i++)
            {
                var p0 = VectorBuilder.DenseOfArray(new double[3] { points_Pointer[i - 1, 0] - centerPoint[0], points_Pointer[i - 1, 1] - centerPoint[1], points_Pointer[i - 1, 2] - centerPoint[2] });
                var p1 = VectorBuilder.DenseOfArray(new double[3] { points_Pointer[i, 0] - centerPoint[0], points_Pointer[i, 1] - centerPoint[1], points_Pointer[i, 2] - centerPoint[2] });
                // acos gives the short angle in [0, π]; when p0 × p1 points against the normal the
                // arc goes the long way, so 90 degrees becomes 270.
                double c_deta = Math.Acos((p0 * p1) / (p0.Norm(2) * p1.Norm(2)));
                if ((SZ_Vector * Cross(p0, p1, 3) < 0))
                {
                    c_deta = 2 * Math.PI - c_deta;
                }
                // Samples per arc: floor(angle·R / deta), end point excluded.
                int tempnum = (int)Math.Floor(c_deta * R / deta);
                numOfPointsBetween[i] = tempnum;
                for (int k = numOfPointsBetween[0]; k <= numOfPointsBetween[0] + numOfPointsBetween[i] - 1; k++)
                {
                    // The local angle is measured from A, with startTheta the summed angles of
                    // earlier arcs, so each arc starts exactly on its key point.
                    P_vector[0] = R * Math.Cos(LengthForthetaB * (k - numOfPointsBetween[0]) + startTheta);
                    P_vector[1] = R * Math.Sin(LengthForthetaB * (k - numOfPointsBetween[0]) + startTheta);
                    P_vector[2] = 0;
                    var p_tp = S_Matrix * P_vector + centerPoint;
                    temp.X = p_tp[0];
                    temp.Y = p_tp[1];
                    temp.Z = p_tp[2];
                    output.Add(temp);
                }
                // Arc angles are summed exactly, so full turns come back to A without drift from
                // the sample step.
                startTheta = startTheta + c_deta;
                numOfPointsBetween[0] = numOfPointsBetween[0] + numOfPointsBetween[i];
            }

            // numOfInterPoints is overwritten with this call's count, not added to.
            numOfInterPoints = numOfPointsBetween[0];
            return 1;
        }
        /// <summary>
        /// 插值点直线函数
        /// </summary>
        /// <param name="points">原始坐标点序列</param>
        /// <param name="deta">长度均分</param>
        /// <param name="output">输出的坐标序列</param>
        /// <param name="numOfInterPoints">(输出)插值点个数</param>
        private static int GetStraightLineCurve(XYZ[] points, double deta, List<XYZ> output, ref int numOfInterPoints)
        {
            // Samples from points[0] toward points[1] at spacing deta, stopping short of
            // points[1]: length 1 with deta 0.3 gives samples at 0, 0.3 and 0.6, and the caller
            // appends the end. A segment shorter than deta yields no samples but still returns 1;
            // coincident ends return -1.
            XYZ temp = new XYZ();
            var A = VectorBuilder.DenseOfArray(new double[3] { points[0].X, points[0].Y, points[0].Z });
            var AB = VectorBuilder.DenseOfArray(new double[3] { points[1].X, points[1].Y, points[1].Z }) - A;
            if (AB.Norm(2) == 0)
            {
                return -1;
            }
            double norm_AB = AB.Norm(2);
            // numOfInterPoints is overwritten, not accumulated.
            numOfInterPoints = (int)Math.Floor(norm_AB / deta);
            // delta is the whole sampled span n·deta along the unit direction, so delta·i/n puts
            // sample i at exactly i·deta from A.
            double delta_x = numOfInterPoints * deta * (AB[0] / norm_AB);
            double delta_y = numOfInterPoints * deta * (AB[1] / norm_AB);
            double delta_z = numOfInterPoints * deta * (AB[2] / norm_AB);
            for (int i = 0; i <= numOfInterPoints - 1; i++)
            {
                temp.X = A[0] + (1.0 / numOfInterPoints) * i * delta_x;
                temp.Y = A[1] + (1.0 / numOfInterPoints) * i * delta_y;
                temp.Z = A[2] + (1.0 / numOfInterPoints) * i * delta_z;
                output.Add(temp);
            }
            return 1;
        }
        /// <summary>
        /// 插值走渐开线
        /// </summary>
        /// <param name="keyPoints":原始关键点序列,Global坐标系下
        /// <param name="deta">长度均分
        /// <param name="numOfTurns">圈数，整数，普通螺旋线必须大于等于1，整数
        /// <param name="output">输出的代插曲线点序列vector
        /// <param name="isClose">封闭为1，不封闭为0*/
        private static int GetEvolventCurve(XYZ[] keyPoints, int numOfPoints,double deta, List<XYZ> output, ref int numOfInterPoints, int numOfTurns = 1, RotationDirection rotationDirection = RotationDirection.Clockwise, bool isClose = false)
        {
            // Samples a circle involute around center C, the last key point, from the first key
            // point A and the second-to-last key point B. The nearer of A and B sets the base
            // radius, theta_Max comes from their angle, ABangle and the turn count, and points
            // follow every deta of involute arc length by bisection, starting with A itself. With
            // isClose a full circle at the final radius is appended, starting at the last sample.
            var A = VectorBuilder.DenseOfArray(new double[3] { keyPoints[0].X, keyPoints[0].Y, keyPoints[0].Z });
            var B = VectorBuilder.DenseOfArray(new double[3] { keyPoints[numOfPoints - 2].X, keyPoints[numOfPoints - 2].Y, keyPoints[numOfPoints - 2].Z });
            var C = VectorBuilder.DenseOfArray(new double[3] { keyPoints[numOfPoints - 1].X, keyPoints[numOfPoints - 1].Y, keyPoints[numOfPoints - 1].Z });
            Vector<double> A_C = VectorBuilder.Dense(new double[3] { A[0] - C[0], A[1] - C[1], A[2] - C[2] });
            Vector<double> B_C = VectorBuilder.Dense(new double[3] { B[0] - C[0], B[1] - C[1], B[2] - C[2] });
            // After this swap A_C holds the shorter offset from C, whose length becomes the base
            // radius; A itself is not swapped and is still the first output point.
            if (A_C.Norm(2) >= B_C.Norm(2))//a<b?
            {
                var temp = A_C;
                A_C = B_C;
                B_C = temp;
            }
            var CrossAC_BC = Cross(A_C, B_C, 3);
            var N_C_BC = CrossAC_BC;
            double radius = A_C.Norm(2);
            // Angle between the two offsets in [0, π]; ABangle is acos(radius / |B_C|).
            double ACangle = Math.Acos((A_C * B_C) / (A_C.Norm(2) * B_C.Norm(2)));
            double ABangle = Math.Acos(radius / B_C.Norm(2));
            // Direction is judged by the sign of the cross product's Z component, so it refers to
            // the global Z axis: counter-clockwise with a negative component or clockwise with a
            // positive one switches to the reflex angle 2π - ACangle, and a negative component
            // flips the plane normal.
            if ((rotationDirection == RotationDirection.CounterClockwise) && CrossAC_BC[2] < 0)
            {
                ACangle = 2 * PI - ACangle;
                N_C_BC = N_C_BC * (-1.0);
            }
            else if (rotationDirection == RotationDirection.Clockwise)
            {
                if (CrossAC_BC[2] < 0)
                {
                    N_C_BC = N_C_BC * (-1.0);
                }
                else if (CrossAC_BC[2] > 0)
                {
                    ACangle = 2 * PI - ACangle;
                }
            }
            // Each extra turn adds 2π: ABangle 0.5, ACangle 1.0 and two turns give theta_Max ≈ 1.5
            // + 6.283 = 7.783.
            double theta_Max = ABangle + ACangle + 2 * PI * (numOfTurns - 1);
            var AC_N = Cross(A_C, N_C_BC, 3);
            var A_C_uni = A_C / A_C.Norm(2);
            var AC_N_uni = AC_N / AC_N.Norm(2);
            // Local frame: x along A_C, z along the chosen normal and y from A_C × normal, negated
            // for counter-clockwise travel.
            if (rotationDirection == RotationDirection.CounterClockwise)
                AC_N_uni = -AC_N_uni;
            var N_N_uni = N_C_BC / N_C_BC.Norm(2);
            var newCoordinateSystem = MatrixBuilder.DenseOfColumnVectors(new Vector<double>[3] { A_C_uni, AC_N_uni, N_N_uni });
            // Sample count from total arc length radius·theta_Max²/2: radius 1, theta_Max 3 and
            // deta 0.5 give floor(4.5 / 0.5) = 9, then one more for A.
            numOfInterPoints = (int)Math.Floor(LengthOfEvolvent(theta_Max, radius) / deta);
            var p = VectorBuilder.Dense(new double[3] { 0, 0, 0 });
            var t = VectorBuilder.Dense(new double[3] { 0, 0, 0 });
            output.Add(new XYZ(A[0],A[1],A[2]));
            numOfInterPoints = numOfInterPoints + 1;
            double theta = 0;
            double x = 0;
            // Sample i sits at arc length i·deta; the involute radius·(cos θ + θ sin θ, sin θ - θ
            // cos θ) starts at (radius, 0, 0), which the frame maps to the end of the shorter
            // offset from C.
            for (int i = 1; i <= numOfInterPoints - 1; i++)
            {
                x = i * deta;
                theta = DichotomySolveEvolvent(0.0, theta_Max, x, 1e-5, radius, LengthOfEvolvent);
                p[0] = radius * (Math.Cos(theta) + theta * Math.Sin(theta));
                p[1] = radius * (Math.Sin(theta) - theta * Math.Cos(theta));
                p[2] = 0;
                t = newCoordinateSystem * p + C;
                output.Add(new XYZ(t.ToArray()));
            }
            // The closing circle passes through the last sample and points 1 and 2 radians further
            // round in the plane of A_C and the last offset; GetCircleCurve with isFull 1 traces
            // one full turn ending just before the last sample.
            if (isClose)
            {
                XYZ last=output.Last();
                B[0] = last.X;
                B[1] = last.Y;
                B[2] = last.Z;
                B_C = B - C;
                var N_D = Cross(A_C, B_C, 3);
                var E_C = Cross(B_C, N_D, 3);
                double radiuss = B_C.Norm(2);
                B_C = B_C.Normalize(2);
                E_C = E_C.Normalize(2);
                var F = radiuss * Math.Cos(1) * B_C + radiuss * Math.Sin(1) * E_C + C;
                var G = radiuss * Math.Cos(2) * B_C + radiuss * Math.Sin(2) * E_C + C;
                // GetCircleCurve replaces numTmp through ref with its own count, so this estimate
                // is not what gets added below.
                int numTmp = (int)Math.Floor((2 * numOfTurns * PI * radiuss / deta));
                List<XYZ> pointsTmp = new List<XYZ>();
                GetCircleCurve(new XYZ[3] { new XYZ(B[0], B[1], B[2]), new XYZ(F[0], F[1], F[2]), new XYZ(G[0], G[1], G[2]) },
                              3, deta, pointsTmp, ref numTmp, 1, 1);
                numOfInterPoints = numOfInterPoints + numTmp;
                foreach (var kk in pointsTmp)
                {
                    output.Add(kk);
                }
            }
            return 1;
        }
        /// <summary>
        /// 插值计算螺旋线
        /// </summary>
        /// <param name="points"></param>
        /// <param name="numOfPoints"></param>
        /// <param name="deta"></param>
        /// <param name="output"></param>
        /// <param name="numOfInterPoints"></param>
        /// <param name="numOfTurns"></param>
        /// <param name="rotationDirection"></param>
        /// <param name="normal"></param>
        private static int GetHelixCurve(XYZ[] points, int numOfPoints, double deta, List<XYZ> output, ref int numOfInterPoints, int numOfTurns = 1, RotationDirection rotationDirection = RotationDirection.Clockwise, double[] normal = null)
        {
            // Samples a spiral helix from the first key point A toward the second-to-last key
            // point B around an axis through center C, the last key point, along normal (default
            // +Z). Radius changes by stepDis and height by heightDiff per radian turned, and
            // points follow every deta of arc length by bisection on the spiral length; with one
            // turn B itself is appended at the end.
            var A = VectorBuilder.DenseOfArray(new double[3] { points[0].X, points[0].Y, points[0].Z });
            var B = VectorBuilder.DenseOfArray(new double[3] { points[numOfPoints - 2].X, points[numOfPoints - 2].Y, points[numOfPoints - 2].Z });
            var C = VectorBuilder.DenseOfArray(new double[3] { points[numOfPoints - 1].X, points[numOfPoints - 1].Y, points[numOfPoints - 1].Z });
            Vector<double> N_C = new DenseVector(new double[3]);
            // Without a three-element normal the axis is +Z; the center-taking
            // GetInterpolationCurve does not pass one.
            if (normal == null || normal.Length != 3)
            {
                N_C = VectorBuilder.DenseOfArray(new double[3] { 0, 0, 1 });
            }
            else
            {
                N_C = VectorBuilder.DenseOfArray(normal);
            }
            N_C = N_C.Normalize(2);
            double radius = 0, stepDis = 0, heightDiff = 0;
            double theta_Max = 0;
            double theta_Min = 0;
            double length = 0;
            // 极角变化量，极角比例
            double theta_fai = 0;
            double theta_h = 0;
            // Helix模型中，u轴方向的单位方向向量
            Vector<double> u = VectorBuilder.Dense(3);
            Vector<double> w = VectorBuilder.Dense(3);
            Vector<double> N_N_re = VectorBuilder.Dense(3);
            // A starting exactly on C is the closed case: the spiral grows from A itself over
            // numOfTurns full turns.
            bool isCircle = A[0] - C[0] == 0 && A[1] - C[1] == 0 && A[2] - C[2] == 0;
            Matrix<double> newCoordinateSystem = MatrixBuilder.Dense(3, 3);
            // 封闭曲线无需确定中心，起点即中心
            if (isCircle)
            {
                // The center here is the origin, so startMove is A and AB is the offset from A to
                // B.
                Vector<double> center = VectorBuilder.DenseOfArray(new double[3] { 0.0, 0.0, 0.0 });
                Vector<double> startMove = A - center;
                Vector<double> AB = B - startMove;
                // 弧度制极角后的弧度值总计
                double theta = numOfTurns * 2 * Math.PI;
                // Radial growth per radian from the XY offset and height growth per radian from
                // its Z part: AB (10, 0, 5) over one turn of 2π gives about 1.59 and 0.80.
                stepDis = Math.Sqrt((Math.Pow(AB[0], 2) + Math.Pow(AB[1], 2)) / Math.Pow(theta, 2));
                heightDiff = AB[2] / theta;
                // 0-2pi的XY平面内极角
                double angle = Math.Acos(AB[0] / Math.Sqrt(Math.Pow(AB[0], 2) + Math.Pow(AB[1], 2)));
                // acos gives 0 to π; a negative Y offset moves the angle into the lower half.
                if (AB[1] < 0)
                    angle = 2 * Math.PI - angle;
                // Local x points along AB's XY direction, so after whole turns the spiral lands on
                // the line toward B.
                u = VectorBuilder.DenseOfArray(new double[3] { Math.Cos(angle), Math.Sin(angle), 0 });
                w = VectorBuilder.DenseOfArray(new double[3] { -Math.Sin(angle), Math.Cos(angle), 0 });
                N_N_re = VectorBuilder.DenseOfArray(new double[3] { 0, 0, 1 });
                // Per-turn growth values in the form GetLengthOfArchimedesHelix takes.
                theta_fai = stepDis * 2 * Math.PI;
                theta_h = heightDiff * 2 * Math.PI;
                theta_Min = 0;
                theta_Max = theta;
                length = GetLengthOfArchimedesHelix(theta_fai, theta_h, theta_Max) - GetLengthOfArchimedesHelix(theta_fai, theta_h, theta_Min);
            }
            else
            {// 非封闭曲线，求半径，距离，高度差
                // Open case: C is moved along the axis to A's height, the matching axis point at
                // B's height is found, and both radii and the swept angle are measured from those
                // points.
                Vector<double> AC = A - C;
                Vector<double> BC = B - C;
                // tmp is A's height above C measured along the axis.
                double tmp = N_C * AC;
                Vector<double> pointOnPingMian = C + N_C * tmp;
                if (pointOnPingMian != C)
                    C = pointOnPingMian;
                tmp = N_C * (B - pointOnPingMian);
                Vector<double> TheoreticalPoint = C + N_C * tmp;
                // radius belongs to A and radiusTMP to B, each measured from the axis point at its
                // own height.
                radius = (A - pointOnPingMian).Norm(2);
                double radiusTMP = (B - TheoreticalPoint).Norm(2);
                AC = A - pointOnPingMian;
                BC = B - TheoreticalPoint;
                // Swept angle in [0, π] between the two radial offsets; travel against the turn
                // implied by their cross product switches to the reflex angle.
                double tmp_theta = Math.Acos(AC * BC / AC.Norm(2) / BC.Norm(2));
                if ((Cross(AC, BC, 3) * N_C < 0) && (rotationDirection == RotationDirection.CounterClockwise))
                {
                    tmp_theta = 2 * Math.PI - tmp_theta;
                }
                else if ((Cross(AC, BC, 3) * N_C > 0) && rotationDirection == RotationDirection.Clockwise)
                {
                    tmp_theta = 2 * Math.PI - tmp_theta;
                }
                N_N_re = N_C;
                u = AC.Normalize(2);
                w = Cross(N_N_re, u, 3);
                // w = normal × u turns counter-clockwise about the normal, and is negated for
                // clockwise travel.
                if (rotationDirection == RotationDirection.Clockwise)
                {
                    w = w * (-1.0);
                }
                // Per-radian radial and height growth: radius 10 growing to 14 over π/2 gives
                // stepDis ≈ 2.546.
                stepDis = (radiusTMP - radius) / tmp_theta;
                heightDiff = (((TheoreticalPoint - C) * N_C) - ((pointOnPingMian - C) * N_C)) / tmp_theta;
                // On an Archimedean spiral r = stepDis·θ, so A's radius sits at θ = radius /
                // stepDis, and theta_Max adds the sweep and 2π per extra turn: radius 10 with
                // stepDis 2.546 gives theta_Min ≈ 3.93.
                theta_Min = radius / stepDis;
                theta_Max = theta_Min + tmp_theta + 2 * Math.PI * (numOfTurns - 1);
                theta_fai = stepDis * 2 * Math.PI;
                theta_h = heightDiff * 2 * Math.PI;
                // 避免极角范围出现负的情况，要统一旋转方向
                if (theta_fai < 0)
                {
                    // A shrinking spiral has negative growth; negating the growth and mirroring
                    // the angle range keeps the length function's radial term positive.
                    theta_fai = theta_fai * (-1.0);
                    double tmp_theta_left = -1.0 * theta_Min;
                    theta_Min = -1.0 * theta_Max;
                    theta_Max = tmp_theta_left;
                }
                // Length is the difference of the antiderivative at both ends of the angle range.
                length = GetLengthOfArchimedesHelix(theta_fai, theta_h, theta_Max) - GetLengthOfArchimedesHelix(theta_fai, theta_h, theta_Min);
                // 起止半径相同（圆柱螺旋线），弧长与极角成正比
                if (stepDis == 0)
                {
                    // Constant radius gives a cylindrical helix of length √(radius² + heightDiff²)
                    // per radian, and the sampling below finds the angle directly instead of by
                    // bisection.
                    theta_Min = 0;
                    length = Math.Sqrt(radius * radius + heightDiff * heightDiff) * (tmp_theta + 2 * Math.PI * (numOfTurns - 1));
                }
            }
            // 新坐标系下新矩阵
            newCoordinateSystem = MatrixBuilder.DenseOfColumnVectors(new Vector<double>[3] { u, w, N_N_re });
            // 求插补点个数
            numOfInterPoints = (int)Math.Floor(length / deta);
            var P = VectorBuilder.Dense(new double[3] { 0, 0, 0 });
            var PN = VectorBuilder.Dense(new double[3] { 0, 0, 0 });
            // 求插补点坐标
            numOfInterPoints = numOfInterPoints + 1;
            double tmpLength = 0; double tmpItera = 0; double a3 = 0;
            double[] tempPoint = new double[3];
            // numOfInterPoints samples at arc lengths 0, deta, 2·deta and so on, each offset by
            // the length at theta_Min so the bisection target lies on the same antiderivative
            // scale.
            for (int i = 0; i <= numOfInterPoints - 1; i++)
            {
                tmpLength = deta * i + GetLengthOfArchimedesHelix(theta_fai, theta_h, theta_Min);
                tmpItera = stepDis == 0 ? deta * i / Math.Sqrt(radius * radius + heightDiff * heightDiff) : DichotomySolveHelix(theta_Min, theta_Max, tmpLength, 1e-5, theta_fai, theta_h, GetLengthOfArchimedesHelix);
                // a3 is the angle turned since A; radius + stepDis·a3 and heightDiff·a3 give the
                // local position, which the u, w, normal frame maps onto C.
                a3 = tmpItera - theta_Min;
                P[0] = (radius + stepDis * a3) * Math.Cos(a3);
                P[1] = (radius + stepDis * a3) * Math.Sin(a3);
                P[2] = heightDiff * a3;
                PN = newCoordinateSystem * P + C;
                output.Add(new XYZ(PN.ToArray()));
            }
            //根据圈数补充插补点
            if (numOfTurns == 1)
            {
                // With one turn B is appended as the exact end point; with more turns nothing is
                // added.
                output.Add(new XYZ(B[0],B[1],B[2]));
                numOfInterPoints = numOfInterPoints + 1;
            }
            return 1;
        }
        /// <summary>
        /// 整圆拟合点
        /// </summary>
        /// <param name="points"></param>
        /// <param name="deta"></param>
        /// <param name="output"></param>
        /// <param name="numOfInterPoints"></param>
        /// <param name="numOfTurns"></param>
        private static int GetCircleFittingCurve(XYZ[] points, int numOfPoints, double deta, List<XYZ> output, ref int numOfInterPoints, int numOfTurns)
        {
            // Fits a circle to all points, then samples numOfTurns full turns of it from three
            // points 120 degrees apart in the fitted basis, starting and ending in the e1
            // direction rather than at any input point. A singular fit returns -1.
            double[] normalVector = new double[3];
            int numOfPointsTMP = points.Length;
            double[,] pointsTMP = new double[numOfPointsTMP, 3];
            for (int i = 0; i < numOfPointsTMP; i++)
            {
                pointsTMP[i, 0] = points[i].X;
                pointsTMP[i, 1] = points[i].Y;
                pointsTMP[i, 2] = points[i].Z;
            }
            // param holds center, e1, e2 and radius in Fitting's layout.
            double[] param = Fitting(MatrixBuilder.DenseOfArray(pointsTMP), numOfPoints, ref normalVector);
            if (param == null)
                return -1;
            var C_Vector = VectorBuilder.DenseOfArray(new double[3] { param[0], param[1], param[2] });
            var e1_Vector = VectorBuilder.DenseOfArray(new double[3] { param[3], param[4], param[5] });
            var e2_Vector = VectorBuilder.DenseOfArray(new double[3] { param[6], param[7], param[8] });
            // p, q and r sit at 0, 120 and 240 degrees; since e2 = N × e1 they run
            // counter-clockwise about the fitted normal, and GetCircleCurve travels in that order.
            var Point_p = C_Vector + e1_Vector * param[9] * Math.Cos(0) + e2_Vector * param[9] * Math.Sin(0);
            var Point_q = C_Vector + e1_Vector * param[9] * Math.Cos(2.0 * PI / 3.0) + e2_Vector * param[9] * Math.Sin(2.0 * PI / 3.0);
            var Point_r = C_Vector + e1_Vector * param[9] * Math.Cos(4.0 * PI / 3.0) + e2_Vector * param[9] * Math.Sin(4.0 * PI / 3.0);
            // isFull 1 adds the closing arc, so numOfTurns 2 gives 7 visits and six arcs, two full
            // loops.
            GetCircleCurve(new XYZ[3] { new XYZ(Point_p[0], Point_p[1], Point_p[2]), new XYZ(Point_q[0], Point_q[1], Point_q[2]),
                                      new XYZ(Point_r[0], Point_r[1], Point_r[2]) }, 3, deta, output, ref numOfInterPoints, numOfTurns, 1);
            // The start point closes the loop as the final sample.
            output.Add(new XYZ(Point_p[0], Point_p[1], Point_p[2]));
            numOfInterPoints = numOfInterPoints + 1;
            return 1;
        }
        private static double CalculateAxisCoordinate(double a, double b, double c, double d, double t, double u)
        {
            // One coordinate of a cardinal spline segment: a and d are the outer controls, b and c
            // the segment ends, t the tension and u the parameter in [0, 1]. It returns b at u 0
            // and c at u 1, with tangents t·(c - a) and t·(d - b), so t 0.5 gives a Catmull-Rom
            // curve.
            return a * (2 * t * u * u - t * u * u * u - t * u) + b * ((2 - t) * u * u * u + (t - 3) * u * u + 1) + c * ((t - 2) * u * u * u + (3 - 2 * t) * u * u + t * u) + d * (t * u * u * u - t * u * u);
        }
        private static double CardinalSpline_ArcLength_IntegralFunc(double u, double[,] controlPoints, double t)
        {
            // Speed |dP/du| of the segment at u: the per-axis derivative of
            // CalculateAxisCoordinate combined as a Euclidean norm.
            double sum = 0;
            // controlPoints must be 4x3; any other size yields 0.
            if (controlPoints.Length != 12) return 0;
            for (int i = 0; i < 3; i++)
            {
                double tmp = controlPoints[0, i] * (4 * t * u - 3 * t * u * u - t) + controlPoints[1, i] * (3 * (2 - t) * u * u + 2 * (t - 3) * u) + controlPoints[2, i] * (3 * (t - 2) * u * u + 2 * (3 - 2 * t) * u + t) + controlPoints[3, i] * (3 * t * u * u - 2 * t * u);
                sum = sum + Math.Pow(tmp, 2);
            }
            sum = Math.Sqrt(sum);
            return sum;
        }
        private static double CardinalSplineGaussLegendre(double left, double right, double[,] controlPoints, double tension)
        {
            // Five-point Gauss-Legendre rule on [left, right]: nodes on [-1, 1] are moved by the
            // interval midpoint and half-width, and the weights are scaled by the half-width.
            double[] w = new double[5] { 0.5688888888888888889, 0.4786286704993664680, 0.4786286704993664680, 0.2369268850561890875, 0.2369268850561890875 };
            double[] t = new double[5] { 0.0, -0.5384693101056830910, 0.5384693101056830910, -0.9061798459386639928, 0.9061798459386639928 };
            double sum = 0;
            for (int i = 0; i < 5; i++)
            {
                sum = sum + 0.5 * (right - left) * w[i] * CardinalSpline_ArcLength_IntegralFunc(0.5 * (right - left) * t[i] + (right + left) / 2.0, controlPoints, tension);
            }
            return sum;
        }
        /// <summary>
        /// 计算样条曲线长度，牛顿迭代法反求t
        /// </summary>
        /// <param name="left">求长度定积分下限</param>
        /// <param name="right">求长度定积分上限</param>
        /// <param name="s">自变量（弧长）</param>
        /// <param name="eps">迭代精度</param>
        /// <param name="controlPoints">输入的原始控制坐标点（作用于弧长公式）</param>
        /// <returns>牛顿迭代法的求解t解</returns>
        private static double NewtonIteration_SolveCardinalSplinePoint(double left, double right, double s, double eps, double[,] controlPoints, double tension)
        {
            // Starts from the length-proportional guess s / total length, then takes Newton steps
            // u -= (L(0, u) - s) / |P'(u)|, since the length's derivative is the speed. It stops
            // when a step is below eps and returns int.MinValue after 10000 steps; for s 0 with
            // non-zero speed at 0 the first step is zero and 0 comes back at once.
            double u = s / CardinalSplineGaussLegendre(left, right, controlPoints, tension);
            for (int i = 0; i < 10000; i++)
            {
                double pre = u;
                // Each length evaluation is a fresh five-point quadrature over [0, u].
                u = u - (CardinalSplineGaussLegendre(left, u, controlPoints, tension) - s) / (CardinalSpline_ArcLength_IntegralFunc(u, controlPoints, tension));
                if (Math.Abs(u - pre) < eps)
                    return u;
            }
            return int.MinValue;
        }
        #endregion

        /// <summary>
        ///     详细规划路径算法:轨迹插补
        /// </summary>
        /// <param name="input">图形插值参数</param>
        /// <param name="motionData">格式为(station ID)(time)(X,Y,Z轴)(A,B,C轴)(vel)(4,5,6轴)</param>
        /// <returns>获得的轨迹运动数据:X,Y,Z,A,B,C,vel</returns>
        public static int StraightTrajectory_5Axis(InputParamForStraightLine input, ref XYZABC[] motionData)
        {
            // Plans a five-axis path: positions lie on the straight line from the first to the
            // last key point, and each neighbouring pair of poses adds either an orientation-only
            // block, when their positions are closer than deta_len, or a block of numInterpPoints
            // or numInterpPoints + 1 poses on that line. Profiles are accumulated per run of
            // blocks of one kind and flushed with velParam for linear runs and angVelParam for
            // orientation runs; the final pose, queries, axis conversion and speeds follow.
            OutputParamOf5Axis outputDVT = new OutputParamOf5Axis();
            List<DisVelTime> outputDVTList = new List<DisVelTime>();
            // Zero seed: the first flush sees it as theLast and starts at distance and time 0, and
            // it stays as the first entry of disVelTime.
            outputDVTList.Add(new DisVelTime(0, 0, 0));
            // input.points is replaced by the preprocessed array, so the caller's input object
            // sees the inserted points.
            input.points = PreProcessing(input.points);
            var Point1 = VectorBuilder.DenseOfArray(input.points[0].ToArray());
            var Point2 = VectorBuilder.DenseOfArray(input.points[input.NumOfPoint - 1].ToArray());
            // Only X, Y, Z enter the span, so a path whose first and last positions coincide
            // returns -1 even if the angles differ.
            var Point1ToPoint2 = VectorBuilder.DenseOfArray(new double[3] { Point2[0] - Point1[0], Point2[1] - Point1[1], Point2[2] - Point1[2] });
            double normPoint1ToPoint2 = Point1ToPoint2.Norm(2);
            if (normPoint1ToPoint2 == 0)
            {
                return -1;
            }
            // 线性（直线、边长细分）
            // 求插补点个数
            int numInterpPoints = (int)Math.Floor(normPoint1ToPoint2 / input.deta_len);
            // Span covered by whole steps: a span of 1.0 with deta_len 0.3 gives numInterpPoints 3
            // and an offset of 0.9 along the direction.
            double x_ip = numInterpPoints * input.deta_len * (Point1ToPoint2[0] / normPoint1ToPoint2);
            double y_ip = numInterpPoints * input.deta_len * (Point1ToPoint2[1] / normPoint1ToPoint2);
            double z_ip = numInterpPoints * input.deta_len * (Point1ToPoint2[2] / normPoint1ToPoint2);
            // 5轴
            int[] numOfFiveAxisPoints = new int[input.NumOfPoint];
            // RTCP_degree receives each block's total turn from RtcpFor5Axis; isDoneRtcp records
            // whether the previous block was orientation-only.
            double RTCP_degree = 0;
            bool isDoneRtcp = false;
            // The running profile segment starts empty at sample 0.
            GetDVTpara dVTparam = new GetDVTpara(0,0,0);
            DisVelTime[] outputDVTTmp = new DisVelTime[1];
            // numOfFiveAxisPoints[0] is the running count of emitted poses and slot xx the count
            // for pair xx, used as the offset for local indices.
            for (int xx = 1; xx < input.NumOfPoint; xx++)
            {
                XYZABC Point1_temp = input.points[xx - 1];//RTCP 2段点
                XYZABC Point2_temp = input.points[xx];
                XYZABC[] fivePoint = new XYZABC[1];
                // Pairs whose positions are closer than deta_len become orientation-only blocks
                // held at the pair's first position.
                if (Math.Sqrt(Math.Pow(Point2_temp.X - Point1_temp.X, 2) + Math.Pow(Point2_temp.Y - Point1_temp.Y, 2) + Math.Pow(Point2_temp.Z - Point1_temp.Z, 2)) < input.deta_len)
                {
                    XYZABC theLast;
                    bool isStart;
                    // theLast and isStart tell RtcpFor5Axis whether earlier poses exist; the first
                    // block runs with isStart true.
                    if (outputDVT.coordinates.Count != 0)
                    {
                        theLast = outputDVT.coordinates.Last();
                        isStart = false;
                    }
                    else
                    {
                        theLast = new XYZABC();
                        isStart = true;
                    }
                    // Free mode with deta_deg as the angular step; a parallel pair gives a single
                    // copy of the start pose.
                    RtcpFor5Axis(Point1_temp, Point2_temp, input.deta_deg, ref RTCP_degree, ref fivePoint, theLast, isStart, 0);
                    numOfFiveAxisPoints[xx] = fivePoint.Length;
                    // index runs over this block's global positions; subtracting the running count
                    // gives the local index into fivePoint.
                    for (int index = numOfFiveAxisPoints[0]; index <= numOfFiveAxisPoints[0] + numOfFiveAxisPoints[xx] - 1; index++)
                    {
                        fivePoint[index - numOfFiveAxisPoints[0]].X = Point1_temp.X;
                        fivePoint[index - numOfFiveAxisPoints[0]].Y = Point1_temp.Y;
                        fivePoint[index - numOfFiveAxisPoints[0]].Z = Point1_temp.Z;
                        outputDVT.coordinates.Add(fivePoint[index - numOfFiveAxisPoints[0]]);
                    }
                    outputDVTTmp = new DisVelTime[fivePoint.Length];
                    // RtcpDVT returns 1 only when it flushed a linear run first, and only then are
                    // those samples appended.
                    if (RtcpDVT(RTCP_degree, fivePoint.Length, isDoneRtcp, isStart, ref dVTparam, input.deta_deg, ref outputDVTTmp, outputDVTList.Last(), input.velParam.ToArray()) == 1)
                    {
                        foreach (var hh in outputDVTTmp)
                        {
                            outputDVTList.Add(hh);
                        }
                    }
                    // Advances the running pose count.
                    numOfFiveAxisPoints[0] = numOfFiveAxisPoints[0] + numOfFiveAxisPoints[xx];
                    isDoneRtcp = true;
                }
                else
                {
                    XYZABC theLast;
                    bool isStart;
                    if (outputDVT.coordinates.Count != 0)
                    {
                        theLast = outputDVT.coordinates.Last();
                        isStart = false;
                    }
                    else
                    {
                        theLast = new XYZABC();
                        isStart = true;
                    }
                    // Counted mode with numInterpPoints divisions, so every linear block has the
                    // same count; deta_len is passed as the step but replaced in this mode.
                    RtcpFor5Axis(Point1_temp, Point2_temp, input.deta_len, ref RTCP_degree, ref fivePoint, theLast, isStart, numInterpPoints);
                    numOfFiveAxisPoints[xx] = fivePoint.Length;
                    for (int index = numOfFiveAxisPoints[0]; index <= numOfFiveAxisPoints[0] + numOfFiveAxisPoints[xx] - 1; index++)
                    {
                        // Positions step from the first key point along the global first-to-last
                        // line, local index times deta_len, whichever pair this is.
                        fivePoint[index - numOfFiveAxisPoints[0]].X = Point1[0] + (1.0 / numInterpPoints) * (index - numOfFiveAxisPoints[0]) * x_ip;
                        fivePoint[index - numOfFiveAxisPoints[0]].Y = Point1[1] + (1.0 / numInterpPoints) * (index - numOfFiveAxisPoints[0]) * y_ip;
                        fivePoint[index - numOfFiveAxisPoints[0]].Z = Point1[2] + (1.0 / numInterpPoints) * (index - numOfFiveAxisPoints[0]) * z_ip;
                        outputDVT.coordinates.Add(fivePoint[index - numOfFiveAxisPoints[0]]);
                    }
                    // Consecutive linear blocks share one profile segment: each adds
                    // numInterpPoints steps of deta_len and the full span length.
                    if (isDoneRtcp == false)
                    {
                        for (int index = 0; index < numInterpPoints; index++)
                        {
                            dVTparam.lengthBetweenPoints.Add(input.deta_len);
                        }
                        dVTparam.Modify(numInterpPoints, normPoint1ToPoint2);
                    }
                    else
                    {
                        // After an orientation run, that run is flushed with angVelParam before
                        // this block starts a new segment.
                        outputDVTTmp = new DisVelTime[1];
                        if (GetDisVelTime(ref outputDVTTmp, outputDVTList.Last(), input.angVelParam.ToArray(), dVTparam.lengthBetweenPoints, dVTparam.length, dVTparam.indexOfEnd - dVTparam.indexOfStart) == 2)
                        {
                            dVTparam.indexOfEnd = dVTparam.indexOfEnd - 1;
                        }
                        // Orientation-only samples do not advance along the path, so each takes
                        // the distance of the one before, all equal to sample 0's.
                        for (int index = 1; index < dVTparam.indexOfEnd - dVTparam.indexOfStart; index++)
                        {
                            outputDVTTmp[index].dis = outputDVTTmp[index - 1].dis;
                        }
                        foreach (var hh in outputDVTTmp)
                        {
                            outputDVTList.Add(hh);
                        }
                        // The new segment begins at the old end with a one-sample range that
                        // Modify grows by numInterpPoints.
                        dVTparam = new GetDVTpara(dVTparam.indexOfEnd, dVTparam.indexOfEnd+1,0);
                        for (int index = 0; index < numInterpPoints; index++)
                        {
                            dVTparam.lengthBetweenPoints.Add(input.deta_len);
                        }
                        dVTparam.Modify( numInterpPoints, normPoint1ToPoint2);
                    }
                    isDoneRtcp = false;
                    numOfFiveAxisPoints[0] = numOfFiveAxisPoints[0] + numOfFiveAxisPoints[xx];
                }
                // Forces a full garbage collection after every pair.
                GC.Collect();
            }
            // 最后一个关键点补充
            double[] final = new double[2] { -Point2[4], Point2[5] + 180 };
            // Alternative final pose (-B, C + 180), brought back by 360 when it reaches 180: C 30
            // gives -150 and C -30 gives 150.
            if (final[1] >= 180)
                final[1] = Point2[5] - 180;
            // The equivalent pose replaces the last key point's angles when it is no farther in
            // summed B and C change from the last emitted pose; ties go to the alternative.
            if (Math.Abs(Point2[4] - outputDVT.coordinates[numOfFiveAxisPoints[0] - 1].B) + Math.Abs(Point2[5] - outputDVT.coordinates[numOfFiveAxisPoints[0] - 1].C) >= (Math.Abs(final[0] - outputDVT.coordinates[numOfFiveAxisPoints[0] - 1].B) + Math.Abs(final[1] - outputDVT.coordinates[numOfFiveAxisPoints[0] - 1].C)))
            {
                Point2[4] = final[0]; Point2[5] = final[1];
            }
            // The last key point is appended because every block stops short of its end pose.
            outputDVT.coordinates.Add(new XYZABC(Point2.ToArray()));
            // The pose count includes that final point.
            outputDVT.numInterpPoints = numOfFiveAxisPoints[0] + 1;
            // Final flush: an orientation run uses angVelParam, while a linear run first gets one
            // more step, the six-coordinate distance to the appended point, and uses velParam.
            if (isDoneRtcp)
            {
                GetDisVelTime(ref outputDVTTmp, outputDVTList.Last(), input.angVelParam.ToArray(), dVTparam.lengthBetweenPoints, dVTparam.length, dVTparam.indexOfEnd - dVTparam.indexOfStart);
            }
            else
            {
                dVTparam.lengthBetweenPoints.Add(Math.Sqrt(LengthBetween2Points(outputDVT.coordinates[outputDVT.numInterpPoints - 1], outputDVT.coordinates[outputDVT.numInterpPoints - 2])));
                dVTparam.Modify(1, dVTparam.lengthBetweenPoints.Last());
                GetDisVelTime(ref outputDVTTmp, outputDVTList.Last(), input.velParam.ToArray(), dVTparam.lengthBetweenPoints, dVTparam.length, dVTparam.indexOfEnd-dVTparam.indexOfStart);
            }
            foreach (var hh in outputDVTTmp)
            {
                outputDVTList.Add(hh);
            }
            // disVelTime is the zero seed followed by every flushed block in order.
            outputDVT.disVelTime = outputDVTList.ToArray();
            // motionData is reallocated at the pose count, so any array passed in is discarded.
            motionData = new XYZABC[outputDVT.numInterpPoints];
            outputDVT.PointTimeSet = new TimeOrDisSetOfOutput[input.numTime];
            outputDVT.PointDisSet = new TimeOrDisSetOfOutput[input.numDis];
            // Queries run only for non-zero counts; timeSet and disSet must hold at least numTime
            // and numDis entries.
            if (input.numTime != 0)
            {
                ControlByTime(input.numTime, input.timeSet, outputDVT.disVelTime, outputDVT.coordinates, outputDVT.numInterpPoints, ref outputDVT.PointTimeSet);
            }
            if (input.numDis != 0)
            {
                ControlByDis(input.numDis, input.disSet, outputDVT.disVelTime, outputDVT.coordinates, outputDVT.numInterpPoints, ref outputDVT.PointDisSet);
            }
            // Axis conversion must run before SpeedPlanning, which reads the converted values.
            GenerateMotionData(input.stationID, outputDVT.coordinates, outputDVT.numInterpPoints,ref motionData);
            SpeedPlanning(outputDVT.disVelTime, outputDVT.numInterpPoints, ref motionData);
            return 1;
        }
    }
}
