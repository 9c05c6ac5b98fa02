/*
 * Checks the progress classes and AsyncEventQueue. A composite progress weights its sub-tasks, a
 * sub-progress is mapped onto part of its parent's range, and waiting on a cancelled queue still
 * blocks until the running job returns.
 */
using System.Threading;
using System.Threading.Tasks;
using MelbeRix;
using MelbeRix.Progress;
using Xunit;

namespace Activity.Tests.Foundation
{
    public class MelbeRixTests
    {
        [Fact]
        public void CompositeProgressIsTheWeightedMeanOfItsSubProgresses()
        {
            var target = new Progress();
            var composite = new CompositeProgress(target);
            var first = new Progress();
            var second = new Progress();
            composite.addSubTask(first, 1);
            // With weights 1 and 3, completing only the second sub-task gives 3/(1+3) = 75 percent
            // of the target, checked to two decimal places.
            composite.addSubTask(second, 3);

            second.completeProgress();
            Assert.Equal(75, target.Value, 2);
            Assert.False(target.isProgressComplete());

            first.completeProgress();
            Assert.True(target.isProgressComplete());
        }

        [Fact]
        public void WaitForQueueCanceledWaitsForTheRunningJob()
        {
            using (var queue = new AsyncEventQueue())
            using (var started = new ManualResetEventSlim())
            using (var release = new ManualResetEventSlim())
            {
                // The first job signals that it has started and then blocks on release, so Cancel
                // arrives while a job is running and the second job is still queued.
                queue.Enqueue(token => { started.Set(); release.Wait(); });
                queue.Enqueue(token => { });
                started.Wait();
                queue.Cancel();
                var waiting = Task.Run(() => queue.WaitForQueueCanceled());
                // The wait must still be blocked after 300 ms because the first job has not
                // returned. Once release is set, the wait must end within five seconds.
                Assert.False(waiting.Wait(300));
                release.Set();
                Assert.True(waiting.Wait(5000));
            }
        }

        [Fact]
        public void SubProgressMapsOntoTheRangeUpToItsTarget()
        {
            var progress = new Progress { Value = 20 };
            // From 20 up to 60 the sub-progress spans 40 points, so a sub value of 50 maps to 20 +
            // 40 × 50/100 = 40.
            var sub = progress.setProgressBySubProgress(60, "step");
            sub.Value = 50;
            Assert.Equal(40, progress.Value, 2);
        }
    }
}
