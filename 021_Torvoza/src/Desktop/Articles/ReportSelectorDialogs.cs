using Vulcan;
using Desktop.Dialogs;

namespace Desktop.Articles
{
    // The report option window's selector dialogs (021 ReportOptionWindow: new X(this, oProject), Show(3), then
    // GetSelectedValuesString / GetSelectedItemsString / SelectedLevels and Result). Their tables and columns were set in
    // the lost VO Init and nothing in the tree names them beyond the callers' column symbols: the lists are the base's.

    public class AgreementSelectorDialog : Vo.Library.ListSelectorDialog { public AgreementSelectorDialog(params __Usual[] args) : base(args) { } }
    public class TenderSelectorDialog : Vo.Library.ListSelectorDialog { public TenderSelectorDialog(params __Usual[] args) : base(args) { } }
    public class OrderSelectorDialog : Vo.Library.ListSelectorDialog { public OrderSelectorDialog(params __Usual[] args) : base(args) { } }

    public class EquipmentListSelectorDialogWithCheckboxes : DynamicSelectorDialogWithCheckboxes { public EquipmentListSelectorDialogWithCheckboxes(params __Usual[] args) : base(args) { } }
    public class OwnerSelectorDialogWithCheckboxes : DynamicSelectorDialogWithCheckboxes { public OwnerSelectorDialogWithCheckboxes(params __Usual[] args) : base(args) { } }
    public class BudgetgroupSelectorDialogWithCheckboxes : DynamicSelectorDialogWithCheckboxes { public BudgetgroupSelectorDialogWithCheckboxes(params __Usual[] args) : base(args) { } }
    public class PrioritySelectorDialogWithCheckboxes : DynamicSelectorDialogWithCheckboxes { public PrioritySelectorDialogWithCheckboxes(params __Usual[] args) : base(args) { } }
    public class ResponsibilitySelectorDialogWithCheckboxes : DynamicSelectorDialogWithCheckboxes { public ResponsibilitySelectorDialogWithCheckboxes(params __Usual[] args) : base(args) { } }
    public class ArticleFlagSelectorDialog : DynamicSelectorDialogWithCheckboxes { public ArticleFlagSelectorDialog(params __Usual[] args) : base(args) { } }
    public class FPFlagSelectorDialog : DynamicSelectorDialogWithCheckboxes { public FPFlagSelectorDialog(params __Usual[] args) : base(args) { } }
    public class RfpFlagSelectorDialog : DynamicSelectorDialogWithCheckboxes { public RfpFlagSelectorDialog(params __Usual[] args) : base(args) { } }
    public class RstFlagSelectorDialog : DynamicSelectorDialogWithCheckboxes { public RstFlagSelectorDialog(params __Usual[] args) : base(args) { } }
    public class TdbContractSelectorDialog : DynamicSelectorDialogWithCheckboxes { public TdbContractSelectorDialog(params __Usual[] args) : base(args) { } }
    public class ZoneTypeSelectorDialog : DynamicSelectorDialogWithCheckboxes { public ZoneTypeSelectorDialog(params __Usual[] args) : base(args) { } }

    public class ArticleTreeDialog : Vo.Library.TreeDialog { public ArticleTreeDialog(params __Usual[] args) : base(args) { } }
    public class RoomTreeDialog : Vo.Library.TreeDialog { public RoomTreeDialog(params __Usual[] args) : base(args) { } }
    public class TdbSystemClassificationTreeDialog : Vo.Library.TreeDialog { public TdbSystemClassificationTreeDialog(params __Usual[] args) : base(args) { } }
}
