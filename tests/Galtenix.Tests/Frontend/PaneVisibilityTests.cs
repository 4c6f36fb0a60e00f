/*
 * A LoginProvider that raises LoginChanged on each Login and Logout drives
 * PropertyPaneVisibilityNotifier. The test checks that IsVisible follows the log-in state. It also
 * checks that VisibilityChanged reports the old and new visibility once for each change.
 */
using System;
using System.Collections.Generic;
using AddIns.Frontend.WPF.Panel;
using AddIns.Frontend.WPF.PropertyPanel;
using Frontend.WPF.Visibility;
using Xunit;

namespace Galtenix.Tests.Frontend
{
    // The CAD plug-ins' property pane: its visibility notifier, bound by the ArchiCAD module as
    // IPropertyPaneVisibilityNotifier, follows the log-in and tells the pane each change.
    public class PaneVisibilityTests
    {
        /// <summary>
        /// IsLoggedIn is set before LoginChanged is raised, so a handler that reads it sees the new
        /// state. EnsureLoggedIn logs in only when not already logged in.
        /// </summary>
        private sealed class LoginProvider : ILoginProvider
        {
            public event EventHandler<LoggedInChangedEventArgs> LoginChanged;

            public bool IsLoggedIn { get; private set; }

            /// <summary>
            /// The modeless flag is ignored, and log-in always succeeds.
            /// </summary>
            public bool Login(bool modeless = true)
            {
                IsLoggedIn = true;
                LoginChanged?.Invoke(this, new LoggedInChangedEventArgs(true));
                return true;
            }

            public void Logout()
            {
                IsLoggedIn = false;
                LoginChanged?.Invoke(this, new LoggedInChangedEventArgs(false));
            }

            public bool EnsureLoggedIn() => IsLoggedIn || Login();
        }

        [Fact]
        public void The_property_pane_shows_after_log_in_and_hides_after_log_out()
        {
            var login = new LoginProvider();
            IPropertyPaneVisibilityNotifier notifier = new PropertyPaneVisibilityNotifier(login);
            var changes = new List<Tuple<ObjectVisibility, ObjectVisibility>>();
            notifier.VisibilityChanged += (sender, e) => changes.Add(Tuple.Create(e.OldValue, e.NewValue));

            // While the provider is logged out, the notifier starts hidden.
            Assert.False(notifier.IsVisible);

            login.Login();
            Assert.True(notifier.IsVisible);

            login.Logout();
            Assert.False(notifier.IsVisible);
            // Exactly two changes arrive, so neither building the notifier nor subscribing to it
            // raised one.
            Assert.Equal(new[]
            {
                Tuple.Create(ObjectVisibility.Hidden, ObjectVisibility.Visible),
                Tuple.Create(ObjectVisibility.Visible, ObjectVisibility.Hidden)
            }, changes);
        }
    }
}
