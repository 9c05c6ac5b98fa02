/*
 * Geometry helpers for sampling triangles at given xy positions and for keeping adjacency lists.
 * CTriangle tests whether (x,y) lies in a triangle's xy projection and gives its z there, by plane
 * interpolation for ordinary triangles or along the edges when the triangle stands vertical.
 * CSumNrv adds up normal vectors with a count. DurchbissStelle records a position, normal and
 * distances and doubles as a comparer whose sort key is picked by static flags. Node keeps
 * duplicate-free lists of neighbor point and triangle indices.
 */
using System;
using System.Collections.Generic;

namespace ActivityControl
{
    public class CTwoPoints
    {
        public COnePoint P = new COnePoint();
        public COnePoint N = new COnePoint();
    }

    public class CTriangle
    {
        public byte a; //index of left or upper data (for diagnostics)
        public byte b; //index of right or lower data (for diagnostics)
        public COnePoint[] Pts = new COnePoint[] { new COnePoint(), new COnePoint(), new COnePoint() };
        public COnePoint Nrv = new COnePoint();

        /// <summary>
        /// Tests whether (x,y) lies on the same side of the line through Pts[ia] and Pts[ib] as the
        /// third vertex Pts[ic], in the xy plane; points on the line count as that side. For
        /// example, line (0,0)-(2,0) with Pts[ic] at (1,1): the point (1,0.5) gives f1 = 0.5, f2 =
        /// 1 and true, while (1,-1) gives false.
        /// </summary>
        public bool XYSide(float x, float y, int ia, int ib, int ic)
        {
            // An edge with equal x is handled apart because the slope below would divide by zero;
            // here x positions are compared instead.
            if (this.Pts[ib].m_fCX == Pts[ia].m_fCX) //vertical line, constant x
            {
                float gX = Pts[ia].m_fCX;
                return (x >= gX && Pts[ic].m_fCX >= gX) || (x <= gX && Pts[ic].m_fCX <= gX) ? true : false;
            }

            //regular case
            double fSteigung = (this.Pts[ib].m_fCY - this.Pts[ia].m_fCY) / (this.Pts[ib].m_fCX - this.Pts[ia].m_fCX);

            float a = this.Pts[ia].m_fCX;
            float b = this.Pts[ia].m_fCY;
            double h1 = fSteigung * (x - a) + b;
            double h2 = fSteigung * (Pts[ic].m_fCX - a) + b;
            // f1 and f2 are the vertical offsets of the point and of the third vertex from the
            // line; equal signs or a zero mean the same side.
            float f1 = (float)y - (float)h1;
            float f2 = (float)Pts[ic].m_fCY - (float)h2;


            return (f1 <= 0f && f2 <= 0f) || (f1 >= 0f && f2 >= 0f) ? true : false;
        }

        /// <summary>
        /// Writes the xy bounding box of the three vertices into the ref arguments; their incoming
        /// values are ignored.
        /// </summary>
        public void CalcXYMinMax(ref float minx, ref float miny, ref float maxx, ref float maxy)
        {
            minx = Pts[0].m_fCX;
            if (Pts[1].m_fCX < minx) minx = Pts[1].m_fCX;
            if (Pts[2].m_fCX < minx) minx = Pts[2].m_fCX;

            miny = Pts[0].m_fCY;
            if (Pts[1].m_fCY < miny) miny = Pts[1].m_fCY;
            if (Pts[2].m_fCY < miny) miny = Pts[2].m_fCY;

            maxx = Pts[0].m_fCX;
            if (Pts[1].m_fCX > maxx) maxx = Pts[1].m_fCX;
            if (Pts[2].m_fCX > maxx) maxx = Pts[2].m_fCX;

            maxy = Pts[0].m_fCY;
            if (Pts[1].m_fCY > maxy) maxy = Pts[1].m_fCY;
            if (Pts[2].m_fCY > maxy) maxy = Pts[2].m_fCY;
        }

        /// <summary>
        /// The point is inside when it is on the inner side of all three edges, each tested against
        /// its opposite vertex; boundary points count as inside.
        /// </summary>
        public Boolean XYInside(float x, float y)
        {
            return XYSide(x, y, 0, 1, 2) && XYSide(x, y, 1, 2, 0) && XYSide(x, y, 2, 0, 1);
        }

        /// <summary>
        /// The same transform T goes to all three vertices and to Nrv, so the stored normal is
        /// transformed along with them.
        /// </summary>
        public void Rotate(Double[] T)
        {
            Pts[0].Rotate(T);
            Pts[1].Rotate(T);
            Pts[2].Rotate(T);
            this.Nrv.Rotate(T);
        }

