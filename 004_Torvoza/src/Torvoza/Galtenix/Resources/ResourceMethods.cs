/*
 * Loads the "galtenix_pos" bitmap from the assembly's embedded "Images" resources and converts it
 * to a WPF ImageSource.
 */
using System.Reflection;
using System.Resources;
using System.Windows.Media;
using Frontend.Infrastructure.Images;

namespace Torvoza.Galtenix.Resources
{
    public class ResourceMethods
    {
        public static ImageSource GetGaltenixLogo()
        {
            ResourceManager resourceManager = new ResourceManager("Torvoza.Galtenix.Resources.Images", Assembly.GetExecutingAssembly());
            // A new ResourceManager is built on each call, and the cast throws if the stored
            // object is not a Bitmap.
            return ((System.Drawing.Bitmap)resourceManager.GetObject("galtenix_pos")).ToImageSource();
        }
    }
}
