/*
 * Runs a native add-on callback that reports success plus an error description, and turns that
 * report into either a return value or a thrown exception. Each callback builds a ResultContainer.
 * An InvokeCallbackSafely overload, chosen by how many arguments it forwards (none, one or two),
 * calls the callback and hands back Result only when ExecutedSuccessfully is true. ReportError
 * throws on every path, so a failed call never returns. A bool that a proxy returns from this
 * dispatcher is therefore true unless the call throws.
 */
using System;

namespace Torvoza.Galtenix.ArchiCAD.Native
{
    public static class AddOnDispatcher<TOutType>
    {
        /// <summary>
        /// Carries the callback's outcome; ErrDesc is only read when ExecutedSuccessfully is false.
        /// </summary>
        public struct ResultContainer
        {
            public bool ExecutedSuccessfully;
            public TOutType Result;
            public ErrorDescription ErrDesc;

            /// <summary>
            /// Result is left at its default, for example null for reference types or false for
            /// bool.
            /// </summary>
            public ResultContainer(bool isNoError)
            {
                ExecutedSuccessfully = isNoError;
                Result = default(TOutType);
                ErrDesc = new ErrorDescription();
            }
            
            public ResultContainer(bool isNoError, TOutType res)
            {
                ExecutedSuccessfully = isNoError;
                Result = res;
                ErrDesc = new ErrorDescription();
            }

            public ResultContainer(bool isNoError, TOutType res, ErrorDescription errDesc)
            {
                ExecutedSuccessfully = isNoError;
                Result = res;
                ErrDesc = errDesc;
            }
        };
        public static TOutType InvokeCallbackSafely(Func<ResultContainer> invokeCallbackFunc)
        {
            var result = invokeCallbackFunc();

            // On failure ReportError throws, so the return below is reached only on success.
            if (!result.ExecutedSuccessfully) {
                ReportError(result.ErrDesc);
            }

            return result.Result;
        }

        /// <summary>
        /// Passes the arguments straight to the callback, so it can take them as lambda parameters
        /// instead of capturing them.
        /// </summary>
        public static TOutType InvokeCallbackSafely<TInType>(Func<TInType, ResultContainer> invokeCallbackFunc, TInType inParam)
        {
            var result = invokeCallbackFunc(inParam);

            if (!result.ExecutedSuccessfully) {
                ReportError(result.ErrDesc);
            }

            return result.Result;
        }

        public static TOutType InvokeCallbackSafely<TInType1, TInType2>(Func<TInType1, TInType2, ResultContainer> invokeCallbackFunc, TInType1 firstInParam, TInType2 secondInParam)
        {
            var result = invokeCallbackFunc(firstInParam, secondInParam);

            if (!result.ExecutedSuccessfully) {
                ReportError(result.ErrDesc);
            }

            return result.Result;
        }

        /// <summary>
        /// Order of checks matters: an add-on error (such as a user cancel) maps to AddOnException, and the product error to
        /// GaltenixException, both with the message only; any other code becomes a generic
        /// Exception with the native call stack appended.
        /// </summary>
        private static void ReportError(ErrorDescription errDesc)
        {
            if (errDesc.ErrCode == ErrorCode.AddOnException) {
                throw new AddOnException(errDesc.Message);
            }
            if (errDesc.ErrCode == ErrorCode.GaltenixException) {
                throw new Frontend.Infrastructure.GaltenixException(errDesc.Message);
            }
            throw new Exception($"{errDesc.Message}\nThe ArchiCAD callstack: {errDesc.CallStack}");
        }
    }
}
