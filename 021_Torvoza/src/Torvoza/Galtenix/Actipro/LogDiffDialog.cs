/*
 * Hosts a WPF log view inside a legacy container dialog: the constructor builds the view, binds a
 * new view model to it and wraps the view as the dialog's user control. SetLogRecord hands the
 * record to that view model, and the dialog reports no unsaved changes and never blocks closing.
 */
using System.Windows.Controls;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.ProjectLibrary;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ViewModel.LogDialog;
using Torvoza.Galtenix.View.LogDialog;

namespace Torvoza.Galtenix.Actipro
{
    public class LogDiffDialog : WpfContainerDialog
    {
        private LogDialogViewModel oViewModel;
        private LogDialogView oView;

        public LogDiffDialog(Window oOwner)
            : base(oOwner)
        {
            this.oView = new LogDialogView();
            this.oViewModel = new LogDialogViewModel(oView);
            this.UserControl = new WpfUserControl(__Usual.op_Implicit(oView), __Usual.op_Implicit(this), -1, new Point(0, 0), new Dimension(100, 100));
        }

        public virtual void SetLogRecord(LogRecordNew oLog)
        {
            oViewModel.SetLogRecord(oLog);
        }

        public override bool HasChanged
        {
            get
            {
                return false;
            }
        }

        [ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual QueryClose(params __Usual[] args)
        {
            return true;
        }
    }
}
