/*
 * Turns the preview picture of a family type, found by its element id string, into a WPF
 * ImageSource. It returns null when the id is not a FamilySymbol or when Revit returns no preview
 * bitmap.
 */
using Autodesk.Revit.DB;
using Frontend.Infrastructure.Images;

namespace Galtenix.Components
{
    public class RevitImageLoader : IRevitImageLoader 
    {
        private Document document;
        private const int defaultHeight = 50;
        private const int defaultWidth = 50;
        public RevitImageLoader(Document document)
        {
            this.document = document;
        }
        public System.Windows.Media.ImageSource GetImageForModelId(string modelId, int? height = null, int? width = null)
        {
            FamilySymbol symbol = document.GetElement(modelId) as FamilySymbol;
            if (symbol == null) { return null;}
            // Missing, zero or negative sizes fall back to 50; for example height 0 and width 120
            // request a preview 120 wide and 50 high.
            height = height.HasValue && height > 0 ? height : defaultHeight;
            width = width.HasValue && width > 0 ? width : defaultWidth;
            System.Drawing.Bitmap bitmap = symbol.GetPreviewImage(new System.Drawing.Size(width.Value,height.Value));
            System.Windows.Media.ImageSource retValue = null;
            if (bitmap != null)
            {
                retValue = bitmap.ToImageSource();
            }
            return retValue;
        }
    }
}
