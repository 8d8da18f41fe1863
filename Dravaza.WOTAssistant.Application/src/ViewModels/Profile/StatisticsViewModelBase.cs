/*
 * Keeps a current model and an optional earlier one, and decides when the derived class must
 * rebuild its display. The current text is rebuilt on each new current, the comparison is rebuilt
 * only when both models are present, and otherwise the comparison is cleared.
 */
using System;
using Caliburn.Micro;

namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    public abstract class StatisticsViewModelBase<TCurrent, TStatistics> :
        PropertyChangedBase,
        IStatisticsViewModel<TCurrent, TStatistics>
        where TCurrent : class
        where TStatistics : class
    {
        protected StatisticsViewModelBase()
        {}

        public TCurrent Current { get; private set; }

        public TStatistics Statistics { get; private set; }

        /// <summary>
        /// UpdateCurrent re-runs the comparison against any stored Statistics, so
        /// ReinitializeStatistics can run twice here: first with the old earlier model, then with
        /// the new one.
        /// </summary>
        public void Update(TCurrent current, TStatistics statistics)
        {
            UpdateCurrent(current);
            UpdateStatistics(statistics);
        }

        public void UpdateCurrent(TCurrent current)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }

            Current = current;
            ReinitializeCurrent();

            // Statistics stored before are compared again with the new Current.
            if (Statistics != null)
            {
                ReinitializeStatistics();
            }
        }

        public void UpdateStatistics(TStatistics statistics)
        {
            Statistics = statistics;
            if (Statistics == null)
            {
                ClearStatistics();
                return;
            }

            // Statistics stay stored while Current is null, so a later UpdateCurrent applies them.
            if (Current != null)
            {
                ReinitializeStatistics();
                return;
            }

            ClearStatistics();
        }

        public abstract void ClearStatistics();

        public abstract void Clear();

        protected abstract void ReinitializeCurrent();

        protected abstract void ReinitializeStatistics();
    }
}
