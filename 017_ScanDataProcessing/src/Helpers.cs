/*
 * Fills gaps in a float grid in place. Cells equal to the invalid marker take the mean of their
 * valid neighbors, repeated for at most the given number of passes, and any cells still invalid
 * afterwards get the default value.
 */
using ActivityCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScanDataProcessing
{
    public class Helpers
    {
        public static void FillInvalidValues(GenericFloatMap data, float invalid, int iterations, int minNumNeighbors, float defaultValue)
        {
            // step 1: fill invalid values from the average of their valid neighbors
            float[] copy = new float[data.m_mapPtr.Length];
            // Each pass reads neighbors from the map but writes into the copy, so a cell filled in
            // this pass does not feed its neighbors until the next pass, and the result does not
            // depend on scan order.
            data.m_mapPtr.CopyTo(copy, 0);
            for (int iteration = 0; iteration < iterations; iteration++)
            {
                int filledCount = 0;
                for (int y = 0; y < data.m_height; y++)
                {
                    for (int x = 0; x < data.m_width; x++)
                    {
                        if (data.m_mapPtr[y * data.m_width + x] == invalid)
                        {
                            float result = 0;
                            int count = 0;
                            for (int yd = -1; yd <= 1; yd++)
                            {
                                for (int xd = -1; xd <= 1; xd++)
                                {
                                    int xc = x + xd;
                                    int yc = y + yd;
                                    if (xd != 0 || yd != 0)
                                    {
                                        // Border cells have fewer neighbors (three at a corner,
                                        // five on an edge), so with minNumNeighbors above five,
                                        // edge cells are never averaged and end with the default
                                        // value.
                                        if (xc >= 0 && xc < data.m_width && yc >= 0 && yc < data.m_height)
                                        {
                                            float value = data.m_mapPtr[yc * data.m_width + xc];
                                            if (value != invalid)
                                            {
                                                result += value;
                                                count++;
                                            }
                                        }
                                    }
                                }
                            }
                            // Example: with minNumNeighbors 3 and valid neighbors 1, 2 and 6, the
                            // cell becomes 3; with only two valid neighbors it stays invalid for
                            // this pass.
                            if (count >= minNumNeighbors)
                            {
                                copy[y * data.m_width + x] = result / count;
                                filledCount++;
                            }
                        }
                    }
                }
                // If no cell was filled, later passes would find the same result, so the loop
                // stops; the copy already equals the map then, so skipping the write-back loses
                // nothing.
                if (filledCount == 0)
                {
                    break;
                }
                copy.CopyTo(data.m_mapPtr, 0);
            }

            // step 2: replace invalid values with default value
            for (int i = 0; i < data.m_mapPtr.Length; i++)
            {
                if (data.m_mapPtr[i] == invalid)
                {
                    data.m_mapPtr[i] = defaultValue;
                }
            }

        }
    }
}
