/*
 * Builds a callback that maps the progress of a sub-task into a slice of an overall integer range
 * and forwards it.
 */
using System;

namespace Tools
{
    public class WeightedProgressCallback
    {
        public static Action<float> CreateMappedProgressCallback(Action<int> callback, int startProgress, float weight)
        {
            return delegate(float progress)
            {
                // Example: start 40, weight 20 and progress 0.5 give 40 + 10 = 50; the sum is
                // truncated toward zero.
                callback((int) (startProgress + (progress*weight)));
            };
        }
    }
}
