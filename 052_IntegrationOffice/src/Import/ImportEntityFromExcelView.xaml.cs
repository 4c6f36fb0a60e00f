/*
 * Code-behind for the Excel import view; the second constructor passes an owner type on to the
 * base class.
 */
using Frontend.WPF;
using Frontend.WPF.Dialogs;

namespace Integration.Office.Import {
    
    public partial class ImportEntityFromExcelView {

        public ImportEntityFromExcelView() {
            InitializeComponent ();
        }

        public ImportEntityFromExcelView(OwnerType ownerType): base(ownerType) {
            InitializeComponent ();
        }
    }
}
