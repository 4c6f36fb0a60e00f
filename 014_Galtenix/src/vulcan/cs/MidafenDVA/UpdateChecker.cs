/*
 * Checks for and installs ClickOnce updates through System.Deployment, reporting progress to an
 * IProgressWin. UpdateApplication stores the progress window, subscribes to the check events and
 * starts an asynchronous check. The check-completed handler reports an error, a cancellation or no
 * update, or it starts BeginUpdate: after confirmation for an optional update, directly for a
 * mandatory one. BeginUpdate subscribes to the update events and starts the download, and
 * ad_UpdateCompleted reports the outcome. Every handler writes to oProgress, so UpdateApplication
 * must run first.
 */
using System;
using System.Deployment.Application;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Library;
using System.ComponentModel;



namespace vulcan.cs.MidafenDVA
{
    public class UpdateChecker
    {
        protected IProgressWin oProgress;
        /// <summary>
        /// Holds the byte size reported by the update check when an update is found.
        /// </summary>
        protected long sizeofUpdate;

        public virtual void UpdateApplication(IProgressWin oProgressWin)
        {
            oProgress = oProgressWin;
            oProgress.AddProgLine(Language.GetLang("LANG_LOOKINGFORNEWVERSION"));
            try
            {
                // When the application is not network deployed, only a message box appears and no
                // check starts. An InvalidOperationException from the deployment API goes to
                // ErrorDialog.
                if (ApplicationDeployment.IsNetworkDeployed)
                {
                    ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
                    ad.CheckForUpdateCompleted += new CheckForUpdateCompletedEventHandler(ad_CheckForUpdateCompleted);
                    ad.CheckForUpdateProgressChanged += new DeploymentProgressChangedEventHandler(ad_CheckForUpdateProgressChanged);
                    ad.CheckForUpdateAsync();
                }
                else
                {
                    System.Windows.MessageBox.Show("This application can not be updated because it is not network deployed");
                }
            }
            catch (InvalidOperationException ex)
            {
                VulcanRTFuncs.Functions.ErrorDialog(ex);
            }
        }


        public virtual void ad_CheckForUpdateProgressChanged(object sender, DeploymentProgressChangedEventArgs e)
        {
            // Integer division truncates the counts, so 1536 bytes show as 1K.
            oProgress.AddProgLine(string.Format("{0:D}K of {1:D}K downloaded.",
                e.BytesCompleted / 1024, e.BytesTotal / 1024));
        }


        public virtual void ad_CheckForUpdateCompleted(object sender, CheckForUpdateCompletedEventArgs e)
        {
            // An error is checked before a cancellation, and a cancellation before availability.
            if (!(e.Error == null))
            {
                System.Windows.MessageBox.Show("ERROR: Could not retrieve new version of the application. Reason: \\n"
                    + e.Error.Message
                    + "\\nPlease report this error to the system administrator.");
            }
            else
            {
                // After a cancellation the code does not go on to check UpdateAvailable.
                if (e.Cancelled)
                {
                    System.Windows.MessageBox.Show("The update was cancelled.");
                }
                // Ask the user if they would like to update the application now.
                else if (e.UpdateAvailable)
                {
                    sizeofUpdate = e.UpdateSizeBytes;
                    try
                    {
                        // An optional update needs OK from the user. A mandatory one starts right
                        // after a notice. Exceptions thrown while starting the update are shown in
                        // a message box.
                        if (!(e.IsUpdateRequired))
                        {
                            var messageBoxResult = System.Windows.MessageBox.Show(Language.GetLang("LANG_NEWVERSION"), Language.GetLang("LANG_UPDATE"),
                                System.Windows.MessageBoxButton.OKCancel);
                            if (messageBoxResult == System.Windows.MessageBoxResult.OK)
                                BeginUpdate();
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("A mandatory update is available for your application. We will install the update now, after which we will save all of your in-progress data and restart your application.");
                            BeginUpdate();
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show("An error occurred during update: " + ex.Message);
                    }
                }
                else
                {
                    oProgress.AddProgLine(Language.GetLang("LANG_NO_NEW_VERSION_AVAILABLE"));
                }
            }
        }

        public virtual void ad_UpdateCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Cancellation is checked first. The error is tested with Empty on its wrapped value,
            // and success produces the restart message.
            if (e.Cancelled)
            {
                oProgress.AddProgLine("The update was cancelled");
            }
            else if (!(VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(e.Error))))
            {
                System.Windows.MessageBox.Show("ERROR: Could not install the latest version of the application. Reason: \\n"
                    + e.Error.Message
                    + "\\nPlease report this error to the system administrator.");
            }
            else
            {
                System.Windows.MessageBox.Show("The application has been updated. Please restart the application for the changes to take effect", "Restart Application");
            }
        }
        [Vulcan.Internal.ClipperCallingConvention(new string[]{})]
        protected virtual void BeginUpdate(params Vulcan.__Usual[] a)
        {
            // The same CurrentDeployment is used. The handlers are attached before UpdateAsync so
            // that progress and completion events reach them.
            ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
            ad.UpdateCompleted += new AsyncCompletedEventHandler(ad_UpdateCompleted);
            ad.UpdateProgressChanged += new DeploymentProgressChangedEventHandler(ad_UpdateProgressChanged);

            ad.UpdateAsync();
        }

        public virtual void ad_UpdateProgressChanged(object sender, DeploymentProgressChangedEventArgs e)
        {
            // The percentage comes straight from ProgressPercentage. Byte counts are truncated to
            // whole kilobytes, as in the check handler.
            oProgress.AddProgLine(string.Format("{0:D}K out of {1:D}K downloaded - {2:D}% complete", e.BytesCompleted / 1024, e.BytesTotal / 1024, e.ProgressPercentage));
        }


    }
}
