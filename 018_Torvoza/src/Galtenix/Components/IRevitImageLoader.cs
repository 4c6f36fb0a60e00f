/*
 * Loads a WPF image for a model id, optionally sized by height and width.
 */
using System.Windows.Media;

namespace Galtenix.Components
{
    public interface IRevitImageLoader
    {
        ImageSource GetImageForModelId(string modelId, int? height = null, int? width = null);
    }
}
