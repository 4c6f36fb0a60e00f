/*
 * Runs a caller's body through a native transaction delegate and blocks nested calls with one
 * static guard shared by all instances of the proxy.
 */
using System;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class ExecuteInTransactionProxy : ICanExecuteInTransaction, IDiscoverableNativeMethod
    {
        public class TransactionGuard
        {
            public bool IsInTransaction { get; private set; }

            public bool Execute(Func<bool> guardedFunc)
            {
                // A call made while another is still running returns false at once, without
                // reaching the native side.
                if (IsInTransaction)
                    return false;

                var isSuccessful = false;
                IsInTransaction = true;
                try
                {
                    isSuccessful = guardedFunc();
                }
                finally
                {
                    // Reset in finally so that an exception from guardedFunc does not leave the
                    // guard locked for later calls.
                    IsInTransaction = false;
                }

                return isSuccessful;
            }
        }
        
        private static TransactionGuard guard = new TransactionGuard();

        public bool ExecuteInTransaction(string sessionName, Func<bool> body)
        {
            Func<bool> bodySafeFunc = () =>
            {
                var success = false;
                string errorString;

                // The operands are read left to right, so success is checked only after
                // ExecuteSafely has run body; the wrapper yields true only when both report
                // success.
                return DotNetDispatcher.ExecuteSafely(() => success = body(), out errorString) && success;
            };

            return guard.Execute(() => AddOnDispatcher<bool>.InvokeCallbackSafely(
                (name, b) =>
                {
                    ErrorDescription errDesc;
                    var success = Container.Instance.Get<ExecuteInTransactionDelegate>().Invoke(name, b, out errDesc);

                    return new AddOnDispatcher<bool>.ResultContainer(success, success, errDesc);
                }, sessionName, bodySafeFunc));
        }
    }
}
