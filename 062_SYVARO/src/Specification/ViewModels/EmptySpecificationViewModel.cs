/*
 * View model for the no-selection case: it is always read-only, shows the localized no-selection
 * label, and its Save, Load and AskToSave overrides do nothing.
 */
using Torvoza.Galtenix.Language;

namespace SYVARO.Specification.ViewModels
{
    public class EmptySpecificationViewModel : SpecificationViewModel
    {
        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override string Label
        {
            get { return Language.GetLang("LANG_NO_SELECTION"); }
        }

        public override void Save() { }

        public override void Load() { }

        public override void AskToSave() { }
    }
}
