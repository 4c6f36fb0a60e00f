using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Languages;

namespace AddIns.Frontend.WPF.Panel
{
    /// <summary>
    /// The pane's content for a selection that is neither linked nor linkable: it only says so.
    /// </summary>
    public class InvalidSelectionViewModel : ViewModelBase<IView>, IViewModelFirstViewModelBase
    {
        public InvalidSelectionViewModel(InvalidSelectionView view)
            : base(view)
        {
        }

        public string Message => Language.GetLang("LANG_NO_SELECTION");

        // The message depends on nothing that changes: nothing to load or release.
        public void Load()
        {
        }

        public void Unload()
        {
        }
    }
}
