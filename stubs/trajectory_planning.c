/* Plain stand-in for the maker's native planner (Trajectory_Planning.dll: GetStraightLine, GetCircle,
   GetHelix, GetEvolvent, GetSpline; TrajectoryPlanning.dll: GetFittingCircle). It does not rebuild the
   curve geometry: the trajectory is the key points themselves, walked in order at the constant speed v_a[1]. */
#include <math.h>

/* Shared by the six calls: fills the outputs from the key points and answers the time and distance queries
   with the pose on the segment [k, k+1] that holds it, then k+1, the distance from point k, k+2, the distance to point k+1. */
static int Plan(int numPoint, const double *point, int num1, double *coordinates, int *numInterpPoints,
                const double *v_a, double *length, double *time, int num2, double *dis_v_time, int numTime,
                int numDis, const double *timeSet, const double *disSet, double *pointTimeSet, double *pointDisSet)
{
    if (numPoint < 2 || numPoint > num1 || numPoint > num2 || v_a[1] <= 0)
        return 0;
    for (int k = 0; k < numPoint; k++)
    {
        const double *p = point + 6 * k;
        double dis = k == 0 ? 0 : dis_v_time[3 * k - 3] + sqrt(pow(p[0] - p[-6], 2) + pow(p[1] - p[-5], 2) + pow(p[2] - p[-4], 2));
        for (int j = 0; j < 6; j++)
            coordinates[6 * k + j] = p[j];
        dis_v_time[3 * k] = dis;
        dis_v_time[3 * k + 1] = v_a[1];
        dis_v_time[3 * k + 2] = dis / v_a[1];
    }
    double total = dis_v_time[3 * numPoint - 3];
    for (int i = 0; i < numTime; i++)
        if (timeSet[i] < 0 || timeSet[i] > total / v_a[1])
            return 0;
    for (int i = 0; i < numDis; i++)
        if (disSet[i] < 0 || disSet[i] > total)
            return 0;
    for (int i = 0; i < numTime + numDis; i++)
    {
        double dis = i < numTime ? timeSet[i] * v_a[1] : disSet[i - numTime];
        double *out = i < numTime ? pointTimeSet + 10 * i : pointDisSet + 10 * (i - numTime);
        int k = 0;
        while (k < numPoint - 2 && dis_v_time[3 * k + 3] < dis)
            k++;
        double left = dis_v_time[3 * k], right = dis_v_time[3 * k + 3];
        double f = right > left ? (dis - left) / (right - left) : 0;
        for (int j = 0; j < 6; j++)
            out[j] = point[6 * k + j] + f * (point[6 * k + 6 + j] - point[6 * k + j]);
        out[6] = k + 1;
        out[7] = dis - left;
        out[8] = k + 2;
        out[9] = right - dis;
    }
    *numInterpPoints = numPoint;
    *length = total;
    *time = total / v_a[1];
    return 1;
}

int GetStraightLine(int numPoint, double *point, double *deta_t, int num1, double *coordinates, int *numInterpPoints,
                    double *v_a, double *w_alpha, double *length, double *time, int num2, double *dis_v_time, int numTime,
                    int numDis, double *timeSet, double *disSet, double *pointTimeSet, double *pointDisSet)
{
    return Plan(numPoint, point, num1, coordinates, numInterpPoints, v_a, length, time, num2, dis_v_time,
                numTime, numDis, timeSet, disSet, pointTimeSet, pointDisSet);
}

int GetCircle(int numPoint, double *point, int numCir, double *deta_t, int num1, double *coordinates, int *numInterpPoints,
              double *length, double *time, double *v_a, double *w_alpha, int num2, double *dis_v_time, int numTime,
              int numDis, double *timeSet, double *disSet, double *pointTimeSet, double *pointDisSet)
{
    return Plan(numPoint, point, num1, coordinates, numInterpPoints, v_a, length, time, num2, dis_v_time,
                numTime, numDis, timeSet, disSet, pointTimeSet, pointDisSet);
}

int GetHelix(int numPoint, double *point, double *center, int numCir, int rotationDirection, double *deta_t, int num1,
             double *coordinates, int *numInterpPoints, double *v_a, double *w_alpha, double *length, double *time,
             int num2, double *dis_v_time, int numTime, int numDis, double *timeSet, double *disSet,
             double *pointTimeSet, double *pointDisSet)
{
    return Plan(numPoint, point, num1, coordinates, numInterpPoints, v_a, length, time, num2, dis_v_time,
                numTime, numDis, timeSet, disSet, pointTimeSet, pointDisSet);
}

int GetEvolvent(int numPoint, double *point, double *center, int numCir, double *deta_t, int num1, double *coordinates,
                int *numInterpPoints, double *length, double *time, int rotationDirection, double *v_a, double *w_alpha,
                int num2, double *dis_v_time, int numTime, int numDis, double *timeSet, double *disSet,
                double *pointTimeSet, double *pointDisSet)
{
    return Plan(numPoint, point, num1, coordinates, numInterpPoints, v_a, length, time, num2, dis_v_time,
                numTime, numDis, timeSet, disSet, pointTimeSet, pointDisSet);
}

int GetSpline(int numPoint, double *point, int numDivisions, double deta_deg, int num1, double *coordinates,
              int *numInterpPoints, double *length, double *time, double *v_a, double *w_alpha, int num2,
              double *dis_v_time, int numTime, int numDis, double *timeSet, double *disSet, double *pointTimeSet,
              double *pointDisSet)
{
    return Plan(numPoint, point, num1, coordinates, numInterpPoints, v_a, length, time, num2, dis_v_time,
                numTime, numDis, timeSet, disSet, pointTimeSet, pointDisSet);
}

int GetFittingCircle(int numPoint, double *point, int numCir, double *deta_t, int num1, double *coordinates,
                     int *numInterpPoints, double *length, double *time, double *v_a, double *w_alpha, int num2,
                     double *dis_v_time, int numTime, int numDis, double *timeSet, double *disSet,
                     double *pointTimeSet, double *pointDisSet, int station_ID, double *motionData)
{
    if (Plan(numPoint, point, num1, coordinates, numInterpPoints, v_a, length, time, num2, dis_v_time,
             numTime, numDis, timeSet, disSet, pointTimeSet, pointDisSet) != 1)
        return 0;
    for (int k = 0; k < numPoint && k < 10000; k++)
        for (int j = 0; j < 3; j++)
            motionData[3 * k + j] = point[6 * k + j];
    return 1;
}
