using System;

namespace AddIns.Frontend.WPF.Panel
{
   /// <summary>
   /// Tells that the user logged in to or out of the database.
   /// </summary>
   public class LoggedInChangedEventArgs : EventArgs
   {
      public LoggedInChangedEventArgs(bool isLoggedIn)
      {
         IsLoggedIn = isLoggedIn;
      }

      public bool IsLoggedIn { get; }
   }
}
