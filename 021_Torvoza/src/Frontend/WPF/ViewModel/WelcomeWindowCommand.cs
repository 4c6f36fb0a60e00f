/*
 * Pairs a display title with the command a welcome-window button runs, both fixed at construction
 * and exposed read-only through the virtual Title and Command properties.
 */
using Frontend.Infrastructure.Commands;
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace Frontend.WPF.ViewModel
{
    // Class holds information from a command for a button point.
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class WelcomeWindowCommand
    {
        protected string cTitle;
        protected DelegateCommand oCommand;

        public WelcomeWindowCommand(string cTitle, DelegateCommand oCommand)
        {
            // The empty-string assignment is overwritten at once, so a null title argument leaves
            // Title null.
            this.cTitle = "";
            this.cTitle = cTitle;
            this.oCommand = oCommand;

        }

        public virtual string Title {
            get {
                string result = this.cTitle;
                return result;
            }
        }

        public virtual DelegateCommand Command {
            get {
                DelegateCommand result = this.oCommand;
                return result;
            }
        }
    }
}
