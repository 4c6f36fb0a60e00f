/*
 * Base client that asks a running CAD application to select a room or an occurrence in its model,
 * and then brings that application's window to the front. The application is reached over a local
 * named-pipe WCF endpoint. Each request builds a channel factory for the base address plus the
 * SelectingObjects endpoint. It then checks that at most one matching process runs in the current
 * session, calls the remote method and reports any failure in a message box, using the texts given
 * to the constructor. Process lookups go through the nested WcfCadProcessInfo, which reads process
 * fields defensively and filters out exited processes and processes in other sessions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using Languages;

namespace Desktop.Common.Wcf
{
    public abstract class DbToModelWcfClientBase : IDbToModelWcfClient
    {
        public const string EndPointSelectionManager = "SelectingObjects";

        private readonly string baseAddress;
        private readonly string processName;
        private readonly string notRunningErrorMsg;
        private readonly string busyErrorMsg;
        private readonly string runningMultipleErrorMsg;

        /// <summary>
        /// processName is matched by Process.GetProcessesByName, which expects the name without its
        /// extension; applicationName becomes CadName, the name reported to callers.
        /// </summary>
        protected DbToModelWcfClientBase(string baseAddress, string processName, string applicationName, string notRunningErrorMsg, string busyErrorMsg, string runningMultipleErrorMsg)
        {
            this.baseAddress = baseAddress;
            this.processName = processName;
            CadName = applicationName;
            this.notRunningErrorMsg = notRunningErrorMsg;
            this.busyErrorMsg = busyErrorMsg;
            this.runningMultipleErrorMsg = runningMultipleErrorMsg;
        }

        public string CadName { get; }

        public bool CadInstanceIsRunning()
        {
            // True when at least one non-exited process with that name runs in the current
            // session; several instances also count as running.
            return WcfCadProcessInfo.GetCadProcesses(processName).Any();
        }

        public void SelectRoomById(int roomId)
        {
            var channelFactory = new ChannelFactory<IDbToModelWcfProxy>(
                new NetNamedPipeBinding(), // Use NetNamedPipeBinding
                new EndpointAddress(baseAddress + "/" + EndPointSelectionManager));
            // CreateChannel only builds the proxy, and nothing is sent until the remote call, so
            // the instance check below still comes before any traffic.
            var endPoint = channelFactory.CreateChannel();

            // When several instances run, a warning is shown and no request is sent.
            if (!CheckSingleCadInstanceIsRunning()) return;

            bool isSuccessfull;
            string errMsg;

            try
            {
                // The remote side returns success and passes an error text through the out
                // parameter. The factory is closed with a one-second timeout only when the call
                // returned without throwing.
                isSuccessfull = endPoint.SelectRoomById(roomId, out errMsg);
                channelFactory.Close(new TimeSpan(0, 0, 0, 1));                                
            }
            catch (EndpointNotFoundException)
            {
                // A missing endpoint is reported with the not-running text.
                MessageBox.Show(notRunningErrorMsg, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            catch (FaultException)
            {
                // A fault and a timeout are both reported with the busy text.
                MessageBox.Show(busyErrorMsg, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            catch (TimeoutException)
            {
                MessageBox.Show(busyErrorMsg, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // On success the CAD window is brought forward. On failure, a blank error text adds
            // the hint to check the room link and uses a warning icon. A non-blank error text is
            // appended after a blank line and uses an error icon.
            if (isSuccessfull) SwitchToProcess();
            else MessageBox.Show(Language.GetLang("LANG_NO_SUCH_ROOM_IN_MODEL") + (string.IsNullOrWhiteSpace(errMsg) ? " " + Language.GetLang("LANG_CHECK_ROOM_IS_LINKED") : "\n\n" + errMsg), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, string.IsNullOrWhiteSpace(errMsg) ? MessageBoxImage.Warning : MessageBoxImage.Error);
        }

        public void SelectOccurrenceByIfcGuid(int? roomId, int articleId, IEnumerable<string> ifcGuids)
        {
            string address = baseAddress + "/" + EndPointSelectionManager;
            CallRemoteMethod<IDbToModelWcfProxy>(
                address,
                endPoint =>
                {
                    string errMsg;
                    // The out value is packed into a tuple with the result, because
                    // CallRemoteMethod only sees the lambda's return value.
                    return Tuple.Create(endPoint.SelectOccurrenceByIfcGuid(roomId, articleId, ifcGuids, out errMsg), errMsg);
                },
                DecorateErrorMessage);                

            string DecorateErrorMessage(string errMsg)
            {
                // A fixed sentence is put before the same hint-or-detail suffix that the other
                // requests use.
                return "The occurrence was not found in model. Check that room and Item is linked and that the Item occurs in the room in Revit." + (string.IsNullOrWhiteSpace(errMsg) ? " " + Language.GetLang("LANG_CHECK_ROOM_IS_LINKED") : "\n\n" + errMsg);
            }
        }

        public void SelectOccurrenceByRoomAndArticle(int roomId, int articleId)
        {
            var channelFactory = new ChannelFactory<IDbToModelWcfProxy>(
                new NetNamedPipeBinding(), // Use NetNamedPipeBinding
                new EndpointAddress(baseAddress + "/" + EndPointSelectionManager));
            var endPoint = channelFactory.CreateChannel();

            if (!CheckSingleCadInstanceIsRunning()) return;

            bool isSuccessfull;
            string errMsg;

            try
            {
                // Same flow as SelectRoomById, with the room and article passed to the remote
                // side.
                isSuccessfull = endPoint.SelectOccurrenceByRoomAndArticle(roomId, articleId, out errMsg);
                channelFactory.Close(new TimeSpan(0, 0, 0, 1));
            }
            catch (EndpointNotFoundException)
            {
                MessageBox.Show(notRunningErrorMsg, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            catch (TimeoutException)
            {
                MessageBox.Show(busyErrorMsg, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            catch (FaultException)
            {
                MessageBox.Show(busyErrorMsg, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Failure formatting follows SelectRoomById, with a different leading text.
            if (isSuccessfull) SwitchToProcess();
            else MessageBox.Show(Language.GetLang("The occurrence was not found in model. Check that room and Item is linked and that the Item occurs in the room in Revit.") + (string.IsNullOrWhiteSpace(errMsg) ? " " + Language.GetLang("LANG_CHECK_ROOM_IS_LINKED") : "\n\n" + errMsg), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, string.IsNullOrWhiteSpace(errMsg) ? MessageBoxImage.Warning : MessageBoxImage.Error);            
        }


        /// <summary>
        /// Generic form of the request flow. remoteMethod makes the call and returns a pair of
        /// success and error text, and decorateErrorMessage turns that text into the failure
        /// message. The icon still depends on whether the raw text is blank.
        /// </summary>
        private void CallRemoteMethod<TEndPoint>(string address, Func<TEndPoint, Tuple<bool, string>> remoteMethod, Func<string, string> decorateErrorMessage)
        {
            var channelFactory = new ChannelFactory<TEndPoint>(
                new NetNamedPipeBinding(), // Use NetNamedPipeBinding
                new EndpointAddress(address));
            var endPoint = channelFactory.CreateChannel();

            // The same single-instance guard as the other requests, before any call is made.
            if (!CheckSingleCadInstanceIsRunning()) return;

            bool isSuccessfull;
            string errMsg;

            try
            {
                // Exceptions from the lambda reach the catch blocks below exactly as a direct
                // proxy call would.
                var result = remoteMethod(endPoint);
                isSuccessfull = result.Item1;
                errMsg = result.Item2;
                
                channelFactory.Close(new TimeSpan(0, 0, 0, 1));
            }
            catch (EndpointNotFoundException)
            {
                MessageBox.Show(notRunningErrorMsg, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            catch (TimeoutException)
            {
                MessageBox.Show(busyErrorMsg, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            catch (FaultException)
            {
                MessageBox.Show(busyErrorMsg, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (isSuccessfull) SwitchToProcess();
            else MessageBox.Show(decorateErrorMessage(errMsg), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, string.IsNullOrWhiteSpace(errMsg) ? MessageBoxImage.Warning : MessageBoxImage.Error);
        }

        /// <summary>
        /// Uses the first matching process in this session. If none remains or it has no main
        /// window handle, nothing happens.
        /// </summary>
        private void SwitchToProcess()
        {
            var cadProcess = WcfCadProcessInfo.GetCadProcesses(processName).FirstOrDefault();
            if (cadProcess == null) return;
            if (cadProcess.MainWindowHandle != IntPtr.Zero) NativeMethods.SwitchToThisWindow(cadProcess.MainWindowHandle, true);
        }

        private bool CheckSingleCadInstanceIsRunning()
        {
            // Zero processes also passes this check, which leaves the not-running case to the
            // remote call's own error handling.
            var cadProcesses = WcfCadProcessInfo.GetCadProcesses(processName).ToList();

            if (cadProcesses.Count() <= 1) return true;
            
            MessageBox.Show(runningMultipleErrorMsg, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Warning);

            return false;
        }

        /// <summary>
        /// Snapshot of a process's exit state, session id and main window handle, read once at
        /// construction.
        /// </summary>
        private sealed class WcfCadProcessInfo
        {
            private WcfCadProcessInfo(Process process)
            {
                // The Process is disposed right after reading, and only the copied values are
                // kept.
                using (process)
                {
                    // Each read falls back to a default when the process cannot be queried, and a
                    // failed HasExited read counts as still running.
                    HasExited = SafeReadValue(() => process.HasExited, false);
                    // A failed session read gives 0, which passes the filter only if the current
                    // session is also 0.
                    SessionId = SafeReadValue(() => process.SessionId, 0);
                    MainWindowHandle = SafeReadValue(() => process.MainWindowHandle, IntPtr.Zero);
                }
            }

            public IntPtr MainWindowHandle { get; private set; }

            private int SessionId { get; set; }

            private bool HasExited { get; set; }

            public static IEnumerable<WcfCadProcessInfo> GetCadProcesses(string processName)
            {
                try
                {
                    // Processes from other logon sessions are dropped. If the current session id
                    // cannot be read it becomes -1, which no process matches, so the result is
                    // empty.
                    var processList = Process.GetProcessesByName(processName).Select(p => new
                    {
                        process = p,
                        cadProcess = new WcfCadProcessInfo(p)
                    }).Where(a => !a.cadProcess.HasExited && a.cadProcess.SessionId == SafeReadValue(() => Process.GetCurrentProcess().SessionId, -1));
                    // ToList runs the lazy query inside the try, so exceptions raised during
                    // enumeration are caught here and not by the caller.
                    return processList.Select(a => a.cadProcess).ToList();
                }
                catch (Exception e) when (CanIgnoreProcessException(e))
                {
                    // If listing the processes itself fails with an ignorable exception, no
                    // instances are reported.
                    return Enumerable.Empty<WcfCadProcessInfo>();
                }
            }

            private static TType SafeReadValue<TType>(Func<TType> valueReader, TType defaultValue)
            {
                try
                {
                    return valueReader();
                }
                catch (Exception e) when (CanIgnoreProcessException(e))
                {
                    return defaultValue;
                }
            }

            private static bool CanIgnoreProcessException(Exception e)
            {
                // These are the kinds Process members raise when a process is gone, inaccessible
                // or remote. Any other exception propagates.
                return e is Win32Exception || e is InvalidOperationException || e is NotSupportedException;
            }
        }
    }
}
