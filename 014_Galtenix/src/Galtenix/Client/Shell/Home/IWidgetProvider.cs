/*
 * Supplies a widget element as a WPF DependencyObject through Get.
 */
using System.Windows;

namespace Galtenix.Client.Shell.Home
{
    interface IWidgetProvider
    {
        DependencyObject Get();
    }
}
