/*
 * Wraps native trajectory-planning functions exported by a DLL behind static methods that each
 * take an input-parameter object and fill an OutputOfTra. Each wrapper flattens the velocity and
 * angular-velocity structs into five-element arrays, allocates output buffers from the input's
 * capacity counts, and calls its native function. Only on a native return of exactly 1 does it
 * unpack the flat ten-doubles-per-entry time and distance query results into PointTimeOrDisSet
 * lists. The input classes share a base holding the point array, buffer capacities, motion limits
 * and query sets, and derived classes add shape-specific fields. Callers must set point, timeSet,
 * disSet and the counts before calling, because every buffer is sized from those counts.
 */
using System.Collections.Generic;

namespace Garretor.Motion.TrajectoryPlanningsCPP
{
    /// <summary>
    /// Holds no state, so each call depends only on its Input and Output arguments.
    /// </summary>
    static public class TrajectoryPlanningByCPP
    {
        //*********************函数声明********************************
        [System.Runtime.InteropServices.DllImport("Trajectory_Planning.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern int GetStraightLine(int numPoint, double[] point, double[] deta_t, int num1, double[] coordinates, out int numInterpPoints, double[] v_a, double[] w_alpha, ref double length, ref double time, int num2, double[] dis_v_time, int numTime, int numDis, double[] timeSet, double[] disSet, double[] pointTimeSet, double[] pointDisSet);

        [System.Runtime.InteropServices.DllImport("Trajectory_Planning.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern int GetCircle(int numPoint, double[] point, int numCir, double[] deta_t, int num1, double[] coordinates, out int numInterpPoints, ref double length, ref double time, double[] v_a, double[] w_alpha, int num2, double[] dis_v_time, int numTime, int numDis, double[] timeSet, double[] disSet, double[] pointTimeSet, double[] pointDisSet);

        [System.Runtime.InteropServices.DllImport("Trajectory_Planning.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern int GetHelix(int numPoint, double[] point, double[] center, int numCir, int rotationDirection, double[] deta_t, int num1, double[] coordinates, out int numInterpPoints, double[] v_a, double[] w_alpha, ref double length, ref double time, int num2, double[] dis_v_time, int numTime, int numDis, double[] timeSet, double[] disSet, double[] pointTimeSet, double[] pointDisSet);

        [System.Runtime.InteropServices.DllImport("Trajectory_Planning.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern int GetEvolvent(int numPoint, double[] point, double[] center, int numCir, double[] deta_t, int num1, double[] coordinates, out int numInterpPoints, ref double length, ref double time, int rotationDirection, double[] v_a, double[] w_alpha, int num2, double[] dis_v_time, int numTime, int numDis, double[] timeSet, double[] disSet, double[] pointTimeSet, double[] pointDisSet);

        /// <summary>
        /// Takes numDivisions and a single deta_deg double in place of the deta_t array and numCir
        /// used by the other shapes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Trajectory_Planning.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern int GetSpline(int numPoint, double[] point, int numDivisions, double deta_deg, int num1, double[] coordinates, out int numInterpPoints, ref double length, ref double time, double[] v_a, double[] w_alpha, int num2, double[] dis_v_time, int numTime, int numDis, double[] timeSet, double[] disSet, double[] pointTimeSet, double[] pointDisSet);

        /// <summary>
        /// Passes numInterpPoints by ref, so the caller's current value goes in as well as coming
        /// out. It also appends the station_ID and motionData arguments after the query buffers.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("TrajectoryPlanning.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern int GetFittingCircle(int numPoint, double[] point, int numCir, double[] deta_t, int num1, double[] coordinates, ref int numInterpPoints, ref double length, ref double time, double[] v_a, double[] w_alpha, int num2, double[] dis_v_time, int numTime, int numDis, double[] timeSet, double[] disSet, double[] pointTimeSet, double[] pointDisSet, int station_ID, double[] motionData);

        //******************************************************************

        /*==============================================================================
        * 【函数名】： StraightLine
        * 【描述】  ： 直线轨迹规划
        * 【参数】  ： 输入参数：要进行高速轨迹规划的参数
        *              输出参数：规划得到的轨迹
        * 【返回值】： 1：表示规划成功
        *              0：表示规划失败
        ================================================================================*/
        public static int StraightLine(InputParamOfStraightLine Input, OutputOfTra Output)
        {
            // Packs the position step and the posture-angle step into the two-element array the
            // native call takes. Input is typed as InputParamOfStraightLine, so these read the
            // fields declared on that class, not the same-named fields on InputParamOfTra.
            double[] deta_t = { Input.deta_len, Input.deta_deg };

            // Flattened in the same order as V_a.ToArray: the three speeds first, then the two
            // accelerations. w_alpha uses the same five-slot layout for the angular values.
            double[] v_a = { Input.v_a.v0, Input.v_a.v1, Input.v_a.v2, Input.v_a.a0, Input.v_a.a1 };
            double[] w_alpha = { Input.w_alpha.w0, Input.w_alpha.w1, Input.w_alpha.w2, Input.w_alpha.alpha0, Input.w_alpha.alpha1 };

            // These scratch buffers take ten doubles per requested time or distance from the
            // native side, so numTime = 3 needs 30 doubles. A zero count gives an empty array, and
            // the matching unpacking loop below then does nothing.
            double[] pointTimeSet = new double[10 * Input.numTime];
            double[] pointDisSet = new double[10 * Input.numDis];
            // Reallocated on every call from the input capacities: six doubles per interpolated
            // point and three per dis_v_time row. With the defaults num1 = 12000 and num2 = 6000,
            // that is 72000 and 18000 doubles. These replace whatever arrays Output held before,
            // even if planning then fails.
            Output.coordinates = new double[6 * Input.num1];
            Output.dis_v_time = new double[3 * Input.num2];

            // Success means a native return of exactly 1, and any other value takes the else
            // branch. length and time go by ref, so the values Output already holds are what the
            // native side receives.
            if (TrajectoryPlanningByCPP.GetStraightLine(Input.numPoint, Input.point, deta_t, Input.num1, Output.coordinates, out Output.numInterpPoints, v_a, w_alpha, ref Output.length, ref Output.time, Input.num2, Output.dis_v_time, Input.numTime, Input.numDis, Input.timeSet, Input.disSet, pointTimeSet, pointDisSet) == 1)
            {
                // Unpacks each ten-double record. Slots 0 to 5 hold the six position and posture
                // values, slots 6 and 8 hold the left and right sequence numbers stored as
                // doubles, and slots 7 and 9 hold the left and right distances. Record i starts at
                // 10 * i, so record 2 occupies indices 20 to 29.
                for (int i = 0; i < Input.numTime; i++)
                {
                    // A fresh six-element array for each record, so list entries never share
                    // position storage.
                    double[] position = new double[6];
                    PointTimeOrDisSet pointTimeOrDisSet = new PointTimeOrDisSet(position);

                    for (int j = 0; j < 6; j++)
                    {
                        pointTimeOrDisSet.positionAndPosture[j] = pointTimeSet[10 * i + j];
                    }

                    // The cast truncates toward zero, so a stored 4.0 becomes 4.
                    pointTimeOrDisSet.seqNumLeft = (int)pointTimeSet[10 * i + 6];
                    pointTimeOrDisSet.disLeft = pointTimeSet[10 * i + 7];
                    pointTimeOrDisSet.seqNumRight = (int)pointTimeSet[10 * i + 8];
                    pointTimeOrDisSet.disRight = pointTimeSet[10 * i + 9];


                    // Results are appended, and nothing here clears the lists, so reusing one
                    // OutputOfTra across calls keeps the entries from earlier plans.
                    Output.PointTimeSet.Add(pointTimeOrDisSet);
                }


                // Same unpacking as the time loop, reading the distance-query buffer into
                // PointDisSet.
                for (int i = 0; i < Input.numDis; i++)
                {
                    double[] position = new double[6];
                    PointTimeOrDisSet pointTimeOrDisSet = new PointTimeOrDisSet(position);

                    for (int j = 0; j < 6; j++)
                    {
                        pointTimeOrDisSet.positionAndPosture[j] = pointDisSet[10 * i + j];
                    }

                    pointTimeOrDisSet.seqNumLeft = (int)pointDisSet[10 * i + 6];
                    pointTimeOrDisSet.disLeft = pointDisSet[10 * i + 7];
                    pointTimeOrDisSet.seqNumRight = (int)pointDisSet[10 * i + 8];
                    pointTimeOrDisSet.disRight = pointDisSet[10 * i + 9];

                    Output.PointDisSet.Add(pointTimeOrDisSet);
                }

                // Both lists are filled before returning, time queries first and then distance
                // queries.
                return 1;
            }
            else
            {
                // The lists stay as they were on failure, but coordinates and dis_v_time have
                // already been replaced, and the native call may have written numInterpPoints,
                // length and time.
                return 0;
            }
        }

        /*==============================================================================
        * 【函数名】： Circle
        * 【描述】  ： 圆弧轨迹规划
        * 【参数】  ： 输入参数：要进行高速轨迹规划的参数
        *              输出参数：规划得到的轨迹
        * 【返回值】： 1：表示规划成功
        *              0：表示规划失败
        ================================================================================*/
        public static int Circle(InputParamOfCircle Input, OutputOfTra Output)
        {
            // Built as in StraightLine, but from the deta_len and deta_deg declared on
            // InputParamOfCircle.
            double[] deta_t = { Input.deta_len, Input.deta_deg };

            double[] v_a = { Input.v_a.v0, Input.v_a.v1, Input.v_a.v2, Input.v_a.a0, Input.v_a.a1 };
            double[] w_alpha = { Input.w_alpha.w0, Input.w_alpha.w1, Input.w_alpha.w2, Input.w_alpha.alpha0, Input.w_alpha.alpha1 };

            double[] pointTimeSet = new double[10 * Input.numTime];
            double[] pointDisSet = new double[10 * Input.numDis];
            Output.coordinates = new double[6 * Input.num1];
            Output.dis_v_time = new double[3 * Input.num2];

            // numCir is passed after the points, and in this signature length and time come before
            // v_a and w_alpha.
            if (TrajectoryPlanningByCPP.GetCircle(Input.numPoint, Input.point, Input.numCir, deta_t, Input.num1, Output.coordinates, out Output.numInterpPoints, ref Output.length, ref Output.time, v_a, w_alpha, Input.num2, Output.dis_v_time, Input.numTime, Input.numDis, Input.timeSet, Input.disSet, pointTimeSet, pointDisSet) == 1)
            {
                for (int i = 0; i < Input.numTime; i++)
                {
                    double[] position = new double[6];
                    PointTimeOrDisSet pointTimeOrDisSet = new PointTimeOrDisSet(position);

                    for (int j = 0; j < 6; j++)
                    {
                        pointTimeOrDisSet.positionAndPosture[j] = pointTimeSet[10 * i + j];
                    }

                    pointTimeOrDisSet.seqNumLeft = (int)pointTimeSet[10 * i + 6];
                    pointTimeOrDisSet.disLeft = pointTimeSet[10 * i + 7];
                    pointTimeOrDisSet.seqNumRight = (int)pointTimeSet[10 * i + 8];
                    pointTimeOrDisSet.disRight = pointTimeSet[10 * i + 9];


                    Output.PointTimeSet.Add(pointTimeOrDisSet);
                }


                for (int i = 0; i < Input.numDis; i++)
                {
                    double[] position = new double[6];
                    PointTimeOrDisSet pointTimeOrDisSet = new PointTimeOrDisSet(position);

                    for (int j = 0; j < 6; j++)
                    {
                        pointTimeOrDisSet.positionAndPosture[j] = pointDisSet[10 * i + j];
                    }

                    pointTimeOrDisSet.seqNumLeft = (int)pointDisSet[10 * i + 6];
                    pointTimeOrDisSet.disLeft = pointDisSet[10 * i + 7];
                    pointTimeOrDisSet.seqNumRight = (int)pointDisSet[10 * i + 8];
                    pointTimeOrDisSet.disRight = pointDisSet[10 * i + 9];

                    Output.PointDisSet.Add(pointTimeOrDisSet);
                }

                return 1;
            }
            else
            {
                return 0;
            }
        }


        /*==============================================================================
        * 【函数名】： Helix
        * 【描述】  ： 螺旋线轨迹规划
        * 【参数】  ： 输入参数：要进行高速轨迹规划的参数
        *              输出参数：规划得到的轨迹
        * 【返回值】： 1：表示规划成功
        *              0：表示规划失败
        ================================================================================*/
        public static int Helix(InputParamOfHelix Input, OutputOfTra Output)
        {
            double[] deta_t = { Input.deta_len, Input.deta_deg };

            double[] v_a = { Input.v_a.v0, Input.v_a.v1, Input.v_a.v2, Input.v_a.a0, Input.v_a.a1 };
            double[] w_alpha = { Input.w_alpha.w0, Input.w_alpha.w1, Input.w_alpha.w2, Input.w_alpha.alpha0, Input.w_alpha.alpha1 };

            double[] pointTimeSet = new double[10 * Input.numTime];
            double[] pointDisSet = new double[10 * Input.numDis];
            Output.coordinates = new double[6 * Input.num1];
            Output.dis_v_time = new double[3 * Input.num2];

            // center and rotationDirection come from the input, and in this signature v_a and
            // w_alpha come before length and time.
            if (TrajectoryPlanningByCPP.GetHelix(Input.numPoint, Input.point, Input.center, Input.numCir, Input.rotationDirection, deta_t, Input.num1, Output.coordinates, out Output.numInterpPoints, v_a, w_alpha, ref Output.length, ref Output.time, Input.num2, Output.dis_v_time, Input.numTime, Input.numDis, Input.timeSet, Input.disSet, pointTimeSet, pointDisSet) == 1)
            {
                for (int i = 0; i < Input.numTime; i++)
                {
                    double[] position = new double[6];
                    PointTimeOrDisSet pointTimeOrDisSet = new PointTimeOrDisSet(position);

                    for (int j = 0; j < 6; j++)
                    {
                        pointTimeOrDisSet.positionAndPosture[j] = pointTimeSet[10 * i + j];
                    }

                    pointTimeOrDisSet.seqNumLeft = (int)pointTimeSet[10 * i + 6];
                    pointTimeOrDisSet.disLeft = pointTimeSet[10 * i + 7];
                    pointTimeOrDisSet.seqNumRight = (int)pointTimeSet[10 * i + 8];
                    pointTimeOrDisSet.disRight = pointTimeSet[10 * i + 9];


                    Output.PointTimeSet.Add(pointTimeOrDisSet);
                }


                for (int i = 0; i < Input.numDis; i++)
                {
                    double[] position = new double[6];
                    PointTimeOrDisSet pointTimeOrDisSet = new PointTimeOrDisSet(position);

                    for (int j = 0; j < 6; j++)
                    {
                        pointTimeOrDisSet.positionAndPosture[j] = pointDisSet[10 * i + j];
                    }

                    pointTimeOrDisSet.seqNumLeft = (int)pointDisSet[10 * i + 6];
                    pointTimeOrDisSet.disLeft = pointDisSet[10 * i + 7];
                    pointTimeOrDisSet.seqNumRight = (int)pointDisSet[10 * i + 8];
                    pointTimeOrDisSet.disRight = pointDisSet[10 * i + 9];

                    Output.PointDisSet.Add(pointTimeOrDisSet);
                }

                return 1;
            }
            else
            {
                return 0;
            }
        }


        /*==============================================================================
        * 【函数名】： Evolvent
        * 【描述】  ： 渐开线轨迹规划
        * 【参数】  ： 输入参数：要进行高速轨迹规划的参数
        *              输出参数：规划得到的轨迹
        * 【返回值】： 1：表示规划成功
        *              0：表示规划失败
        ================================================================================*/
        public static int Evolvent(InputParamOfEvolvent Input, OutputOfTra Output)
        {
            double[] deta_t = { Input.deta_len, Input.deta_deg };

            double[] v_a = { Input.v_a.v0, Input.v_a.v1, Input.v_a.v2, Input.v_a.a0, Input.v_a.a1 };
            double[] w_alpha = { Input.w_alpha.w0, Input.w_alpha.w1, Input.w_alpha.w2, Input.w_alpha.alpha0, Input.w_alpha.alpha1 };

            double[] pointTimeSet = new double[10 * Input.numTime];
            double[] pointDisSet = new double[10 * Input.numDis];
            Output.coordinates = new double[6 * Input.num1];
            Output.dis_v_time = new double[3 * Input.num2];

            // rotationDirection follows length and time here, unlike in GetHelix, so argument
            // order cannot be copied between the two calls.
            if (TrajectoryPlanningByCPP.GetEvolvent(Input.numPoint, Input.point, Input.center, Input.numCir, deta_t, Input.num1, Output.coordinates, out Output.numInterpPoints, ref Output.length, ref Output.time, Input.rotationDirection, v_a, w_alpha, Input.num2, Output.dis_v_time, Input.numTime, Input.numDis, Input.timeSet, Input.disSet, pointTimeSet, pointDisSet) == 1)
            {
                for (int i = 0; i < Input.numTime; i++)
                {
                    double[] position = new double[6];
                    PointTimeOrDisSet pointTimeOrDisSet = new PointTimeOrDisSet(position);

                    for (int j = 0; j < 6; j++)
                    {
                        pointTimeOrDisSet.positionAndPosture[j] = pointTimeSet[10 * i + j];
                    }

                    pointTimeOrDisSet.seqNumLeft = (int)pointTimeSet[10 * i + 6];
                    pointTimeOrDisSet.disLeft = pointTimeSet[10 * i + 7];
                    pointTimeOrDisSet.seqNumRight = (int)pointTimeSet[10 * i + 8];
                    pointTimeOrDisSet.disRight = pointTimeSet[10 * i + 9];


                    Output.PointTimeSet.Add(pointTimeOrDisSet);
                }


                for (int i = 0; i < Input.numDis; i++)
                {
                    double[] position = new double[6];
                    PointTimeOrDisSet pointTimeOrDisSet = new PointTimeOrDisSet(position);

                    for (int j = 0; j < 6; j++)
                    {
                        pointTimeOrDisSet.positionAndPosture[j] = pointDisSet[10 * i + j];
                    }

                    pointTimeOrDisSet.seqNumLeft = (int)pointDisSet[10 * i + 6];
                    pointTimeOrDisSet.disLeft = pointDisSet[10 * i + 7];
                    pointTimeOrDisSet.seqNumRight = (int)pointDisSet[10 * i + 8];
                    pointTimeOrDisSet.disRight = pointDisSet[10 * i + 9];

                    Output.PointDisSet.Add(pointTimeOrDisSet);
                }

                return 1;
            }
            else
            {
                return 0;
            }
        }


        /*==============================================================================
        * 【函数名】： Spline
        * 【描述】  ： 样条曲线轨迹规划
        * 【参数】  ： 输入参数：要进行高速轨迹规划的参数
        *              输出参数：规划得到的轨迹
        * 【返回值】： 1：表示规划成功
        *              0：表示规划失败
        ================================================================================*/
        public static int Spline(InputParamOfSpline Input, OutputOfTra Output)
        {
            // No deta_t array is built, because GetSpline takes numDivisions and a single deta_deg
            // value directly.
            double[] v_a = { Input.v_a.v0, Input.v_a.v1, Input.v_a.v2, Input.v_a.a0, Input.v_a.a1 };
            double[] w_alpha = { Input.w_alpha.w0, Input.w_alpha.w1, Input.w_alpha.w2, Input.w_alpha.alpha0, Input.w_alpha.alpha1 };

            double[] pointTimeSet = new double[10 * Input.numTime];
            double[] pointDisSet = new double[10 * Input.numDis];
            Output.coordinates = new double[6 * Input.num1];
            Output.dis_v_time = new double[3 * Input.num2];

            // Input.deta_deg reads the field declared on InputParamOfSpline, not the base-class
            // one.
            if (TrajectoryPlanningByCPP.GetSpline(Input.numPoint, Input.point, Input.numDivisions, Input.deta_deg, Input.num1, Output.coordinates, out Output.numInterpPoints, ref Output.length, ref Output.time, v_a, w_alpha, Input.num2, Output.dis_v_time, Input.numTime, Input.numDis, Input.timeSet, Input.disSet, pointTimeSet, pointDisSet) == 1)
            {
                for (int i = 0; i < Input.numTime; i++)
                {
                    double[] position = new double[6];
                    PointTimeOrDisSet pointTimeOrDisSet = new PointTimeOrDisSet(position);

                    for (int j = 0; j < 6; j++)
                    {
                        pointTimeOrDisSet.positionAndPosture[j] = pointTimeSet[10 * i + j];
                    }

                    pointTimeOrDisSet.seqNumLeft = (int)pointTimeSet[10 * i + 6];
                    pointTimeOrDisSet.disLeft = pointTimeSet[10 * i + 7];
                    pointTimeOrDisSet.seqNumRight = (int)pointTimeSet[10 * i + 8];
                    pointTimeOrDisSet.disRight = pointTimeSet[10 * i + 9];


                    Output.PointTimeSet.Add(pointTimeOrDisSet);
                }


                for (int i = 0; i < Input.numDis; i++)
                {
                    double[] position = new double[6];
                    PointTimeOrDisSet pointTimeOrDisSet = new PointTimeOrDisSet(position);

                    for (int j = 0; j < 6; j++)
                    {
                        pointTimeOrDisSet.positionAndPosture[j] = pointDisSet[10 * i + j];
                    }

                    pointTimeOrDisSet.seqNumLeft = (int)pointDisSet[10 * i + 6];
                    pointTimeOrDisSet.disLeft = pointDisSet[10 * i + 7];
                    pointTimeOrDisSet.seqNumRight = (int)pointDisSet[10 * i + 8];
                    pointTimeOrDisSet.disRight = pointDisSet[10 * i + 9];

                    Output.PointDisSet.Add(pointTimeOrDisSet);
                }

                return 1;
            }
            else
            {
                return 0;
            }
        }


        /*==============================================================================
        * 【函数名】： FittingCircle
        * 【描述】  ： 拟合圆轨迹规划，同时输出运动数据
        * 【参数】  ： 输入参数：要进行高速轨迹规划的参数
        *              输出参数：规划得到的轨迹
        * 【返回值】： 1：表示规划成功
        *              0：表示规划失败
        ================================================================================*/
        public static int FittingCircle(InputParamOfCircle Input, OutputOfTra Output)
        {
            // Shares InputParamOfCircle with Circle. The extra inputs are stationID from the base
            // class and the Output.motionData buffer.
            double[] deta_t = { Input.deta_len, Input.deta_deg };

            double[] v_a = { Input.v_a.v0, Input.v_a.v1, Input.v_a.v2, Input.v_a.a0, Input.v_a.a1 };
            double[] w_alpha = { Input.w_alpha.w0, Input.w_alpha.w1, Input.w_alpha.w2, Input.w_alpha.alpha0, Input.w_alpha.alpha1 };

            double[] pointTimeSet = new double[10 * Input.numTime];
            double[] pointDisSet = new double[10 * Input.numDis];
            Output.coordinates = new double[6 * Input.num1];
            Output.dis_v_time = new double[3 * Input.num2];

            // numInterpPoints goes by ref, so Output's prior value is passed in. motionData is not
            // reallocated here; the native side gets the 30000-element array created with the
            // OutputOfTra.
            if (TrajectoryPlanningByCPP.GetFittingCircle(Input.numPoint, Input.point, Input.numCir, deta_t, Input.num1, Output.coordinates, ref Output.numInterpPoints, ref Output.length, ref Output.time, v_a, w_alpha, Input.num2, Output.dis_v_time, Input.numTime, Input.numDis, Input.timeSet, Input.disSet, pointTimeSet, pointDisSet, Input.stationID, Output.motionData) == 1)
            {
                for (int i = 0; i < Input.numTime; i++)
                {
                    double[] position = new double[6];
                    PointTimeOrDisSet pointTimeOrDisSet = new PointTimeOrDisSet(position);

                    for (int j = 0; j < 6; j++)
                    {
                        pointTimeOrDisSet.positionAndPosture[j] = pointTimeSet[10 * i + j];
                    }

                    pointTimeOrDisSet.seqNumLeft = (int)pointTimeSet[10 * i + 6];
                    pointTimeOrDisSet.disLeft = pointTimeSet[10 * i + 7];
                    pointTimeOrDisSet.seqNumRight = (int)pointTimeSet[10 * i + 8];
                    pointTimeOrDisSet.disRight = pointTimeSet[10 * i + 9];


                    Output.PointTimeSet.Add(pointTimeOrDisSet);
                }


                for (int i = 0; i < Input.numDis; i++)
                {
                    double[] position = new double[6];
                    PointTimeOrDisSet pointTimeOrDisSet = new PointTimeOrDisSet(position);

                    for (int j = 0; j < 6; j++)
                    {
                        pointTimeOrDisSet.positionAndPosture[j] = pointDisSet[10 * i + j];
                    }

                    pointTimeOrDisSet.seqNumLeft = (int)pointDisSet[10 * i + 6];
                    pointTimeOrDisSet.disLeft = pointDisSet[10 * i + 7];
                    pointTimeOrDisSet.seqNumRight = (int)pointDisSet[10 * i + 8];
                    pointTimeOrDisSet.disRight = pointDisSet[10 * i + 9];

                    Output.PointDisSet.Add(pointTimeOrDisSet);
                }

                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    /* 速度参数 */
    public struct V_a
    {
        public double v0;   /* 起始速度 */
        public double v1;   /* 平直速度 */
        public double v2;   /* 结束速度 */
        public double a0;   /* 加速度 */
        public double a1;   /* 减速度 */

        /// <summary>
        /// Returns a new array on each call, in the order the native planners take: v0, v1, v2, a0,
        /// a1.
        /// </summary>
        public double[] ToArray()
        {
            return new double[] { v0, v1, v2, a0, a1 };
        }

        /// <summary>
        /// Parameters map by position to v0, v1, v2, a0 and a1.
        /// </summary>
        public V_a(double startVel, double vel, double endVel, double acc, double dec)
        {
            this.v0 = startVel;
            this.v1 = vel;
            this.v2 = endVel;
            this.a0 = acc;
            this.a1 = dec;
        }
    }

    /* 角速度参数 */
    public struct W_alpha
    {
        public double w0;       /* 起始角速度 */
        public double w1;       /* 平直角速度 */
        public double w2;       /* 结束角速度 */
        public double alpha0;   /* 加速角加速度 */
        public double alpha1;   /* 减速角加速度 */

        /// <summary>
        /// Same five-slot order as V_a.ToArray, for the angular values.
        /// </summary>
        public double[] ToArray()
        {
            return new double[] { w0, w1, w2, alpha0, alpha1 };
        }

        public W_alpha(double startVel, double vel, double endVel, double acc, double dec)
        {
            this.w0 = startVel;
            this.w1 = vel;
            this.w2 = endVel;
            this.alpha0 = acc;
            this.alpha1 = dec;
        }
    }


    /// <summary>
    /// One unpacked time or distance query result: six position and posture values plus the left
    /// and right sequence numbers and distances read from slots 6 to 9 of its ten-double record.
    /// </summary>
    public struct PointTimeOrDisSet
    {
        public double[] positionAndPosture;
        public int seqNumLeft;
        public int seqNumRight;
        public double disLeft, disRight;


        /// <summary>
        /// Stores the given array reference itself rather than a copy, so later writes through
        /// either reference are seen by both. It zeroes the four scalar fields.
        /// </summary>
        public PointTimeOrDisSet(double[] positAndPostu)
        {
            this.positionAndPosture = positAndPostu;
            this.seqNumLeft = 0;
            this.seqNumRight = 0;
            this.disLeft = 0;
            this.disRight = 0;
        }
    }


    /// <summary>
    /// Shared inputs for every planner. The derived classes have empty constructors, so the
    /// defaults set here apply to all of them.
    /// </summary>
    public abstract class InputParamOfTra
    {
        public double[] point;
        public int num1;    // 缓冲区容量（以数据点个数计）

        public V_a v_a;
        public W_alpha w_alpha;

        /// <summary>
        /// Capacity of dis_v_time in rows; the wrappers allocate three doubles per row.
        /// </summary>
        public int num2;

        /// <summary>
        /// Counts of time and distance queries. They size the ten-double-per-entry result buffers
        /// and bound the unpacking loops, and they are passed to the native side with timeSet and
        /// disSet.
        /// </summary>
        public int numTime;
        public int numDis;
        /// <summary>
        /// Not allocated by the constructor; the caller must supply both arrays before planning.
        /// </summary>
        public double[] timeSet;
        public double[] disSet;

        /// <summary>
        /// Passed to the native side only by FittingCircle.
        /// </summary>
        public int stationID;

        /// <summary>
        /// Every derived input class declares its own deta_len and deta_deg, which hide these. The
        /// planner methods read the derived fields, so assigning through an InputParamOfTra
        /// reference does not change what they read.
        /// </summary>
        public double deta_len;  // 直线位置步长
        public double deta_deg;  // 圆弧姿态角度步长

        /// <summary>
        /// point, timeSet and disSet stay null and numTime and numDis stay zero, so a freshly built
        /// input has no query points.
        /// </summary>
        public InputParamOfTra()
        {
            this.num1 = 12000;  // 12000
            this.num2 = 6000;  // 6000


            this.v_a.v0 = 0.1;
            this.v_a.v1 = 1.0;
            this.v_a.v2 = 0.2;
            this.v_a.a0 = 0.2;
            this.v_a.a1 = 0.2;

            this.w_alpha.w0 = 0.01;
            this.w_alpha.w1 = 0.05;
            this.w_alpha.w2 = 0.01;
            this.w_alpha.alpha0 = 0.01;
            this.w_alpha.alpha1 = 0.01;

            this.stationID = 1;
        }

        /// <summary>
        /// Derived from point at six doubles per point with integer division, so 18 doubles and 20
        /// doubles both give 3. Reading it while point is still null throws a
        /// NullReferenceException.
        /// </summary>
        public int numPoint
        {
            get
            {
                return point.Length / 6;
            }
        }
    }

    
    /// <summary>
    /// Its deta_len and deta_deg hide the base class's fields of the same names, and StraightLine
    /// reads these.
    /// </summary>
    public class InputParamOfStraightLine : InputParamOfTra
    {
        public double deta_len;  // 直线位置步长
        public double deta_deg;  // 圆弧姿态角度步长

        public InputParamOfStraightLine()
        {
            
        }
    }

    /// <summary>
    /// Used by both Circle and FittingCircle.
    /// </summary>
    public class InputParamOfCircle : InputParamOfTra
    {
        public int numCir;  // 旋转圈数

        public double deta_len;  // 直线位置步长
        public double deta_deg;  // 圆弧姿态角度步长

        public InputParamOfCircle()
        {
            
        }
    }

    /// <summary>
    /// center is not allocated by the constructor and must be set before Helix is called.
    /// </summary>
    public class InputParamOfHelix : InputParamOfTra
    {
        public double[] center;  // 旋转中心
        public int numCir;  // 旋转圈数
        public int rotationDirection;  // 旋转方向 0-逆时针，1-顺时针

        public double deta_len;  // 直线位置步长
        public double deta_deg;  // 圆弧姿态角度步长

        public InputParamOfHelix()
        {

        }
    }

    /// <summary>
    /// Same fields as InputParamOfHelix, but Evolvent passes rotationDirection to its native call
    /// at a different position.
    /// </summary>
    public class InputParamOfEvolvent : InputParamOfTra
    {
        public double[] center;  // 旋转中心
        public int numCir;  // 旋转圈数
        public int rotationDirection;  // 旋转方向 0-逆时针，1-顺时针

        public double deta_len;  // 直线位置步长
        public double deta_deg;  // 圆弧姿态角度步长

        public InputParamOfEvolvent()
        {

        }
    }

    /// <summary>
    /// Spline passes numDivisions and deta_deg from this class to the native call.
    /// </summary>
    public class InputParamOfSpline : InputParamOfTra
    {
        public int numDivisions;  // 划分次数

        public double deta_len;  // 直线位置步长
        public double deta_deg;  // 圆弧姿态角度步长

        public InputParamOfSpline()
        {

        }
    }

    /// <summary>
    /// Receives every planner's results. Each planner call replaces coordinates and dis_v_time and
    /// appends to the two lists.
    /// </summary>
    public class OutputOfTra
    {
        /// <summary>
        /// Created once with the object; the planners only ever append to it.
        /// </summary>
        public List<PointTimeOrDisSet> PointTimeSet = new List<PointTimeOrDisSet>();
        public List<PointTimeOrDisSet> PointDisSet = new List<PointTimeOrDisSet>();

        public double[] coordinates;   // 输出变长数组的首地址
        public double[] dis_v_time;
        public int numInterpPoints;   // 输出轨迹上型值点个数
        
        public double length;   // 输出轨迹长度
        public double time; // 输出总时间

        /// <summary>
        /// Allocated once per OutputOfTra at 30000 doubles and passed as-is to GetFittingCircle.
        /// The other planners do not use it.
        /// </summary>
        public double[] motionData = new double[3 * 10000];
    }
}
