using System.Threading;
using Xunit;

namespace Activity.Tests.Main
{
    public class StartTests
    {
        /// <summary>
        /// The start lets only one copy run: while one holds the single-instance lock, a second
        /// start does not get it (and hands its command line over instead).
        /// </summary>
        [Fact]
        public void SecondStartDoesNotGetTheSingleInstanceLock()
        {
            Assert.True(SingleInstance.tryAcquire());
            try
            {
                bool secondStartAcquired = true;
                var secondStart = new Thread(() => secondStartAcquired = SingleInstance.tryAcquire());
                secondStart.Start();
                secondStart.Join();
                Assert.False(secondStartAcquired);
            }
            finally
            {
                SingleInstance.m_mutex.ReleaseMutex();
            }
        }
    }
}
