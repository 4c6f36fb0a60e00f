/*
 * Checks whether Windows allows only FIPS-compliant crypto algorithms; if so, it shows an error
 * box explaining how to turn that policy off and returns true.
 */
using System.Security.Cryptography;
using System.Windows;

namespace Desktop.Common
{
    public static class FIPSComplianceChecker
    {
        public static bool IsBlockedByFipsRequirements()
        {
            if (CryptoConfig.AllowOnlyFipsAlgorithms)
            {
                const string msg = "Unable to proceed because windows has been configured to only allow FIPS-compliant encryption algorithms.\n" +
                                   "To fix, open Local Security Policy, expand Local Policies, and then click Security Options. Under Policy in the right pane, double-click " +
                                   "System cryptography: Use FIPS compliant algorithms for encryption, hashing, and signing, and then click Disabled." +
                                   "If you're unable to change this yourself, please contact your local IT administrator.";

                MessageBox.Show(msg, "galteNix unable to start", MessageBoxButton.OK, MessageBoxImage.Error);

                // True means blocked; the message box has already been shown and closed by this
                // point.
                return true;
            }

            return false;
        }
    }
}