        /// <summary>
        /// The edge vectors are formed on copies of Pts[0] and Pts[1], so the triangle's vertices
        /// stay as they are.
        /// </summary>
        public COnePoint CalcTriNormalFromPoints()
        {
            COnePoint OnePoint1 = new COnePoint(Pts[0].m_fCX, Pts[0].m_fCY, Pts[0].m_fCZ);
            COnePoint OnePoint2 = new COnePoint(Pts[1].m_fCX, Pts[1].m_fCY, Pts[1].m_fCZ);
            // Pts[2] is not copied; it is only passed as the argument of Sub.
            COnePoint OnePoint3 = Pts[2];

            OnePoint1.Sub(OnePoint2);

            OnePoint2.Sub(OnePoint3);

            return COnePoint.GetOrthogonal(OnePoint1, OnePoint2);
        }

        /// <summary>
        /// Checks whether (x,y) lies on the xy projection of segment v1-v2 and, if so, writes the
        /// interpolated z; on false, z is left unchanged. The segment parameter t must be in [0,1]
        /// and, when both x and y vary, must come out exactly equal from both axes. For example, v1
        /// (0,0,0), v2 (2,2,4) and point (1,1) give t = 0.5 and z = 2.
        /// </summary>
        public static Boolean CalcLinePointZ(float x, float y, ref float z, COnePoint v1, COnePoint v2, Boolean bDirectionTop)
        {
            double ux, vx;
            double uy, vy;
            double uz;

            ux = v2.m_fCX - v1.m_fCX;//X - Wert wird von Wert aus Dreiecksfunktion subtrahiert
            uy = v2.m_fCY - v1.m_fCY;
            uz = v2.m_fCZ - v1.m_fCZ;
            vx = v1.m_fCX;
            vy = v1.m_fCY;

            // A segment that is a single point in xy is vertical: it matches only at that exact
            // x,y, and z is the lower end when bDirectionTop is true, the higher end otherwise.
            if (ux == 0.0 && uy == 0.0)
            {
                if (x == v1.m_fCX && y == v1.m_fCY)
                {
                    if (bDirectionTop)
                    {
                        z = (v1.m_fCZ < v2.m_fCZ ? v1.m_fCZ : v2.m_fCZ);
                    }
                    else
                    {
                        z = (v1.m_fCZ > v2.m_fCZ ? v1.m_fCZ : v2.m_fCZ);
                    }
                    return true;
                }
                return false;
            }
            // An edge parallel to an axis needs the fixed coordinate to match exactly.
            if (ux == 0.0 && x != v1.m_fCX)
            {
                return false; // Punkt liegt nicht auf der Linie
            }
            if (uy == 0.0 && y != v1.m_fCY)
            {
                return false; // Punkt liegt nicht auf der Linie
            }

            double t1 = -1.0;
            double t2 = -1.0;
            if (ux != 0.0)
            {
                t1 = (x - vx) / ux;
                if (t1 < 0.0 || t1 > 1.0)
                {
                    return false; // Punkt liegt nicht auf der Linie
                }
            }

            if (uy != 0.0)
            {
                t2 = (y - vy) / uy;
                if (t2 < 0.0 || t2 > 1.0)
                {
                    return false; // Punkt liegt nicht auf der Linie
                }
            }

            if (ux != 0.0 && uy != 0.0)
            {
                if (t1 == t2)
                {
                    z = v1.m_fCZ + (float)(t1 * uz);
                    return true;
                }
                else
                {
                    return false; // Punkt liegt nicht auf der Linie
                }
            }
            if (ux == 0.0)
            {
                z = v1.m_fCZ + (float)(t2 * uz);
                return true;
            }
            if (uy == 0.0)
            {
                z = v1.m_fCZ + (float)(t1 * uz);
                return true;
            }
            return false; // Punkt liegt nicht auf der Linie
        }

        /// <summary>
        /// Twice the signed area of u, v, w projected onto xy: positive when they run
        /// counterclockwise, negative when clockwise and zero when collinear. For example, (0,0),
        /// (1,0), (0,1) give 1*1 - 0*0 = 1.
        /// </summary>
        public static double NormalZ(COnePoint u, COnePoint v, COnePoint w)
        {
            // return the positive z-component of a normal vector in the xy - coordinates.
            return ((v.m_fCX - u.m_fCX) * (w.m_fCY - u.m_fCY) - (v.m_fCY - u.m_fCY) * (w.m_fCX - u.m_fCX));
        }

