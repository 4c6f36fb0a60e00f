/*
 * Records the managed thread ID from the first CheckThread call as the UI thread, and writes a
 * trace line whenever a later call comes from another thread. The Conditional attribute removes
 * CheckThread calls from callers compiled without DEBUG.
 */
using Vulcan;
using Vulcan.Internal;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System;

#pragma warning disable 1591

public class ThreadDebug
{
    static int nUIThreadID;
    static bool lAssertThread;

    public static void AssertOnCheckThread(bool lAssert)
    {
        lAssertThread = lAssert;
    }

    [Conditional("DEBUG")]
    public static void CheckThread(string cMsg)
    {
        DoCheckThread(cMsg);
    }
    [Conditional("DEBUG")]
    public static void CheckThread()
    {
        DoCheckThread(string.Empty);
    }

    static private void DoCheckThread(string cMsg)
    {
        // Write Event in log to know in which order the errors appear
        uint nLine;
        string cCallStack;

        cCallStack = "<NA>";
        // The call chain takes activation levels 2 to 4, each added only when it reports a nonzero
        // line, giving for example "Name: msg (Line: 12) <-- Caller (Line: 40)".
        if ((nLine = VulcanRTFuncs.Functions.ProcLine(2)) != 0)
        {
            cCallStack = VulcanRTFuncs.Functions.ProcName(2) + (!string.IsNullOrEmpty(cMsg) ? ": " + cMsg : "") + " (Line: " + nLine.ToString() + ")";
        }
        if ((nLine = VulcanRTFuncs.Functions.ProcLine(3)) != 0)
        {
            cCallStack += " <-- " + VulcanRTFuncs.Functions.ProcName(3) + " (Line: " + nLine.ToString() + ")";
        };
        if ((nLine = VulcanRTFuncs.Functions.ProcLine(4)) != 0)
        {
            cCallStack += " <-- " + VulcanRTFuncs.Functions.ProcName(4) + " (Line: " + nLine.ToString() + ")";
        };

        // An ID of 0 means none has been recorded, so the first caller's thread becomes the
        // reference and is not checked.
        if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)nUIThreadID))
        {
            // Do not log setting of thread id
            nUIThreadID = Thread.CurrentThread.ManagedThreadId;
            return;
        }

        if (nUIThreadID != Thread.CurrentThread.ManagedThreadId)
        {
            var cMessageInfo = String.Format("ThreadDebug: NOT OK - test from {0}. Thread id {1} is NOT the same as UI thread {2} Context is: {3}", cCallStack, Thread.CurrentThread.ManagedThreadId, nUIThreadID, SynchronizationContext.Current);
            Trace.WriteLine(cMessageInfo);
        }
    }
}
