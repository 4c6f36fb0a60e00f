/*
 * A user control whose button click handler raises the parameterless ChangeSources weak event for
 * listeners.
 */
namespace Desktop.Common.ExcelExport.Views {
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.View;
using Infrastructure.Notification;

public partial class CompositeColumnDetailView : UserControl, IView
   {
    /// <summary>
    /// Settable, so the owner can replace the instance; ButtonClick fires whichever instance is
    /// current.
    /// </summary>
    public WeakEvent ChangeSources { get; set; } = new WeakEvent();
      public CompositeColumnDetailView()
      {
         this.InitializeComponent();
      }

      public void ButtonClick(object sender, RoutedEventArgs e)
      {
         this.ChangeSources.Fire();
      }
   }
}
