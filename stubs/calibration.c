/* Plain stand-in for the machine's calibration library (calibration.dll, PosAngToAxis5).
   It models an ideal station with no offsets: the axis values are the pose values (X, Y, Z, B, C). */
int PosAngToAxis5(int stationID, int size, const double *posAng, int sizeOfAxis5, double *axis5)
{
    int n = size < sizeOfAxis5 ? size : sizeOfAxis5;
    for (int i = 0; i < n; i++)
        axis5[i] = posAng[i];
    return 1;
}