        /// <summary>
        /// Gives z at (x,y), or returns false with z unchanged when the point misses the triangle.
        /// A triangle whose stored normal has zero z and whose xy projection has no area stands
        /// vertical; each edge is then tried, and the hits combine to the smallest z when
        /// bDirectionTop is true, the largest otherwise.
        /// </summary>
        public Boolean CalcTrianglePointZ(float x, float y, ref float z, Boolean bDirectionTop)
        {
            if (this.Nrv.m_fCZ == 0 && CTriangle.NormalZ(this.Pts[0], this.Pts[1], this.Pts[2]) == 0)
            {//paralleler Seitenfläche zur z-Achse
                // bfirstval marks whether any edge has hit yet, so the first hit is taken as it is
                // and later hits only compete with it.
                Boolean bfirstval = false;
                float zi = 0.0f;

                if (CalcLinePointZ(x, y, ref zi, this.Pts[0], this.Pts[1], bDirectionTop))
                {
                    if (!bfirstval)
                    {
                        z = zi;
                        bfirstval = true;
                    }
                    else
                    {
                        z = (bDirectionTop ? (zi < z ? zi : z) : (zi > z ? zi : z));
                    }
                }
                if (CalcLinePointZ(x, y, ref zi, this.Pts[1], this.Pts[2], bDirectionTop))
                {
                    if (!bfirstval)
                    {
                        z = zi;
                        bfirstval = true;
                    }
                    else
                    {
                        z = (bDirectionTop ? (zi < z ? zi : z) : (zi > z ? zi : z));
                    }
                }
                if (CalcLinePointZ(x, y, ref zi, this.Pts[2], this.Pts[0], bDirectionTop))
                {
                    if (!bfirstval)
                    {
                        z = zi;
                        bfirstval = true;
                    }
                    else
                    {
                        z = (bDirectionTop ? (zi < z ? zi : z) : (zi > z ? zi : z));
                    }
                }
                return bfirstval ? true : false;
            }
            else if (XYInside(x, y))
            {
                z = GetTrianglePointZ(x, y);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Expresses (x,y) minus Pts[0] as b0 times edge Pts[1]-Pts[0] plus b1 times edge
        /// Pts[2]-Pts[0] in xy, solves that 2x2 system through RCalc on b, and applies b0 and b1 to
        /// the z differences. For example, vertices (0,0,0), (1,0,10), (0,1,20) and point
        /// (0.5,0.25) give b0 0.5, b1 0.25 and z = 5 + 5 = 10.
        /// </summary>
        public float GetTrianglePointZ(float x, float y)
        {
            double[] A = new double[2 * 2];
            double[] b = new double[2];



            double x01 = x - this.Pts[0].m_fCX;
            double x10 = this.Pts[1].m_fCX - Pts[0].m_fCX;
            double x20 = this.Pts[2].m_fCX - Pts[0].m_fCX;

            double y01 = y - this.Pts[0].m_fCY;
            double y10 = this.Pts[1].m_fCY - Pts[0].m_fCY;
            double y20 = this.Pts[2].m_fCY - Pts[0].m_fCY;

            // A is row-major, with x differences in the first row and y differences in the second;
            // b is the right-hand side and is read back afterwards as b0 and b1.
            A[0] = x10;
            A[1] = x20;
            A[2] = y10;
            A[3] = y20;
            b[0] = x01;
            b[1] = y01;

            Data3D.RCalc(A, 2, b, 1);
            double b0 = b[0]; double b1 = b[1];

            return (float)(Pts[0].m_fCZ + (b0) * (Pts[1].m_fCZ - Pts[0].m_fCZ) + (b1) * (Pts[2].m_fCZ - Pts[0].m_fCZ));
        }//GetTrianglePointZ
    }//CTriangle

    /// <summary>
    /// Running sum of normal vectors in the inherited coordinates, plus how many were added; a mean
    /// needs division by count, which this class does not do.
    /// </summary>
    public class CSumNrv : COnePoint
    {
        public int count;

        public CSumNrv() : base() { count = 0; }
        /// <summary>
        /// Declared with new, so it hides rather than overrides: Clear called through a COnePoint
        /// reference resets only the coordinates and leaves count.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            count = 0;
        }
        public void Add(COnePoint p)
        {
            m_fCX += p.m_fCX;
            m_fCY += p.m_fCY;
            m_fCZ += p.m_fCZ;
            count++;
        }

    }//CsumNrv

