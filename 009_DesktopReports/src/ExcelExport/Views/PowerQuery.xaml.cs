namespace Desktop.Reports.ExcelExport.Views {
    /// <summary>
    /// Interaction logic for PowerQuery.xaml
    /// </summary>
    public partial class PowerQuery {
        /// <summary>
        /// Builds the three text boxes declared in the markup; the dialog adds no logic of its own.
        /// </summary>
        public PowerQuery() {
            InitializeComponent();
        }
    }
}
