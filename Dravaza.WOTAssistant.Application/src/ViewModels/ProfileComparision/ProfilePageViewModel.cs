/*
 * Drives a page comparing two players' profiles. When the view is ready it enters a busy state and
 * schedules PrepareData on the thread pool. PrepareData resolves the two account ids in the
 * ComparisionSession, loads each player's public info through the facade and pushes it into the
 * three child statistics view models created in OnInitialize. ChooseFirstPlayer and
 * ChooseSecondPlayer open the user selection page for one slot, and setting ScreenShotName opens
 * the sharing page. IsDataLoaded reads false while the page is busy.
 */
using System;
using Caliburn.Micro;
using Microsoft.Phone.Reactive;
using Dravaza.WOTAssistant.Application.Facades;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision
{
    public class ProfilePageViewModel : ConductorViewModel
    {
        private readonly IUserManagementFacade _userManagementFacade;
        /// <summary>
        /// The session carries the two account ids; 0 means no player is set for that slot.
        /// </summary>
        private readonly ComparisionSession _comparisionSession;
        /// <summary>
        /// Holds the pending thread-pool work; while it is not null, SchedulePrepareData does not
        /// schedule another load.
        /// </summary>
        private IDisposable _scheduledTask;
        private string _firstNickName;
        private string _secondNickName;
        private string _screenShotName;

        public ProfilePageViewModel(IUserManagementFacade userManagementFacade, ComparisionSession comparisionSession)
        {
            if (userManagementFacade == null)
            {
                throw new ArgumentNullException("userManagementFacade");
            }

            if (comparisionSession == null)
            {
                throw new ArgumentNullException("comparisionSession");
            }
            _userManagementFacade = userManagementFacade;
            _comparisionSession = comparisionSession;
        }

        public string ScreenShotName
        {
            get
            {
                return _screenShotName;
            }
            set
            {
                // Setting the name goes straight to the sharing page with it; no change
                // notification is raised for ScreenShotName.
                _screenShotName = value;

                Share();
            }
        }
        public string FirstNickname
        {
            get
            {
                return _firstNickName;
            }
            set
            {
                _firstNickName = value;

                NotifyOfPropertyChange(() => FirstNickname);
            }
        }

        public string SecondNickname
        {
            get
            {
                return _secondNickName;
            }
            set
            {
                _secondNickName = value;

                NotifyOfPropertyChange(() => SecondNickname);
            }
        }

        public GeneralStatisticsViewModel GeneralStatistics { get; private set; }
        public VehiclesStatisticsViewModel VehiclesStatistics { get; private set; }
        public RatingsStatisticsViewModel Ratings { get; private set; }

        public override bool IsBusy
        {
            get
            {
                return base.IsBusy;
            }
            set
            {
                // IsDataLoaded depends on IsNotBusy, so each change of busy state also announces
                // IsDataLoaded so that bindings to it refresh.
                base.IsBusy = value;

                NotifyOfPropertyChange(() => IsDataLoaded);
            }
        }

        public override bool IsDataLoaded
        {
            get
            {
                return base.IsDataLoaded && IsNotBusy;
            }
            protected set
            {
                base.IsDataLoaded = value;

                NotifyOfPropertyChange(() => IsDataLoaded);
            }
        }

        protected override void OnViewReady(object view)
        {
            App.IsReactivated = false;
            
            base.OnViewReady(view);

            SchedulePrepareData();
        }

        protected override void OnInitialize()
        {
            // The children must exist before PrepareData runs, because it calls UpdateModels on
            // each without null checks.
            GeneralStatistics = new GeneralStatisticsViewModel();
            VehiclesStatistics = new VehiclesStatisticsViewModel();
            Ratings = new RatingsStatisticsViewModel();
            
            base.OnInitialize();
        }

        #region Methods

        public void Share()
        {
            NavigateOnUIThread<SharingOptionsPageViewModel>(uriBuilder => uriBuilder
                .WithParam(vm => vm.ScreenShotName, _screenShotName)
                .WithParam(vm => vm.SharingType, SharingType.Profile));
        }

        public void ChooseFirstPlayer()
        {
            NavigateToUserSelect(ComparisionSelectionType.First);
        }

        public void ChooseSecondPlayer()
        {
            NavigateToUserSelect(ComparisionSelectionType.Second);
        }

        private void SchedulePrepareData() 
        {
            StartBusiness(true);

            // The null-coalescing assignment allows only one load at a time: a second view-ready
            // while work is pending keeps the stored task and starts nothing new.
            _scheduledTask = _scheduledTask ?? Scheduler.ThreadPool.Schedule(() => 
            {
                PrepareData();

                // The field is cleared after the work finishes so the next view-ready can schedule
                // a fresh load; on the UI thread, so only after the schedule call above stored it.
                Execute.OnUIThread(() =>
                {
                    if (_scheduledTask != null)
                    {
                        _scheduledTask.Dispose();
                        _scheduledTask = null;
                    }
                });

                // StopBusiness runs on the pool thread right after the UI-thread cleanup is
                // queued, so the busy state can end before the field is cleared.
                StopBusiness(true);
            });
        }

        private void PrepareData()
        {
            // A FirstAccountId of 0 means unset; it defaults to the authenticated account and is
            // written back into the session, so later loads reuse it. The second slot has no
            // default.
            if (_comparisionSession.FirstAccountId == 0)
            {
                _comparisionSession.FirstAccountId = _userManagementFacade.AuthenticatedUserAccountId;
            }

            var firstUserPublicInfo = GetUserPublicInfo(_comparisionSession.FirstAccountId);
            // Example: with FirstAccountId 0 and SecondAccountId 0, the first info is loaded for
            // the authenticated account and the second is null. SecondNickname then becomes null,
            // and every child receives null for the second player.
            var secondUserPublicInfo = GetUserPublicInfo(_comparisionSession.SecondAccountId);

            FirstNickname = (firstUserPublicInfo != null) ? firstUserPublicInfo.NickName : null;
            SecondNickname = (secondUserPublicInfo != null) ? secondUserPublicInfo.NickName : null;

            GeneralStatistics.UpdateModels(firstUserPublicInfo, secondUserPublicInfo);
            // Ratings takes only the Ratings part of each info, and gets null for a missing player
            // instead of a dereference.
            Ratings.UpdateModels((firstUserPublicInfo != null) ? firstUserPublicInfo.Ratings : null, (secondUserPublicInfo != null) ? secondUserPublicInfo.Ratings : null);
            VehiclesStatistics.UpdateModels(firstUserPublicInfo, secondUserPublicInfo);
        }

        private IUserPublicInfo GetUserPublicInfo(long accountId)
        {
            if (accountId == 0)
            {
                return null;
            }

            UserPublicInfo userPublicInfo = null;

            // The return value of TryGetUserPublicInfo is ignored; the result is whatever the
            // facade assigned to the out parameter, and callers treat null as no player.
            _userManagementFacade.TryGetUserPublicInfo(accountId, out userPublicInfo);

            return userPublicInfo;
        }

        private void NavigateToUserSelect(ComparisionSelectionType userType)
        {
            // The slot, First or Second, is passed as the ComparisionSelectionType navigation
            // parameter.
            NavigateOnUIThread<CompareUserSelectPageViewModel>(uriBuilder => uriBuilder
                .WithParam(u => u.ComparisionSelectionType, userType));
        }

        #endregion Methods
        public void Clear()
        {
        }
    }
}
