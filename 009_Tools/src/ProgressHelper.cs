/*
 * Tracks progress as a sum of completed weights over a total weight that can grow, and reports it
 * as a fraction or a percent.
 */
namespace Tools
{
    public class ProgressHelper
    {
        private float m_current;
        private float m_max;

        public ProgressHelper(float max)
        {
            this.m_max = max;
        }

        public ProgressHelper():this(0)
        {
        }

        public float current()
        {
            // With the default total of 0 this float division gives NaN or infinity instead of
            // throwing, until addWeight raises the total.
            return this.m_current / this.m_max;
        }

        public int iPercent()
        {
            // Example: 30 done of 120 gives 25. Advancing past the total gives values over 100.
            return (int)(100.0 * this.m_current / this.m_max);
        }

        public void advance(float weight)
        {
            this.m_current += weight;
        }

        public void addWeight(float weight)
        {
            this.m_max += weight;
        }

        public float getMax()
        {
            return this.m_max;
        }
    }
}
