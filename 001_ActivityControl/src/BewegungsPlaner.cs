/*
 * Builds an open visiting order over a set of locations from a square table of pairwise times,
 * using a greedy shortest-link heuristic. find_best_permutation repeatedly joins the cheapest pair
 * of locations that both have fewer than two links and lie in different chains, until dimension-1
 * links form one chain over all locations. It then walks that chain from its first free end and
 * writes the order into outpermutation. The static motiontime table is the shared input: the
 * caller must fill it before each call, because the method sets it to null at the end. The return
 * value is 0 on success, 1 if the walk left a location unvisited and 2 if two chain ends were not
 * found.
 */
using System;
using System.Linq;

namespace ActivityControl
{
    /// ******************************** @class BewegungsPlaner 
    /// Die Klasse @class BewegungsPlaner erzeugt einen Pfad über alle besetzten Zähne.
    /// 
    /// ********************************     
    public class BewegungsPlaner
    {
        /// <summary>
        /// Row-major dimension×dimension table: the time for from→to sits at index
        /// from*dimension+to. When choosing links, only the larger of the two directions counts.
        /// </summary>
        public static float[] motiontime;

        /// <summary>
        /// outpermutation must hold at least getnumber entries, and it is written only when both
        /// chain ends are found. Example with pair times 0-1:1, 1-2:2, 0-2:3: the first pass links
        /// 0-1. The second pass rejects 0-1 as closing and takes 1-2. This leaves ends 0 and 2 and
        /// the order 0,1,2.
        /// </summary>
        public static int find_best_permutation(sbyte getnumber, //number of input locations
                                                ref sbyte[] outpermutation)//location order of the output tour
        {
            /********************** Find minimal path **********************************/

            int result = 0;
            sbyte dimension = getnumber;
            // Link i joins mintour1[i] and mintour2[i]; only the first dimension-1 slots are
            // filled.
            byte[] mintour1 = new byte[2 * dimension - 2];
            byte[] mintour2 = new byte[2 * dimension - 2];



            // Reachability matrix: entry [a*dimension+b] is nonzero when a and b already lie in
            // the same chain. It starts as the identity, so each location begins as its own chain.
            byte[] graph_bool = new byte[dimension * dimension];
            for (int i = 0; i < dimension; i++)
            {
                for (int j = 0; j < dimension; j++)
                {
                    if (i == j)
                    {
                        graph_bool[i * dimension + j] = 1;
                    }
                    else
                    {
                        graph_bool[i * dimension + j] = 0;
                    }
                }
            }
            // Counts the links at each location; a location with two links is interior and takes
            // no more, which keeps every chain a simple path.
            byte[] shortest_link = new byte[dimension];
            for (int i = 0; i < dimension; i++)
            {
                shortest_link[i] = 0;
            }

            int lenmin2;

            byte[] j1 = new byte[dimension];
            byte[] n1 = new byte[dimension]; 
            for (int i = 0; i < dimension - 1; i++)
            {
                // On ties the first pair found is kept, because only a strictly smaller time
                // replaces the current best.
                float lenmin = 1e30f;
                byte min1 = 0, min2 = 0;
                for (byte from = 0; from < dimension; from++)
                {
                    for (byte to = 0; to < from; to++)
                    {
                        double dist1 = motiontime[from * dimension + to];
                        double dist2 = motiontime[to * dimension + from];
                        double dist = (dist1 > dist2) ? dist1 : dist2;
                        if ((dist < lenmin)
                            && (shortest_link[from] < 2) && (shortest_link[to] < 2))
                        {
                            bool closing = false;
                            // Two locations are already connected when some k is reachable from
                            // both, and linking them would then close a cycle.
                            for (int k = 0; k < dimension; k++)
                            {
                                if (graph_bool[from * dimension + k] != 0 && graph_bool[to * dimension + k] != 0)
                                {
                                    closing = true;
                                }
                            }
                            if (!closing)
                            {
                                lenmin = (float)dist;
                                mintour1[i] = from;
                                mintour2[i] = to;
                            }
                        }
                    }
                }
                shortest_link[(int)mintour1[i]]++;
                shortest_link[(int)mintour2[i]]++;

                // j1 marks the union of the two chains just joined, and n1 collects every location
                // reachable from any member. Each member's row is then widened by n1, so the whole
                // merged chain sees itself as connected.
                for (int k = 0; k < dimension; k++)
                {
                    j1[k] = (byte)(graph_bool[mintour1[i] * dimension + k] | graph_bool[mintour2[i] * dimension + k]);
                }

                for (int k = 0; k < dimension; k++)
                {
                    n1[k] = 0;
                }
                for (int k = 0; k < dimension; k++)
                {
                    if (j1[k] != 0)
                    {
                        for (int m = 0; m < dimension; m++)
                        {
                            n1[m] |= graph_bool[k * dimension + m];
                        }
                    }
                }
                for (int k = 0; k < dimension; k++)
                {
                    if (n1[k] != 0)
                    {
                        for (int m = 0; m < dimension; m++)
                        {
                            graph_bool[k * dimension + m] |= n1[m];
                        }
                    }
                }

                // Debug text only; lists the members of the merged chain.
                string temp = " Hull: ";
                for (int m = 0; m < dimension; m++)
                {
                    if (n1[m] != 0)
                    {
                        temp = temp + "," + Convert.ToString(m);
                    }
                }
                log.Debug(String.Format("Minimal move found: {0}<->{1}  TimeSpan:{2} ", mintour1[i], mintour2[i], lenmin) +
                           String.Format(" ({0}/{1})", shortest_link[mintour1[i]], shortest_link[mintour2[i]]) +
                           temp);
            }

            // Logs each location's neighbours for tracing; it does not affect the result.
            for (int k = 0; k < dimension; k++)
            {
                string xyzwText = "";
                for (int i = 0; i < dimension - 1; i++)
                {
                    if (mintour1[i] == k)
                    {
                        xyzwText = xyzwText + "," + Convert.ToString(mintour2[i]);
                    }
                    else if (mintour2[i] == k)
                    {
                        xyzwText = xyzwText + "," + Convert.ToString(mintour1[i]);
                    }
                }
                log.Debug("{0}: connections{1}", k, xyzwText);
            }


            lenmin2 = -1;
            int lastdent = -1;
            int lastcount = 0;
            // After dimension-1 links on a path, two locations have a single link. The first such
            // index becomes the start, and the next one becomes the stop.
            for (; lastcount < dimension && shortest_link[lastcount] == 2; lastcount++) ;
            if (shortest_link[lastcount] == 1)
            {
                lenmin2 = lastcount;
                lastcount++;
                for (; lastcount < dimension && shortest_link[lastcount] == 2; lastcount++) ;
                if (shortest_link[lastcount] == 1)
                {
                    lastdent = (byte)lastcount;
                }
            }

            if (result == 0)
            {
                if ((lenmin2 > -1) && (lastdent > -1))
                {
                    log.Debug("Start:{0},  Stop:{1}", lenmin2, lastdent);

                    for (int i1 = 0; i1 < dimension; i1++)
                    {
                        j1[i1] = 0;
                    }

                    // From the start, each step takes the link that touches the current location
                    // other than the one just arrived by (oldi), and moves to its other end.
                    j1[lenmin2] = 1;
                    int temp = lenmin2;
                    outpermutation[0] = (sbyte)temp;
                    int oldi = -1;
                    for (int k1 = 1; k1 < dimension; k1++)
                    {
                        int from2 = -1;
                        int i1 = 0;
                        // The stop location is accepted only on the final step, so the walk ends
                        // there.
                        while (from2 < 0 ||
                            (from2 == lastdent && k1 != dimension - 1))
                        {
                            while (i1 < dimension - 1 && (i1 == oldi || (mintour1[i1] != temp && mintour2[i1] != temp)))
                            {
                                i1++;
                            }
                            from2 = (mintour1[i1] == temp) ? mintour2[i1] : mintour1[i1];
                        }
                        log.Debug("Move {0}->{1}: TimeSpan:{2}", temp, from2, motiontime[temp*dimension + from2]);
                        outpermutation[k1] = (sbyte) from2;
                        j1[from2] = 1;
                        temp = from2;
                        oldi = i1;
                    }
                    if (result == 0)
                    {
                        // A location that was never reached means the links did not form a single
                        // chain, which is reported as 1.
                        for (int xyzw = 0; xyzw < dimension; xyzw++)
                        {
                            if (j1[xyzw] == 0)
                            {
                                result = 1;
                            }
                        }
                    }
                }
                else
                {
                    // No pair of single-linked ends was found, for example when getnumber is 1 and
                    // no links exist.
                    result = 2;
                }
            }
            
            if (result != 0)
            {
                log.Error("Min search failed");
            }

            mintour1 = null;
            mintour2 = null;
            graph_bool = null;
            shortest_link = null;
            j1 = null;
            n1 = null;
            // Clears the shared input, so motiontime must be assigned again before the next call.
            motiontime = null;

            return result;
        }

        #region Private Members
        private static SO.Logging.Logger log = SO.Logging.Logger.GetLogger("Logic");
        #endregion // Private Members
    }
}