    /// <summary>
    /// Triangle given by three int indices instead of point objects, with its normal in Nrv.
    /// </summary>
    public class CTriangleIndexed
    {
        public int a;
        public int b;
        public int c;
        public COnePoint Nrv = new COnePoint();
    }

    /// <summary>
    /// Instances serve as a non-generic IComparer, for example for Array.Sort or ArrayList.Sort;
    /// the comparer instance's own fields play no part in comparing.
    /// </summary>
    public class DurchbissStelle : System.Collections.IComparer
    {
        public float px;
        public float py;
        public float pz;
        public float nx;
        public float ny;
        public float nz;
        public float distance;
        public float modified_distance;

        public float radius;
        public int index; //für den Fall, daß eine Menge Objekte dieses Typs sortiert werden sollen kann hier die ursprüngliche Indexposition in der unsortierten Liste abgelegt werden
        public float maxangle;
        public CTriangleIndexed tri;


        // default to sort by modified distance
        public static Boolean SortByMaxAngle = false;
        public static Boolean SortByDistance = false;
        public static Boolean SortByModifiedDistance = true;

        /// <summary>
        /// Sorts in descending order: with SortByDistance, distances 5 and 3 give Compare = -1, so
        /// 5 comes first. Arguments that are not DurchbissStelle become null through as and throw
        /// NullReferenceException.
        /// </summary>
        public virtual Int32 Compare(Object a, Object b)
        {
            if (SortByMaxAngle == true)
            {
                if ((a as DurchbissStelle).maxangle > (b as DurchbissStelle).maxangle) return -1;
                if ((a as DurchbissStelle).maxangle < (b as DurchbissStelle).maxangle) return 1;
                return 0;
            }
            else if (SortByDistance == true)
            {
                if ((a as DurchbissStelle).distance > (b as DurchbissStelle).distance) return -1;
                if ((a as DurchbissStelle).distance < (b as DurchbissStelle).distance) return 1;
                return 0;
            }
            else if (SortByModifiedDistance == true)
            {
                if ((a as DurchbissStelle).modified_distance > (b as DurchbissStelle).modified_distance) return -1;
                if ((a as DurchbissStelle).modified_distance < (b as DurchbissStelle).modified_distance) return 1;
                return 0;
            }
            return 0;
        }


    }/*DurchbissStelle*/

    /// <summary>
    /// Adjacency record holding lists of neighbor point indices and triangle indices, each kept
    /// free of duplicates.
    /// </summary>
    public class Node : IDisposable
    {
        public int Num;
        public float distance;
        private List<int> listPoints = new List<int>();
        private List<int> listTri = new List<int>();

        public Node()
        {
            this.Num = 0;
            this.distance = 0;
        }

        /// <summary>
        /// Only empties the two lists; the Count checks just skip clearing lists that are already
        /// empty.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.listPoints.Count > 0)
            {
                this.listPoints.Clear();
            }
            if (this.listTri.Count > 0)
            {
                this.listTri.Clear();
            }
        }

        /// <summary>
        /// NewNeighbor turns true when the index is already listed, which ends the scan and skips
        /// the add; each call scans the list linearly. AddTri works the same way for triangle
        /// indices.
        /// </summary>
        public void AddNeighbor(int new_neighbor)
        {
            Boolean NewNeighbor;
            NewNeighbor = false;
            for (int i = 0; i < this.listPoints.Count && !NewNeighbor; i++)
            {
                if (this.listPoints[i] == new_neighbor)
                {
                    NewNeighbor = true;
                }
            }
            if (!NewNeighbor)
            {
                this.listPoints.Add(new_neighbor);
            }
        }

        /// <summary>
        /// i must run from 0 to GetNumNeighbors() - 1; outside that range the List indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int GetNeighbor(int i)
        {
            return this.listPoints[i];
        }

        public int GetNumNeighbors()
        {
            return this.listPoints.Count;
        }

        public void AddTri(int new_tri)
        {
            Boolean NewTri;
            NewTri = false;
            for (int i = 0; i < this.listTri.Count && !NewTri; i++)
            {
                if (this.listTri[i] == new_tri)
                {
                    NewTri = true;
                }
            }
            if (!NewTri)
            {
                this.listTri.Add(new_tri);
            }
        }
        /// <summary>
        /// Valid for i from 0 to GetNumTri() - 1, in the order the triangles were first added.
        /// </summary>
        public int GetTri(int i)
        {
            return this.listTri[i];
        }

        public int GetNumTri()
        {
            return this.listTri.Count;
        }
    }/*Node*/
}
