/*
 * IAsyncHelper that runs the long action and then the UI refresh synchronously on the calling
 * thread, shows no adorner and ignores text and color settings.
 */
using Frontend.WPF.View;
using System;
using System.Windows.Media;

namespace Frontend.WPF.Multithreading {
    public class NotActuallyAsync : IAsyncHelper {
        public void Async(IView view, Action longStandingAction, Action uiRefreshAction) {
            longStandingAction.Invoke();
            uiRefreshAction.Invoke();
        }

        public void SetAdornerText(string text) { }
        public void SetAdornerColors(double overlayOpacity, SolidColorBrush textBackgroundColor) { }
    }
}
