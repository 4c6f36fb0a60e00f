using System.Collections.Generic;
using System.Windows;

namespace Torvoza.Galtenix.ArchiCAD
{
    /// <summary>
    /// Same numbering as GetZoneOption for the first three values, plus a filter by library part and the link dialogs' options.
    /// </summary>
    public enum GetObjectsOption
    {
        AllInProject = 1,
        CurrentFloor = 2,
        Selected = 3,
        SameLibraryPart = 4,
        // The link dialogs' options: LinkableItems's number is assumed (next free; the native side is not in the tree),
        // All is every object of the project.
        LinkableItems = 5,
        All = AllInProject
    }

    public interface ICanGetObjects
    {
        IEnumerable<ACElementInfo> GetObjects(GetObjectsOption option, string keyAttribute);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    #region <get objects>
    /// <summary>
    /// Every native delegate returns false on failure and then fills the error description.
    /// </summary>
    public delegate bool GetObjectsDelegate(out IList<ACElementInfo> objects, GetObjectsOption getOptions,
        string keyParamName, out ErrorDescription errDescPtr);
    #endregion
}
