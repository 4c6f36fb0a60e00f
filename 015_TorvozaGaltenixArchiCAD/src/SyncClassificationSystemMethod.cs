/*
 * Declares syncing a named classification system from a list of ACClassification trees, with a
 * native delegate that also returns error details.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanSyncClassificationSystem
    {
        bool SyncClassificationSystem(string systemName, IList<ACClassification> galteNixClassifications);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool SyncClassificationSystemDelegate(string systemName, IList<ACClassification> galteNixClassifications, out ErrorDescription errDesc);
}
