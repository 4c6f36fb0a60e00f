using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// This class hold result for a sync operation that matched elements made for galteNix spatial elements (aka. rooms/areas).
    /// 
    /// It extends the matched LinkedItemMatch to supply Revit style linked items made for Revit spatial elements.
    /// </summary>
    public class RevitSyncMatchResult<TRevitExternalItem> : SyncMatchResultBase<RevitLinkedItem<TRevitExternalItem>, TRevitExternalItem>
        where TRevitExternalItem : IExternalItem
    {
    }
}
