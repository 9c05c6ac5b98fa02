using System;

namespace ActivityControl
{
    /*
     Berechnungen im 3D Raum
     */
    public class Data3D : IDisposable
    {
        public Data3D()
        {

        }
        void IDisposable.Dispose()
        {
        }
        public static string ScanFileExtension
        {
            get
            {
                return ".PCM";
            }
        }
        //Berechnung des Arccos Wertes, max und min wert manuell gesetzt, um Rundungsfehler zu vermeiden
        public static double ArcCos(double x)
        {
            if (x > 1) x = 1;
            if (x < -1) x = -1;
            return Math.Acos(x);
        }
        //Berechnung der Rotationsmatrix um den Richtungsvektor (v1, v2, v3) und den Winkel phi
        public static void CalcRotationMatrix(double[] T, double v1, double v2, double v3, double phi)
        {
            double norm = Math.Sqrt(v1 * v1 + v2 * v2 + v3 * v3);
            v1 /= norm;
            v2 /= norm;
            v3 /= norm;
            phi *= 0.017453292519943295; // Umrechnung von grad auf rad

            double c = Math.Cos(phi);
            double s = Math.Sin(phi);

            T[0] = c + (1 - c) * v1 * v1;
            T[1] = v1 * v2 * (1 - c) - v3 * s;
            T[2] = v3 * v1 * (1 - c) + v2 * s;

            T[4] = v2 * v1 * (1 - c) + v3 * s;
            T[5] = c + v2 * v2 * (1 - c);
            T[6] = v2 * v3 * (1 - c) - v1 * s;

            T[8] = v3 * v1 * (1 - c) - v2 * s;
            T[9] = v3 * v2 * (1 - c) + v1 * s;
            T[10] = c + v3 * v3 * (1 - c);
            T[3] = T[7] = T[11] = 0;

            T[15] = 1;
            T[12] = T[13] = T[14] = 0;
        }
        //Berechnung der inversen Rotationsmatrix um den Ursprung
        public static double[] CalcInverseRotationMatrix(double[] T)
        {
            double[] tmp = new double[16];
            for (int i = 0; i < 16; i++) tmp[i] = (i % 5 == 0) ? 1 : 0;
            for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) tmp[4 * i + j] = T[4 * j + i];
            tmp[3] = -T[3];
            tmp[7] = -T[7];
            tmp[11] = -T[11];
            RotatePoint(tmp, ref tmp[3], ref tmp[7], ref tmp[11]);
            return tmp;
        }
        //Rotation eines Punktes um den Ursprung mit der Matrix T
        public static void RotatePoint(double[] T, ref float x, ref float y, ref float z)
        {
            double xold, yold, zold, xnew, ynew, znew;
            xold = x;
            yold = y;
            zold = z;
            xnew = T[0] * xold + T[1] * yold + T[2] * zold;
            ynew = T[4] * xold + T[5] * yold + T[6] * zold;
            znew = T[8] * xold + T[9] * yold + T[10] * zold;
            x = (float)xnew;
            y = (float)ynew;
            z = (float)znew;
        }
        //Rotation eines Punktes um den Ursprung mit der Matrix T
        public static void RotatePoint(float[] T, ref float x, ref float y, ref float z)
        {
            double xold, yold, zold, xnew, ynew, znew;
            xold = x;
            yold = y;
            zold = z;
            xnew = T[0] * xold + T[1] * yold + T[2] * zold;
            ynew = T[4] * xold + T[5] * yold + T[6] * zold;
            znew = T[8] * xold + T[9] * yold + T[10] * zold;
            x = (float)xnew;
            y = (float)ynew;
            z = (float)znew;
        }
        //Rotation eines Punktes um den Ursprung mit der Matrix T
        public static void RotatePoint(double[] T, ref double x, ref double y, ref double z)
        {
            double xold, yold, zold, xnew, ynew, znew;
            xold = x;
            yold = y;
            zold = z;
            xnew = T[0] * xold + T[1] * yold + T[2] * zold;
            ynew = T[4] * xold + T[5] * yold + T[6] * zold;
            znew = T[8] * xold + T[9] * yold + T[10] * zold;
            x = xnew;
            y = ynew;
            z = znew;
        }
        //Rotation und Verschiebung eines Punktes um die Matrix T
        public static void ApplyTrafo(double[] T, ref double x, ref double y, ref double z)
        {
            RotatePoint(T, ref x, ref y, ref z);
            x += T[3];
            y += T[7];
            z += T[11];
        }
        //Rotation und Verschiebung eines Punktes um die Matrix T
        public static void ApplyTrafo(float[] T, ref float x, ref float y, ref float z)
        {
            RotatePoint(T, ref x, ref y, ref z);
            x += (float)T[3];
            y += (float)T[7];
            z += (float)T[11];
        }
        //Zusammensetzung von zwei Transformationsmatrizen B(C(x)):=B*C(x):=T(x) (zwei mal Rotation + Translation)
        public static double[] TransformTrafo(double[] B, double[] C)
        {
            double[] tmp = new double[16];
            int i;
            for (i = 0; i < 16; i++)
                tmp[i] = (i % 5 == 0) ? 1 : 0; //init tmp identity matrix
            for (i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    tmp[4 * i + j] = 0;
                    for (int k = 0; k < 3; k++)
                    {
                        tmp[4 * i + j] += B[4 * i + k] * C[4 * k + j];
                    }
                }
            }
            // The translation of C has to be rotated by B before B's translation is added. Adding
            // the translations directly is correct only when B has no rotation.
            double x = C[3], y = C[7], z = C[11]; // get the translation from C
            RotatePoint(B, ref x, ref y, ref z); // rotate it with B
            tmp[3] = x + B[3];
            tmp[7] = y + B[7]; // and rotate it with B afterwards
            tmp[11] = z + B[11]; // results to the translation of T
            return tmp;
        }
        //Zusammensetzung von zwei Transformationsmatrizen B(C(x)):=B*C(x):=T(x) (zwei mal Rotation + Translation)
        public static float[] TransformTrafo(float[] B, float[] C)
        {
            float[] tmp = new float[16];
            int i;
            for (i = 0; i < 16; i++)
                tmp[i] = (float)((i % 5 == 0) ? 1 : 0); //init tmp identity matrix
            for (i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    tmp[4 * i + j] = 0;
                    for (int k = 0; k < 3; k++)
                    {
                        tmp[4 * i + j] += B[4 * i + k] * C[4 * k + j];
                    }
                }
            }
            float x = C[3], y = C[7], z = C[11]; // get the translation from C
            RotatePoint(B, ref x, ref y, ref z); // rotate it with B
            tmp[3] = x + B[3];
            tmp[7] = y + B[7]; // and rotate it with B afterwards
            tmp[11] = z + B[11]; // results to the translation of T
            return tmp;
        }
        //Kalkulation der Rotationsmatrix +  zusätzlicher translation um verschiedene Drehpunkt als den Ursprung zu realisieren. (v1, v2, v3) := Richtungsvektor, phi := Winkel (Grad Maß), (shift1, shift2, shift3) := Verschiebungsvektor
        public static void CalcTrafoMatrix(double[] T, double v1, double v2, double v3, double phi, double shift1, double shift2, double shift3)
        {
            CalcRotationMatrix(T, v1, v2, v3, phi); // calc a rotation matrix with respect to the origin
            double x, y, z;
            x = shift1;
            y = shift2;
            z = shift3; //get the translation
            RotatePoint(T, ref x, ref y, ref z); // rotate it with T
            T[3] = shift1 - x;
            T[7] = shift2 - y;
            T[11] = shift3 - z; // bring the rotation from the origin to the point
        }
        //Lösung eines Gleichungssystems A*x = b -> Rückgabe der Determinante, 0 = Fehler
        public static double RCalc(double[] Matrix, int n, double[] yy, int yn)
        {
            int i, j, k;
            int[] xx = new int[n];
            int[] yj = new int[n];
            for (i = 0; i < n; i++)
                xx[i] = yj[i] = i;
            double[] xn = new double[n];
            double det = 1;

            // Reduktion auf Dreiecksform
            for (k = 0; k < n; k++)
            {
                // suche größtes Element
                int nx = k;
                int ny = k;
                for (i = k; i < n; i++)
                {
                    for (j = k; j < n; j++)
                    {
                        // Full pivoting: the largest remaining absolute value is picked over both
                        // rows and columns. This keeps the elimination stable for badly scaled
                        // systems.
                        if (Math.Abs(Matrix[n * xx[i] + yj[j]]) > Math.Abs(Matrix[n * xx[nx] + yj[ny]]))
                        {
                            nx = i;
                            ny = j;
                        }
                    }
                }
                // vertausche
                int tmpi;
                tmpi = xx[k];
                xx[k] = xx[nx];
                xx[nx] = tmpi;
                tmpi = yj[k];
                yj[k] = yj[ny];
                yj[ny] = tmpi;
                // Determinanten
                double th = Matrix[n * xx[k] + yj[k]];
                // Each row or column swap flips the sign of the determinant. The pivot is
                // multiplied in before the zero check, so a singular matrix returns exactly 0.
                det *= th * (nx != k ? -1 : 1) * (ny != k ? -1 : 1);
                // A zero pivot stops the loop with k < n, which skips back substitution below.
                if (th == 0) break;
                // Kopf aufsetzen
                for (i = k + 1; i < n; i++)
                {
                    double f = Matrix[n * xx[i] + yj[k]] / th;
                    if (f == 0) continue;
                    for (j = k + 1; j < n; j++)
                    {
                        Matrix[n * xx[i] + yj[j]] -= f * Matrix[n * xx[k] + yj[j]];
                    }
                    for (j = 0; j < yn; j++)
                    {
                        yy[xx[i] + j * n] -= f * yy[xx[k] + j * n];
                    }
                }
            }
            // korrektes Dreieck ?
            if (k == n)
            {
                // Lösungen rückeinsetzen
                for (j = 0; j < yn; j++) // mehrere Lösungen
                {
                    for (k = n - 1; k >= 0; k--)
                    {
                        double sum = yy[xx[k] + j * n];
                        for (i = k + 1; i < n; i++)
                        {
                            // Unknowns are indexed by column permutation. This undoes the column
                            // swaps so that each solution lands in its original variable slot.
                            sum -= Matrix[n * xx[k] + yj[i]] * xn[yj[i]];
                        }
                        sum /= Matrix[n * xx[k] + yj[k]];
                        xn[yj[k]] = sum;
                    }

                    for (i = 0; i < n; i++)
                    {
                        yy[yj[i] + j * n] = xn[yj[i]];
                    }
                }
            }
            xx = null;
            yj = null;
            xn = null;
            return det;
        }
        //vergleich von zwei Transformationsmatrizen, die differenz zwischen den Winkeln der Rotationsmatrizen bzw. der differenz zwischen den Koordinaten der Translation darf einen maximal erlaubten Wert nicht überschreiten
        public static bool CompareIfTrafosAreEqual(double[] T1, double[] T2, double dMaxDiff, double dMaxDiffTranslation)
        {
            for (int i = 0; i < 16; i++)
            {
                double dTmpMaxDiff = (i % 4 == 3) ? dMaxDiffTranslation : dMaxDiff;
                if (Math.Abs(T1[i] - T2[i]) > dTmpMaxDiff)
                    return false;
            }
            return true;
        }
    }

    public class CalibrationData
    {
        //center of gravity
        public float zx;
        public float zy;
        public float zz;
        //plane equation
        public float qex;
        public float qey;
        public float qez;
        public float qed;
        //used center of gravity
        public float bx;
        public float by;
        public float bz;

        //used plane equation
        public float bex;
        public float bey;
        public float bez;
        public float bed;

        //x-axis
        public float vx;
        public float vy;
        public float vz;

        public float height10;
        public float sidedistance0;
        public float sidedistance1;
    }
}
