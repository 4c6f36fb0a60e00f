/*
 * Filter entry made of an IConvertible index and a display label.
 */
using System;

namespace Torvoza.Galtenix.Addins.Classes
{
    [CLSCompliant(false)]
    public interface IModelItemFilter
    {
        IConvertible Index { get; }
        string Label { get; }
    }
}
