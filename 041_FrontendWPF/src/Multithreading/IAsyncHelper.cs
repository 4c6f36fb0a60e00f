/*
 * Declares a contract that takes a view, a long-standing action and a UI refresh action, plus
 * setters for adorner text and colors.
 */
using Frontend.WPF.View;
using System;
using System.Windows.Media;

namespace Frontend.WPF.Multithreading
{
    public interface IAsyncHelper
    {
        void Async(IView view, Action longStandingAction, Action uiRefreshAction);

        void SetAdornerText(string text);

        void SetAdornerColors(double overlayOpacity, SolidColorBrush textBackgroundColor);
    }
}
