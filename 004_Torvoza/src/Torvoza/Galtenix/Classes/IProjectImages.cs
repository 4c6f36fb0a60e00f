/*
 * Exposes one WPF ImageSource for the project.
 */
using System.Windows.Media;

namespace Torvoza.Galtenix.Classes
{
    public interface IProjectImages
    {
        ImageSource ProjectImage { get; }
    }
}
