/*
 * Declares running a Func<bool> body inside a named transaction, with a native delegate that also
 * returns error details.
 */
using System;

namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanExecuteInTransaction
    {
        bool ExecuteInTransaction(string sessionName, Func<bool> body);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool ExecuteInTransactionDelegate(string sessionName, Func<bool> body, out ErrorDescription errDesc);
}
