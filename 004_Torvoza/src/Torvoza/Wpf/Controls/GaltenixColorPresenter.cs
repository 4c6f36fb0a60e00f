/*
 * A Border subclass that adds no members or behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Wpf.Controls
{
    public class GaltenixColorPresenter : Border
    {
        public GaltenixColorPresenter()
        {
        }
    }
}
