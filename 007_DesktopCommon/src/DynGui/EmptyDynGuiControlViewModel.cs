using System.Linq;
using Languages;

namespace Desktop.Common.DynGui
{
    /// <summary>
    /// Shown when nothing with a form is selected: read-only, nothing to load, save or confirm.
    /// </summary>
    public class EmptyDynGuiControlViewModel : DynGuiControlViewModel
    {
        public EmptyDynGuiControlViewModel() : base(Enumerable.Empty<string>())
        {
        }

        public override bool IsReadOnly => true;

        public override string Label => Language.GetLang("LANG_NO_SELECTION");

        public override void Save()
        {
        }

        public override void Load()
        {
        }

        public override void AskToSave()
        {
        }
    }
}
