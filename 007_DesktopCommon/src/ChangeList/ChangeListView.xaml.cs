/*
 * SessionWide passes straight through to the ChangeListViewModel in DataContext, so DataContext
 * must hold that view model before the property is used, or the access throws.
 */
using Frontend.WPF.Dialogs;

namespace Desktop.Common.ChangeList
{
    public partial class ChangeListView : DialogWindow
    {
        public ChangeListView()
            : this(OwnerType.Standard)
        { }

        public ChangeListView(OwnerType ownerType)
            : base(ownerType)
        { 
            InitializeComponent();
        }

        public bool SessionWide
        {
            get { return ((ChangeListViewModel)DataContext).SessionWide; }
            set { ((ChangeListViewModel)DataContext).SessionWide = value; }
        }
    }
}
