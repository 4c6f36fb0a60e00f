/*
 * Wraps calls in try/catch so that an exception becomes a false or default result plus an error
 * message. Every exception is passed to ErrorHandler.HandleException. Only the message of an
 * AddOnException is returned to the caller; any other exception yields an empty message. The
 * generic variants return one or two extra results through out parameters and reset them to
 * defaults on failure.
 */
using System;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    // The dispatcher ensures that exceptions do not crash application, but are catched and sent to galtenix error log.
    public static class DotNetDispatcher
    {
        public static bool ExecuteSafely(Action operation, out string errMsg)
        {
            try
            {
                operation();
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex);
                // Example: an AddOnException("No zone") gives errMsg "No zone", while an
                // InvalidOperationException gives "".
                errMsg = ex is AddOnException ? ex.Message : string.Empty;
                return false;
            }

            errMsg = string.Empty;
            return true;
        }
        
        public static T ExecuteSafely<T>(Func<T> operation, out string errMsg)
        {
            // errMsg is assigned before the try, so it is already empty on success. The catch
            // block overwrites it on failure.
            errMsg = string.Empty;
            try
            {
                return operation();
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex);
                errMsg = ex is AddOnException ? ex.Message : string.Empty;
                // On failure the caller gets null for reference types and zero or false for value
                // types, so the return value alone cannot distinguish failure from a genuine
                // default.
                return default(T);
            }
        }
    }

    public static class DotNetDispatcher<TOutType>
    {
        public static bool ExecuteSafely(Func<TOutType> operation, out TOutType firstOutParam, out string errMsg)
        {
            try
            {
                errMsg = string.Empty;
                firstOutParam = operation();
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex);
                errMsg = ex is AddOnException ? ex.Message : string.Empty;
                // If an empty string fits TOutType, the out value becomes "" rather than default.
                // For a string TOutType this gives "" instead of null, and for an int TOutType it
                // gives 0.
                firstOutParam = (string.Empty is TOutType) ? CastTo<TOutType>(string.Empty) : default(TOutType);
                return false;
            }
        }

        public static T CastTo<T>(object value)
        {
            // Returns default(T) instead of throwing when the value is not a T.
            return value is T ? (T)value : default(T);
        }
    }

    public static class DotNetDispatcher<TOutType1, TOutType2>
    {
        /// <summary>
        /// Lets the operation return two results at once. They are then copied into the two out
        /// parameters.
        /// </summary>
        public struct ResultContainer
        {
            public TOutType1 FirstOutParam;
            public TOutType2 SecondOutParam;

            public ResultContainer(TOutType1 firstParam)
            {
                this.FirstOutParam = firstParam;
                this.SecondOutParam = default(TOutType2);
            }

            public ResultContainer(TOutType1 firstParam, TOutType2 secondParam)
            {
                this.FirstOutParam = firstParam;
                this.SecondOutParam = secondParam;
            }
        }
        
        public static bool ExecuteSafely(Func<ResultContainer> operation, out TOutType1 firstOutParam, out TOutType2 secondOutParam, out string errMsg)
        {
            try
            {
                errMsg = string.Empty;
                var result = operation();
                firstOutParam = result.FirstOutParam;
                secondOutParam = result.SecondOutParam;
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex);
                errMsg = ex is AddOnException ? ex.Message : string.Empty;
                // Both outputs are reset to plain defaults. Unlike the single-output variant,
                // string outputs become null here, not "".
                firstOutParam = default(TOutType1);
                secondOutParam = default(TOutType2);
                return false;
            }
        }
    }
}
