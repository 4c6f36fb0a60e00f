using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.Classes.Item;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// A RevitLinkedItem keeps a galteNix item linked to a Revit item.
    /// </summary>
    public class RevitLinkedItem<TRevitExternalItem> : LinkedItemBase<TRevitExternalItem>
        where TRevitExternalItem : IExternalItem
    {
    }
}
