using Vulcan;

namespace Desktop.Dialogs
{
    /// <summary>
    /// The VO list selector with check boxes that ReportOptionWindow casts its *WithCheckboxes and flag selector dialogs to
    /// for GetSelectedItemsString(bool); Vo.Library.ListSelectorDialog holds the list, CheckBoxes and the selection strings.
    /// </summary>
    public class DynamicSelectorDialogWithCheckboxes : Vo.Library.ListSelectorDialog
    {
        public DynamicSelectorDialogWithCheckboxes(params __Usual[] args) : base(args) { }
    }
}
