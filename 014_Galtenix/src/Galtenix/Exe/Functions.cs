/*
 * Holds the application's entry point and two helper routines. Start sets up the runtime and the
 * UI, creates the app and its control object, then runs the app. It retries after application
 * errors, exits after a database disconnect, and for any other failure offers an error report
 * before the process exits. DebugAllChildren writes a window tree to debug output recursively.
 * aRemoveObject deletes an object from a runtime array by scanning for it.
 */
namespace galteNix.Exe
{
    using System;
    using System.Threading;
    using System.Windows.Threading;

    using Vulcan;
    using Vulcan.VO;

    using Language = Torvoza.Galtenix.Language.Language;

    internal sealed class Functions
    {
        /// <summary>
        /// The private constructor stops the class from being instantiated from outside.
        /// </summary>
        private Functions()
        {
        }

        public static unsafe void DebugAllChildren(Window oWin, int nDepth)
        {
            __Array aChildren;
            uint nCount;

            // Each window is logged with the prefix "akl " plus its depth, its handle and its
            // string form. Children that are windows recurse with depth + 1.
            Library.Functions.DebugOutput("akl " + VulcanRTFuncs.Functions.AsString(nDepth), (int)(IntPtr)oWin.Handle(), VulcanRTFuncs.Functions.AsString(oWin));

            aChildren = (__Array)oWin.GetAllChildren();
            nCount = VulcanRTFuncs.Functions.ALen(aChildren);
            // Runtime array positions run from 1 to ALen, but __GetElement takes a zero-based
            // index, hence nChild - 1.
            for (uint nChild = 1; nChild <= nCount; nChild++)
            {
                __Usual uChild = aChildren.__GetElement((int)nChild - 1);
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(uChild, "WINDOW"))
                {
                    DebugAllChildren((Window)__Usual.ToObject(uChild), nDepth + 1);
                }
                else
                {
                    string cDepth = "akl " + VulcanRTFuncs.Functions.AsString(nDepth);
                    string cHandle;
                    // Children without a Handle method are logged with "XX" in place of a handle.
                    if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(uChild), "HANDLE"))
                    {
                        cHandle = VulcanRTFuncs.Functions.AsString((int)VulcanRTFuncs.Functions.__InternalSend(uChild, "Handle", new __Usual[0]));
                    }
                    else
                    {
                        cHandle = "XX";
                    }
                    Library.Functions.DebugOutput(cDepth, cHandle, VulcanRTFuncs.Functions.AsString(uChild));
                }
            }
        }

        [STAThread]
        public static void Start()
        {
            App oApp = null;
            Vo.ProjectLibrary.AppControl oAppControl = null;
            EnableThemingInScope lEnableTheming = null;
            bool lStarted = false;

            try
            {
                // Any setup failure is shown in an error dialog and leaves lStarted false. Exec is
                // then never reached, and only the cleanup at the end runs.
                Desktop.Common.CommonWarmUp.StartProfiling();
                VulcanRTFuncs.Functions.SetMacroCompiler(typeof(NoMacroCompiler));
                lEnableTheming = new EnableThemingInScope(true);
                VulcanVOGUIClasses.Functions.__InitFunctionPointer();
                VulcanRTFuncs.Functions.SetInternational("WINDOWS");
                // Runtime settings: WINDOWS international mode, 12 digits for numeric display and
                // exact string comparison.
                VulcanRTFuncs.Functions.SetDigit(12);
                VulcanRTFuncs.Functions.SetExact(true);
                oApp = new VOWinFormApp_WpfHack();
                oAppControl = new GaltenixAppControl(oApp);
                // Installs a dispatcher-based synchronization context on this thread before the
                // app runs.
                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());
                lStarted = true;
            }
            catch (Exception e)
            {
                VulcanRTFuncs.Functions.ErrorDialog(e);
            }

            if (lStarted)
            {
                string cUserName, cUserFullName, cServer, cDatabase;

                try
                {
                    // The loop ends when Exec returns normally. After an application exception is
                    // shown, the loop calls Exec again, so the app keeps running.
                    while (true)
                    {
                        try
                        {
                            oApp.Exec();
                            break;
                        }
                        catch (Exception e)
                        {
                            Exception ex2 = e;
                            // Unwraps nested TargetInvocationException layers to the innermost
                            // cause so it can be classified.
                            while (VulcanRTFuncs.Functions.IsInstanceOf(ex2, "TargetInvocationException") && ex2.InnerException != null)
                            {
                                ex2 = ex2.InnerException;
                            }

                            if (VulcanRTFuncs.Functions.IsInstanceOf(ex2, "SQLDisconnectException"))
                            {
                                System.Windows.MessageBox.Show(ex2.Message, Language.GetLang("LANG_ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                                Environment.Exit(0);
                            }
                            else if (VulcanRTFuncs.Functions.IsInstanceOf(ex2, "GaltenixException"))
                            {
                                System.Windows.MessageBox.Show(ex2.Message, Language.GetLang("LANG_ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                            }
                            else
                            {
                                // Rethrows the exception as caught, not the unwrapped one, to the
                                // outer handlers.
                                throw;
                            }
                        }
                    }
                }
                catch (InvalidOperationException e2)
                {
                    // Shows the failed operation and ends the process without a report.
                    System.Windows.MessageBox.Show(string.Format(Language.GetLang("LANG_PERFORMING_AN_OPERATION_FAILED"), e2.GetType().Name + ": " + e2.Message), Language.GetLang("LANG_ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                    Environment.Exit(0);
                }
                catch (Exception e2)
                {
                    cUserName = "";
                    cUserFullName = "";
                    cServer = "";
                    cDatabase = "";

                    bool lCouldReport = false;

                    Torvoza.Galtenix.View.ErrorReportDialog oErrBox;
                    Torvoza.Galtenix.Bugreporter.Bugreporter oBugReporter;
                    AnotherJiraRestClient.JiraModel.BasicIssue oIssue = null;
                    Exception oUnwrappedEx;

                    // The dialog is shown first so the user can enter a description. That
                    // description goes into the report together with the user, server and database
                    // details when available; any detail not available is an empty string.
                    oErrBox = new Torvoza.Galtenix.View.ErrorReportDialog();
                    oErrBox.ShowDialog();

                    if (oAppControl.LoggedInUser != null)
                    {
                        cUserName = oAppControl.LoggedInUser.Email;
                        cUserFullName = oAppControl.LoggedInUser.FirstName + " " + oAppControl.LoggedInUser.LastName;
                    }
                    if (oAppControl.Appdata != null)
                    {
                        cServer = ((Torvoza.Galtenix.Classes.BaseAppData)oAppControl.Appdata).ServerName;
                        cDatabase = ((Torvoza.Galtenix.Classes.BaseAppData)oAppControl.Appdata).DatabaseName;
                    }

                    oUnwrappedEx = e2;
                    while (VulcanRTFuncs.Functions.IsInstanceOf(oUnwrappedEx, "TargetInvocationException") && oUnwrappedEx.InnerException != null)
                    {
                        oUnwrappedEx = oUnwrappedEx.InnerException;
                    }

                    try
                    {
                        oBugReporter = new Torvoza.Galtenix.Bugreporter.Bugreporter();
                        // Both the caught and the unwrapped exception are passed. Any failure
                        // during reporting is swallowed and counts as not reported.
                        oIssue = oBugReporter.ReportException(e2, oUnwrappedEx, null, null, oErrBox.ReportDescription, cServer, cDatabase, cUserName, cUserFullName);
                        lCouldReport = oIssue != null;
                    }
                    catch (Exception)
                    {
                    }

                    if (lCouldReport)
                    {
                        // On success the issue key is shown. Otherwise the user is told, and the
                        // exception goes to the standard error dialog.
                        System.Windows.MessageBox.Show(Language.GetLang("LANG_TECHNICAL_DATA_ERROR_REPORTED") + " " + oIssue.key, Language.GetLang("LANG_ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(Language.GetLang("LANG_UNABLE_TO_REPORT"), Language.GetLang("LANG_ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                        VulcanRTFuncs.Functions.ErrorDialog(e2);
                    }
                }

                // After a started run the process exits here, so the cleanup below is reached only
                // when startup failed.
                Environment.Exit(0);
            }

            oApp = null;
            oAppControl = null;
            lEnableTheming = null;
            // Drops the references, then forces a collection and waits for finalizers before
            // returning.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public static void aRemoveObject(__Array aArray, object oObject)
        {
            // AScan returns the 1-based position of the first match, or 0 when the object is
            // absent, so a missing object leaves the array unchanged.
            int nPos = (int)VulcanRTFuncs.Functions.AScan((__Usual)aArray, __Usual.op_Implicit(oObject));
            if (nPos > 0)
            {
                Library.Functions.ARemove(aArray, nPos);
            }
        }
    }
}
