using System.Collections.Generic;
using System.Linq;
using Domain.Services.DynGUI;
using Frontend.WPF.ViewModel;
using IViewFilter = Domain.IViewFilter;

namespace Desktop.Common.DynGui
{
    /// <summary>
    /// What a dynamic form pane (room data sheet, article specification...) shows for its
    /// selection: one field data manager per selected record (VOItems holds their ids in the same
    /// order), the view filter, and the binder the form builds; saving and the unsaved-changes
    /// prompt are the subclass's.
    /// </summary>
    public abstract class DynGuiControlViewModel : ViewModelBase
    {
        /// <summary>
        /// The user's flag numbers for this form (the flags a restricted user may edit; the
        /// field data managers apply them).
        /// </summary>
        protected DynGuiControlViewModel(IEnumerable<string> flagNumbers)
        {
            FlagNumbers = flagNumbers?.ToList() ?? new List<string>();
            FieldDataManagers = new List<IFieldDataManager>();
            VOItems = new List<int>();
        }

        public FieldDataBinder FieldDataBinder { get; set; }

        public IList<IFieldDataManager> FieldDataManagers { get; protected set; }

        public IViewFilter ViewFilter { get; protected set; }

        public IList<int> VOItems { get; protected set; }

        public abstract bool IsReadOnly { get; }

        public abstract string Label { get; }

        protected IList<string> FlagNumbers { get; }

        public abstract void Save();

        public abstract void Load();

        public abstract void AskToSave();
    }
}
