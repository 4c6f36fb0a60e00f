/*
 * Declares an empty class with no members or behavior.
 */
using System.Windows;
using Frontend.WPF.Behaviors;

namespace Frontend.WPF.DragAndDrop
{
    public class GaltenixDrag
    {
    }
}
