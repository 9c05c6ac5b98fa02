namespace ActivityControl
{
    /// <summary>
    /// Running arithmetic mean of the values added. It is valid once at least one value was added.
    /// </summary>
    public sealed class Mean
    {
        private double m_sum;
        private int m_count;

        public Mean() : this(0, 0)
        {
        }

        public Mean(double sum, int count)
        {
            m_sum = sum;
            m_count = count;
        }

        public void Add(double value)
        {
            m_sum += value;
            m_count++;
        }

        public int Count()
        {
            return m_count;
        }

        public bool IsValid()
        {
            return m_count > 0;
        }

        public double Value()
        {
            return m_sum / m_count;
        }

        public double ValueOr(double defaultValue)
        {
            return IsValid() ? Value() : defaultValue;
        }
    }
}
