/*
 * Drives a player profile page. When its view is ready, it asks the user management facade, on a
 * new thread, to load public info and start tracking the account. For the signed-in user's own
 * profile it also requests private account info and period statistics. Replies arrive as event
 * aggregator messages; each handler checks that the page is active and the reply is for the shown
 * account, then schedules a background task that pushes the data into the member, summary, ratings
 * and vehicles child view models. Period statistics are requested and accepted only after current
 * public info has been applied (_profileLoaded). Busy state and private item selection decide
 * through AreActionsAvailable whether share and compare are offered.
 */
#region usings
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Browser;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Microsoft.Phone.Reactive;
using Microsoft.Xna.Framework.GamerServices;
using Tequila.Phone.Infrastructure;
using Tequila.Phone.System.Extensions;
using Dravaza.WOTAssistant.Application.Facades;
using Dravaza.WOTAssistant.Application.Messages;
using Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Localization;
#endregion

namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    using Caliburn.Micro.Extensions;

    public class ProfilePageViewModel : ConductorViewModel,
                                        IProfilePageViewModel,
                                        IHandle<LoadUserPublicInfoCompletedMessage>,
                                        IHandle<LoadUserPrivateAccountInfoCompletedMessage>,
                                        IHandle<LoadUserPublicInfoStatisticsCompletedMessage>
    {
        #region Fields

        /// <summary>
        /// Shared by every instance. The first entry (Day) is the default chosen in the
        /// constructor, and the CurrentStatisticsPeriod setter maps any incoming period back onto
        /// one of these instances by its Value.
        /// </summary>
        private static readonly IObservableCollection<StatisticsPeriod> StatisticsPeriodsCollection =
            new BindableCollection<StatisticsPeriod>
                {
                    new StatisticsPeriod
                        {
                            Title = ApplicationResources.ProfilePagePeriodStatisticsDayValue,
                            Value = StatisticsValueType.Day
                        },
                    new StatisticsPeriod
                        {
                            Title = ApplicationResources.ProfilePagePeriodStatisticsWeekValue,
                            Value = StatisticsValueType.Week
                        },
                    new StatisticsPeriod
                        {
                            Title = ApplicationResources.ProfilePagePeriodStatisticsTwoWeeksValue,
                            Value = StatisticsValueType.TwoWeeks
                        }
                };

        /// <summary>
        /// Shared with the comparison page: NavigateToCompareResults writes both account ids here
        /// instead of passing them as navigation parameters.
        /// </summary>
        private readonly ComparisionSession _comparisionSession;

        private readonly IUserManagementFacade _userManagementFacade;

        private GeneralStatisticsViewModel _generalStatisticsViewModel;

        private RatingsStatisticsViewModel _ratingsStatisticsViewModel;

        private string _screenShotName;

        /// <summary>
        /// Each of these four fields holds the handle of the latest task scheduled on
        /// Scheduler.NewThread for one kind of work. A task releases its field only while the field
        /// still holds that task's own handle.
        /// </summary>
        private IDisposable _scheduledRefreshPrivateAccountInfoTask;

        private IDisposable _scheduledReloadStatisticsTask;

        private IDisposable _scheduledUpdateStatisticsTask;

        private IDisposable _scheduledUpdateTask;

        private VehiclesStatisticsViewModel _vehiclesStatisticsViewModel;

        /// <summary>
        /// Cleared at the start of UpdateCurrent and on deactivation, and set once public info has
        /// been applied; statistics requests and statistics replies are dropped while it is false.
        /// </summary>
        private bool _profileLoaded;
        
        /// <summary>
        /// True between HideApplicationBar and ShowApplicationBar; while true AreActionsAvailable
        /// is false.
        /// </summary>
        private bool _privateItemSelected;

        private PrivateAccountInfoViewModel _privateAccountInfo;
        
        private StatisticsPeriod _currentStatisticsPeriod; 
        #endregion

        #region Constructors (1)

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

            _comparisionSession = comparisionSession;

            _userManagementFacade = userManagementFacade;

           // Starts on Day, the first entry of the shared collection.
           _currentStatisticsPeriod = StatisticsPeriodsCollection[0];

        }

        #endregion

        #region Properties

        public PrivateAccountInfoViewModel PrivateAccountInfo
        {
            get
            {
                return _privateAccountInfo;
            }
        }

        /// <summary>
        /// Stored on the member view model, so assigning a new Member also changes the account id.
        /// The setter also raises IsAuthenticatedUserProfile because that value is computed from
        /// the id.
        /// </summary>
        public long UserAccountId
        {
            get
            {
                return _memberViewModel.AccountId;
            }
            set
            {
                _memberViewModel.AccountId = value;
                NotifyOfPropertyChange(() => UserAccountId);
                NotifyOfPropertyChange(() => IsAuthenticatedUserProfile);
            }
        }

        public string UserNickName
        {
            get
            {
                return _memberViewModel.NickName;
            }
            set
            {
                _memberViewModel.NickName = value;
                NotifyOfPropertyChange(() => UserNickName);
            }
        }

        public VehiclesStatisticsViewModel VehiclesStatistics
        {
            get { return _vehiclesStatisticsViewModel; }
            set
            {
                _vehiclesStatisticsViewModel = value;
                NotifyOfPropertyChange(() => VehiclesStatistics);
            }
        }

        public bool IsAuthenticatedUserProfile
        {
            get
            {
                // Asked of the facade on every read; nothing is cached here.
                return _userManagementFacade.IsAuthenticatedUserAccountId(UserAccountId);
            }
        }

        /// <summary>
        /// Period statistics are offered only on the signed-in user's own profile.
        /// </summary>
        public bool IsUserPublicInfoStatisticsAvailable
        {
            get
            {
                return IsAuthenticatedUserProfile;
            }
        }

        /// <summary>
        /// Assigning a name immediately calls Share, which navigates to the sharing page with this
        /// name, so setting it is what starts sharing.
        /// </summary>
        public string ScreenShotName
        {
            get
            {
                return _screenShotName;
            }
            set
            {
                _screenShotName = value;
                Share();
            }
        }

        public GeneralStatisticsViewModel ProfileSummary
        {
            get
            {
                return _generalStatisticsViewModel;
            }
            set
            {
                _generalStatisticsViewModel = value;
                NotifyOfPropertyChange(() => ProfileSummary);
            }
        }

        private MemberViewModel _memberViewModel = new MemberViewModel();
        public MemberViewModel Member
        {
            get { return _memberViewModel; }
            set
            {
                _memberViewModel = value;
                NotifyOfPropertyChange(() => Member);
            }
        }

        public RatingsStatisticsViewModel Ratings
        {
            get
            {
                return _ratingsStatisticsViewModel;
            }
            set
            {
                _ratingsStatisticsViewModel = value;
                NotifyOfPropertyChange(() => Ratings);
            }
        }

        public IObservableCollection<StatisticsPeriod> StatisticsPeriods
        {
            get
            {
                return StatisticsPeriodsCollection;
            }
        }

        public StatisticsPeriod CurrentStatisticsPeriod
        {
            get
            {
                return _currentStatisticsPeriod;
            }
            set
            {
                // A null selection is ignored and keeps the current period.
                if (value == null)
                    return;

                // Matched by Value so the field always refers to an entry of the shared
                // collection; if no entry matches, the field becomes null and statistics replies
                // are then dropped by the handler's null check.
                _currentStatisticsPeriod = StatisticsPeriodsCollection.FirstOrDefault(e => e.Value == value.Value);

                NotifyOfPropertyChange(() => CurrentStatisticsPeriod);

                if (IsUserPublicInfoStatisticsAvailable)
                {

                    // Requests fresh statistics; the reply is then cut down to the newly selected
                    // period in the statistics handler.
                    UpdateStatisticsAsync();
                }
            }
        }

        #region override base properties
        /// <summary>
        /// These three overrides exist so that every change of the base flags also raises
        /// AreActionsAvailable for the view.
        /// </summary>
        public override bool IsDataLoaded
        {
            get
            { 
                return base.IsDataLoaded;
            }

            protected set
            {
                base.IsDataLoaded = value;
                NotifyOfPropertyChange(() => AreActionsAvailable);
            }
        }

        public override bool IsLoadingData
        {
            get
            {
                return base.IsLoadingData;
            }

            protected set
            {
                base.IsLoadingData = value;
                NotifyOfPropertyChange(() => AreActionsAvailable);
            }
        }

        public override bool IsBusy
        {
            get
            {
                return base.IsBusy;
            }
            set
            {
                base.IsBusy = value;
                NotifyOfPropertyChange(() => AreActionsAvailable);
            }
        }

        public bool AreActionsAvailable
        {
            get
            {
                // Example: data loaded, no private item selected and not busy gives true; any busy
                // period or an open private item turns the actions off.
                return IsDataLoaded && !PrivateItemSelected && IsNotBusy;
            }
        }
        #endregion

        private bool PrivateItemSelected
        {
            get { return _privateItemSelected; }
            set
            {
                _privateItemSelected = value;
                NotifyOfPropertyChange(() => AreActionsAvailable);
            }
        }

        #endregion

        #region Methods

        #region override base methods

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Read once so all four child view models get the same flag; the value at
            // initialization is fixed into them, so the account id must already be set by then.
            var isAuthenticatedUserProfile = IsAuthenticatedUserProfile;
            _generalStatisticsViewModel = new GeneralStatisticsViewModel(isAuthenticatedUserProfile);
            _ratingsStatisticsViewModel = new RatingsStatisticsViewModel(isAuthenticatedUserProfile);
            _vehiclesStatisticsViewModel = new VehiclesStatisticsViewModel(isAuthenticatedUserProfile);

            // Null for other players' profiles; private account info is only requested for the
            // authenticated account.
            _privateAccountInfo = isAuthenticatedUserProfile ? new PrivateAccountInfoViewModel() : null;
        }

        protected override void OnViewReady(object view)
        {
            App.IsReactivated = false;

            base.OnViewReady(view);

            // Captured before scheduling so the background thread works with the id shown when the
            // view became ready.
            var userId = UserAccountId;
            Scheduler.NewThread.Schedule(() =>
            {
                _userManagementFacade.LoadPublicUserInfoAsync(userId);
                _userManagementFacade.AddUserAccountToTracking(userId);
                
                if (_userManagementFacade.IsAuthenticatedUserAccountId(userId))
                {
                    _userManagementFacade.LoadUserPrivateAccountInfoAsync(userId);
                }
            });
            
            // Returns early unless public info was already applied; otherwise statistics are
            // requested later by UpdateCurrent.
            if (IsUserPublicInfoStatisticsAvailable)
            {
                UpdateStatisticsAsync();
            }
        }
        
        protected override void OnActivated(ActivationEventArgs e)
        {
            NotifyOfPropertyChange(() => AreActionsAvailable);
        }

        protected override void OnDeactivated(DeactivationEventArgs e)
        {
            base.OnDeactivated(e);
            // Forces a fresh public info update before statistics replies are accepted again.
            _profileLoaded = false;
        }

        protected override void OnDeactivate(bool close)
        {
            // Undoes the tracking added in OnViewReady, before the base class finishes
            // deactivation.
            _userManagementFacade.RemoveUserAccountToTracking(UserAccountId);

            base.OnDeactivate(close);
        }
        #endregion

        public void Share()
        {
            this.NavigateOnUIThread<SharingOptionsPageViewModel>(() => new UriBuilder<SharingOptionsPageViewModel>()
                                                                      .WithParam(vm => vm.ScreenShotName, _screenShotName)
                                                                      .WithParam(vm => vm.SharingType, SharingType.Profile));
        }

        /// <summary>
        /// On one's own profile the user first picks someone to compare with; on another player's
        /// profile the signed-in user is compared with this player directly.
        /// </summary>
        public void Compare()
        {
            if (IsAuthenticatedUserProfile)
            {
                NavigateToCompareUserSelect();
                return;
            }

            NavigateToCompareResults();
        }

        public void Clear()
        {
        }

        /// <summary>
        /// Called from the view; re-enables actions when no private item is selected.
        /// </summary>
        public void ShowApplicationBar()
        {
            PrivateItemSelected = false;
        }

        public void HideApplicationBar()
        {
            PrivateItemSelected = true;
        }

        public void Handle(LoadUserPublicInfoCompletedMessage message)
        {
            // Captured outside the handler so the reply is compared with the account shown when
            // the message arrived.
            var actionUserId = UserAccountId;
            this.HandleIfActive(msg =>
                {
                    // Busy starts unconditionally here; each early return ends it, and on success
                    // UpdateCurrent ends it or hands it on to the statistics update.
                    StartBusiness(true);

                    if (msg.AccountId != actionUserId)
                    {
                        StopBusiness(true);
                        return;
                    }

                    UserPublicInfo info;
                    // Only the account id travels in the message; the info itself is read back
                    // from the facade, and a miss or a null entry ends handling.
                    if (!_userManagementFacade.TryGetUserPublicInfo(msg.AccountId, out info))
                    {
                        StopBusiness(true);
                        return;
                    }

                    if (info == null)
                    {
                        StopBusiness(true);
                        return;
                    }

                    // Cancels an update still pending from an earlier reply, so only the newest
                    // info is applied.
                    DisposeScheduledUpdateTask();

                    IDisposable scheduledUpdateTask = null;
                    _scheduledUpdateTask = scheduledUpdateTask =
                        Scheduler.NewThread.Schedule(() =>
                            {
                                this.UpdateCurrent(info);
                                // The field is released only while it still holds this task, so a
                                // newer update scheduled meanwhile is not cancelled.
                                if (_scheduledUpdateTask == scheduledUpdateTask)
                                {
                                    this.DisposeScheduledUpdateTask();
                                }
                            });

                }, message);
        }

        public void Handle(LoadUserPublicInfoStatisticsCompletedMessage message)
        {
            this.HandleIfActive(msg =>
                {

                    // Busy is started and stopped here only if nobody else holds it, so this
                    // handler does not end a busy state begun by UpdateCurrent. On the applied
                    // path, though, StopBusiness is called unconditionally once the update runs,
                    // and so it is when the reply has no data for the selected period.
                    var isBusy = IsBusy;

                    if (!isBusy)
                    {
                        StartBusiness(true);
                    }

                    // Drops replies with no statistics, for another account, or arriving while no
                    // period is selected.
                    if (msg == null || msg.Statistics == null || msg.AccountId != UserAccountId || CurrentStatisticsPeriod == null)
                    {
                        if (!isBusy)
                        {
                            StopBusiness(true);
                        }

                        return;
                    }

                    // Replies that arrive before public info has been applied are dropped, since
                    // UpdateCurrent requests statistics again once it finishes.
                    if (!_profileLoaded)
                    {
                        if (!isBusy)
                        {
                            StopBusiness(true);
                        }

                        return;
                    }

                    IUserPublicInfo data = null;
                    // Picks the block for the selected period, e.g. Week selects
                    // WeekStatisticsPublicInfo; any other Value leaves data null and ends busy.
                    switch (CurrentStatisticsPeriod.Value)
                    {
                        case StatisticsValueType.Day:
                            data = msg.Statistics.DayStatisticsPublicInfo;
                            break;

                        case StatisticsValueType.Week:
                            data = msg.Statistics.WeekStatisticsPublicInfo;
                            break;

                        case StatisticsValueType.TwoWeeks:
                            data = msg.Statistics.TwoWeeksStatisticsPublicInfo;
                            break;
                    }

                    if (data == null)
                    {
                        StopBusiness(true);

                        return;
                    }

                    // Cancels a statistics update still pending from an earlier reply.
                    DisposeScheduledUpdateStatisticsTask();

                    IDisposable scheduledUpdateStatisticsTask = null;
                    _scheduledUpdateStatisticsTask = scheduledUpdateStatisticsTask =
                        Scheduler.NewThread.Schedule(() =>
                            {
                                this.UpdateStatistics(data);
                                StopBusiness(true);
                                if (_scheduledUpdateStatisticsTask == scheduledUpdateStatisticsTask)
                                {
                                    this.DisposeScheduledUpdateStatisticsTask();
                                }
                            });
                }, message);
        }

        public void Handle(LoadUserPrivateAccountInfoCompletedMessage message)
        {
            this.HandleIfActive(msg =>
                               {
                                   // Same busy rule as the statistics handler: busy is only ended
                                   // here if this handler started it.
                                   bool wasBusy = IsBusy;
                                   if (!wasBusy)
                                   {
                                       StartBusiness(true);
                                   }

                                   // Replies for another account or without account info are
                                   // dropped.
                                   if (msg.AccountId != UserAccountId || message.AccountInfo == null)
                                   {
                                       if (!wasBusy)
                                       {
                                           StopBusiness(true);
                                       }

                                       return;
                                   }

                                   var info = message.AccountInfo;

                                   IDisposable scheduledRefreshPrivateAccountInfoTask = null;
                                   // The update of PrivateAccountInfo runs on a new thread, and
                                   // busy is ended afterwards only if it was started here.
                                   _scheduledRefreshPrivateAccountInfoTask = scheduledRefreshPrivateAccountInfoTask =
                                       Scheduler.NewThread.Schedule(() =>
                                           {
                                               this.PrivateAccountInfo.Update(info);
                                               if (_scheduledRefreshPrivateAccountInfoTask == scheduledRefreshPrivateAccountInfoTask)
                                               {
                                                   this.DisposeScheduledRefreshPrivateAccountInfoTask();
                                               }

                                               if (!wasBusy)
                                               {
                                                   StopBusiness(true);
                                               }
                                           });
                               }, message);
        }

        private void NavigateToCompareResults()
        {
            // The signed-in account goes first and the shown profile second; the comparison page
            // is opened without parameters.
            _comparisionSession.FirstAccountId = _userManagementFacade.AuthenticatedUserAccountId;
            _comparisionSession.SecondAccountId = this.UserAccountId;

            this.NavigateOnUIThread<ProfileComparision.ProfilePageViewModel>(() => new UriBuilder<ProfileComparision.ProfilePageViewModel>());
        }

        private void NavigateToCompareUserSelect()
        {
            // Copied to a local so the navigation lambda uses the id at the time Compare was
            // called.
            var userAccountId = UserAccountId;

            // Passes this profile's id and the Profile selection type so the selection page knows
            // where the comparison started.
            this.NavigateOnUIThread<CompareUserSelectPageViewModel>(() => new UriBuilder<CompareUserSelectPageViewModel>()
                .WithParam(u => u.ComparisionSelectionType, ComparisionSelectionType.Profile)
                .WithParam(u => u.CompareUserIdFromProfile, userAccountId));
        }

        /// <summary>
        /// Each of the four Dispose methods cancels the pending task, if any, and clears its field;
        /// calling one twice is harmless because of the null check.
        /// </summary>
        private void DisposeScheduledUpdateStatisticsTask()
        {
            if (_scheduledUpdateStatisticsTask != null)
            {
                _scheduledUpdateStatisticsTask.Dispose();
                _scheduledUpdateStatisticsTask = null;
            }
        }

        private void DisposeScheduledReloadStatisticsTask()
        {
            if (_scheduledReloadStatisticsTask != null)
            {
                _scheduledReloadStatisticsTask.Dispose();
                _scheduledReloadStatisticsTask = null;
            }
        }

        private void DisposeScheduledRefreshPrivateAccountInfoTask()
        {
            if (_scheduledRefreshPrivateAccountInfoTask != null)
            {
                _scheduledRefreshPrivateAccountInfoTask.Dispose();
                _scheduledRefreshPrivateAccountInfoTask = null;
            }
        }

        private void DisposeScheduledUpdateTask()
        {
            if (_scheduledUpdateTask != null)
            {
                _scheduledUpdateTask.Dispose();
                _scheduledUpdateTask = null;
            }
        }

        /// <summary>
        /// Null clears the statistics in all three child view models; otherwise ratings get only
        /// the Ratings part while summary and vehicles get the whole object.
        /// </summary>
        private void UpdateStatistics(IProfile statistics)
        {
            if(statistics == null)
            {
                this.ProfileSummary.ClearStatistics();
                this.Ratings.ClearStatistics();
                this.VehiclesStatistics.ClearStatistics();
                return;
            }

            this.ProfileSummary.UpdateStatistics(statistics);
            this.Ratings.UpdateStatistics(statistics.Ratings);
            this.VehiclesStatistics.UpdateStatistics(statistics);
        }

        /// <summary>
        /// Busy starts and _profileLoaded is cleared before the child view models change, so a
        /// statistics reply arriving mid-update is dropped rather than applied to half-updated
        /// data.
        /// </summary>
        private void UpdateCurrent(IUserPublicInfo info)
        {
            StartBusiness(true);
            _profileLoaded = false;

            // Clan and clan membership are passed to the member view model as two separate
            // updates.
            _memberViewModel.Update(info.Clan);
            _memberViewModel.Update(info.ClanMember);

            this.ProfileSummary.UpdateCurrent(info);
            this.Ratings.UpdateCurrent(info.Ratings);
            this.VehiclesStatistics.UpdateCurrent(info);

            // Set only after all child view models hold the new data, which is what lets
            // UpdateStatisticsAsync and the statistics handler proceed.
            _profileLoaded = true;

            // For the own profile busy stays on, and the statistics handler ends it once the
            // period data is applied or found missing; for other profiles it ends here.
            if (this.IsUserPublicInfoStatisticsAvailable)
            {
                UpdateStatisticsAsync();
            }
            else
            {
                StopBusiness(true);
            }
        }

        /// <summary>
        /// Does nothing for other profiles or before public info is applied. The request carries
        /// only the account id, and the reply holds the Day, Week and Two weeks blocks, of which
        /// the handler shows one.
        /// </summary>
        private void UpdateStatisticsAsync()
        {
            if (!this.IsUserPublicInfoStatisticsAvailable || !_profileLoaded)
                return;

            IDisposable scheduledReloadStatisticsTask = null;
            _scheduledReloadStatisticsTask = scheduledReloadStatisticsTask =
                Scheduler.NewThread.Schedule(() =>
                {
                    // UserAccountId is read on the background thread when the task runs, not when
                    // it is scheduled.
                    this._userManagementFacade.LoadUserPeriodStatisticsAsync(UserAccountId);
                    if (_scheduledReloadStatisticsTask == scheduledReloadStatisticsTask)
                    {
                        this.DisposeScheduledReloadStatisticsTask();
                    }
                });
        }

        #endregion
    }
}
