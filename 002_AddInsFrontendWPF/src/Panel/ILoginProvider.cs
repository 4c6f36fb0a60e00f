/*
 * Exposes the login state and a change event, along with calls to log in or ensure login.
 */
using System;

namespace AddIns.Frontend.WPF.Panel
{
   public interface ILoginProvider
   {
      event EventHandler<LoggedInChangedEventArgs> LoginChanged;
      bool IsLoggedIn { get; }
      bool Login(bool modeless = true);
      bool EnsureLoggedIn();
   }
}
