/*
 * Base class for geometry tasks that wait for the user in a view. TriggerWork subscribes to the
 * view's finish and re-enter events and then calls ConnectToView, and RevertWork undoes both. When
 * the user finishes, FollowUpProgress, if set, replaces the view's InputProgress. The progress
 * shown before the first such swap is kept and restored on re-entry or revert.
 */
using SO_Data3D;

using MelbeRix;
using MelbeRix.Progress;

namespace SO
{
    public abstract class UserInteractionBase<OutputType> : GeometryTask<OutputType>
        where OutputType : class
    {
        public UserInteractionBase(string name, string shortName, ViewUI viewUi, float progressWeight = 0.0f) : base(name, shortName, viewUi, progressWeight) {
        }

        private Progress m_previousProgress;

        public Progress FollowUpProgress { private get; set; }

        public virtual void OnUserInteractionFinished()
        {
            if (FollowUpProgress != null)
            {
                Progress before = Ui.InputProgress;
                Ui.InputProgress = FollowUpProgress;
                // Only the first value that differs from the follow-up is stored. With
                // InputProgress P and FollowUpProgress F, finishing shows F and remembers P, and
                // finishing again does not overwrite P.
                if (m_previousProgress == null && before != FollowUpProgress)
                {
                    m_previousProgress = before;
                }
            }

            // The handler unsubscribes itself, so repeated finish events are ignored until
            // ReenterAfterStarted subscribes it again.
            Ui.UserInteractionFinished -= OnUserInteractionFinished;
        }

        public virtual void ReenterAfterStarted()
        {
            ReenterWorkingStateAndWithdrawFinishedWork();
            if (m_previousProgress != null)
            {
                Ui.InputProgress = m_previousProgress;
            }

            Ui.UserInteractionFinished += OnUserInteractionFinished;
        }

        protected override void TriggerWork()
        {
            Ui.UserInteractionFinished += OnUserInteractionFinished;
            Ui.UserReenteredInteractionPhase += ReenterAfterStarted;

            ConnectToView();
        }

        protected override void RevertWork()
        {
            if (m_previousProgress != null)
            {
                Ui.InputProgress = m_previousProgress;
            }
            Ui.UserInteractionFinished -= OnUserInteractionFinished;
            Ui.UserReenteredInteractionPhase -= ReenterAfterStarted;

            DisconnectFromView();
        }

        protected abstract void ConnectToView();

        protected abstract void DisconnectFromView();
    }
}
