/*
 * Keeps a list of users and their online state for the home page. While the view is loaded, it
 * polls user activities once a minute on a System.Timers thread. The first update builds the
 * collection and its sort order. Later updates merge by username under a lock that WPF shares
 * through collection synchronization. If the user preference hides user data, no timer starts and
 * the list stays null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows.Data;
using Domain.Services.Reports;
using Frontend.Infrastructure.Commands;
using Infrastructure.Preferences;
using Frontend.WPF.ViewModel;

namespace Galtenix.Client.Shell.Home
{
    internal class UserListViewModel : ViewModelBase
    {
        private readonly ISummaryReports reports;
        private readonly IUserPreferenceService userPreferenceService;
        private ObservableCollection<UserViewModel> users;
        private Timer timer;
        private readonly object userCollectionLock;

        public UserListViewModel(ISummaryReports reports, IUserPreferenceService userPreferenceService)
        {
            userCollectionLock = new object();
            this.reports = reports;
            this.userPreferenceService = userPreferenceService;
        }

        public ObservableCollection<UserViewModel> Users
        {
            get => users;
            set
            {
                users = value;
                // Registering the lock lets WPF read the collection from the UI thread while the
                // timer thread changes it under the same lock.
                BindingOperations.EnableCollectionSynchronization(users, userCollectionLock);
            }
        }

        /// <summary>
        /// Each read creates a new command instance.
        /// </summary>
        public DelegateCommand Loaded => new DelegateCommand(ignore =>
            {
                LoadTimer();
            });

        public DelegateCommand Unloaded => new DelegateCommand(ignore =>
            {
                UnloadTimer();
            });

        public void Update()
        {
            IEnumerable<UserActivity> userActivities = reports.GetUserActivities();

            // The first call builds the list outside the lock, before any timer tick has run. The
            // sort puts online users first and then the most recent login.
            if(Users == null)
            {
                Users = new ObservableCollection<UserViewModel>(
                    userActivities.Select(r => CreateUserViewModel(r))
                );

                ICollectionView view = CollectionViewSource.GetDefaultView(Users);
                view.SortDescriptions.Add(new SortDescription("Online", ListSortDirection.Descending));
                view.SortDescriptions.Add(new SortDescription("LastLogin", ListSortDirection.Descending));
                Notify(() => Users);
            }
            else
            {
                // The lock covers the whole foreach. Users missing from a later result stay in the
                // list with their last values.
                lock (userCollectionLock)
                foreach (UserActivity userActivity in userActivities)
                {
                    string username = userActivity.UserName;

                    // Users are matched by username only.
                    UserViewModel user = Users.FirstOrDefault(u => u.Username == username);

                    if(user == null)
                    {
                        Users.Add(CreateUserViewModel(userActivity));
                    }
                    else
                    {
                        // Existing entries are updated in place; their setters raise change
                        // notifications for the bound rows.
                        user.Online = userActivity.Online;
                        user.LastLogin = userActivity.LastLogin;
                    }
                }
            }
        }

        private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            Update();
        }

        private UserViewModel CreateUserViewModel(UserActivity res)
        {
            return new UserViewModel(res.UserName)
                        {
                            Name = res.FirstName + " " + res.LastName,
                            LastLogin = res.LastLogin,
                            Online = res.Online
                        };
        }

        private void LoadTimer()
        {
            // When the preference is true, no timer is created and no update runs.
            if(userPreferenceService.GetPreferenceBool("hide-user-data-homepage", false))
                return;

            // A repeated Loaded does not create a second timer.
            if (timer != null)
                return;

            timer = new Timer
                        {
                            Interval = 1000 * 60, // once every minute
                            AutoReset = true,
                        };

            timer.Elapsed += TimerOnElapsed;
            timer.Enabled = true;

            // Runs one update at once instead of waiting for the first tick.
            Update();
        }
        private void UnloadTimer()
        {
            if (timer == null)
                return;

            // The handler is detached and the reference dropped, so a later Loaded builds a fresh
            // timer.
            timer.Elapsed -= TimerOnElapsed;
            timer = null;

        }
    }
}
