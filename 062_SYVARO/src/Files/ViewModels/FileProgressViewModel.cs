/*
 * Tracks the progress of a file transfer in bytes for a bound progress view. SetProgressRange
 * resets the state, stores the total and makes the bar visible. ProgressChanged moves the current
 * value and builds the message, and collapses everything again once the total is reached. Each
 * change raises its notifications on a dispatcher. Errors are shown through ErrorPresenter,
 * separate from the bar.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Frontend.Controls.WPF;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.FileService;
using Torvoza.Galtenix.Language;
using SYVARO.Files.Views;

namespace SYVARO.Files.ViewModels {
  public class FileProgressViewModel : ViewModelBase<FileProgressView>, IFileProgress {
    public FileProgressViewModel(FileProgressView view)
      : base(view) {
      Reset();
    }

    public Visibility ProgressVisibility { get; private set; }

    public int MaxValue { get; private set; }

    public int CurrentValue { get; private set; }

    public string Message { get; private set; }

    /// <summary>
    /// True whenever the bar is collapsed, meaning no range is active.
    /// </summary>
    public bool Ready {
      get {
        return ProgressVisibility == Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Only shows the bar; values and message stay as they were.
    /// </summary>
    public void ShowError() {
      ProgressVisibility = Visibility.Visible;
    }

    public void ReportError(string message, string details) {
      new ErrorPresenter(new Frontend.WPF.Utils.UiThreadMarshaller()).PresentError(Language.GetLang("LANG_ERROR"), message, details);
    }

    public void ReportError(string message) {
      new ErrorPresenter(new Frontend.WPF.Utils.UiThreadMarshaller()).PresentError(Language.GetLang("LANG_ERROR"), message, string.Empty);
    }

    /// <summary>
    /// With MaxValue 1000, a progress of 1000 builds the message, then Reset collapses the bar and
    /// sets CurrentValue back to 0. Message is left unchanged.
    /// </summary>
    public void ProgressChanged(int progress) {
      CurrentValue = progress;
      Message = string.Format("{0} {2} {1}", Utils.FormatByteSize(progress), Utils.FormatByteSize(MaxValue), Language.GetLang("LANG_OF"));
      if (CurrentValue == MaxValue) {
        Reset();
      }
      Refresh();
    }

    public void SetProgressRange(int range) {
      Reset();
      MaxValue = range;
      ProgressVisibility = Visibility.Visible;
      Refresh();
    }

    public void Stop() {
      Reset();
    }

    public void Reset() {
      ProgressVisibility = Visibility.Collapsed;
      CurrentValue = 0;
      Refresh();
    }

    /// <summary>
    /// When no WPF Application exists, the calling thread's dispatcher is used instead.
    /// </summary>
    private void InUIThread(Action action) {
      // Invoke runs synchronously on the application's UI dispatcher.
      var dispatcher = Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher;
      dispatcher.Invoke(action);
    }

    private void Refresh() {
      InUIThread(() => {
        Notify(() => ProgressVisibility);
        Notify(() => MaxValue);
        Notify(() => CurrentValue);
        Notify(() => Message);
      });
    }
  }
}
