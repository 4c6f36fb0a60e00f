using System.Collections.Generic;
using System.Windows;

namespace Torvoza.Galtenix.ArchiCAD
{
    /// <summary>
    /// Same numbering as GetZoneOption for the first three values, plus a filter by library part.
    /// </summary>
    public enum GetObjectsOption
    {
        AllInProject = 1,
        CurrentFloor = 2,
        Selected = 3,
        SameLibraryPart = 4,
        LinkableItems = 5,
        All = 6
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
