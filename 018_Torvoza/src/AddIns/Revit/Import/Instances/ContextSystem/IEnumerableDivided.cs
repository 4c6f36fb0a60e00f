/*
 * Splits a sequence into picked items of one type and the remaining items of another.
 */
using System.Collections.Generic;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
    public interface IEnumerableDivided<out TPicked, out T>
    {
        IEnumerable<TPicked> Picked { get; }
        IEnumerable<T> Others { get; }
    }
}
