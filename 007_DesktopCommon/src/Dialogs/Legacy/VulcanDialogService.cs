/*
 * Shows a factory-built dialog modally, wrapped in a WPF dialog owned by the client's main window,
 * then returns the dialog the host built.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Frontend.Infrastructure;
using Frontend.WPF;
using Frontend.WPF.Dialogs;

namespace Desktop.Common.Dialogs.Legacy
{
  public static class VulcanDialogService
  {

    public static IVulcanDialog ShowDialog(Func<IntPtr, IEnumerable<object>, IVulcanDialog> createDialogFunc)
    {
      // Passes null as the parameters, so the factory receives null as its second argument.
      return ShowDialog(createDialogFunc, null);
    }


    public static IVulcanDialog ShowDialog(Func<IntPtr, IEnumerable<object>, IVulcanDialog> createDialogFunc, IEnumerable<object> dialogParams)
    {
      if (createDialogFunc == null)
        throw new ArgumentNullException("createDialogFunc");
      var hostDialog = new DialogContentHost(createDialogFunc, dialogParams);
      var wpfDialogWrapper = new VulcanWrapperDialog(hostDialog) { Owner = GaltenixClient.Current.MainWindow };
      FadeHelper.Show(wpfDialogWrapper.ShowDialog, wpfDialogWrapper, GaltenixClient.Current.MainWindow);
      // Holds whatever BuildVulcanDialog stored, and stays null if that was never called.
      return hostDialog.VulcanDialog;
    }
  }
}
