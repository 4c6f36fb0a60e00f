using Vulcan;
using Desktop.Dialogs;
using Torvoza.Galtenix.Classes;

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

    public class ArticleTreeDialog : LevelTreeDialog
    {
        public ArticleTreeDialog(params __Usual[] args) : base(args) { ShowLevels(new ArticleLevelItemFactory(args[1]), new ArticleLevelTopItem(0, oProject.Name, oProject)); }
    }

    public class RoomTreeDialog : LevelTreeDialog
    {
        public RoomTreeDialog(params __Usual[] args) : base(args) { ShowLevels(new RoomLevelItemFactory(oProject), new RoomLevelTopItem(0, oProject.Name, oProject)); }
    }

    public class TdbSystemClassificationTreeDialog : LevelTreeDialog
    {
        public TdbSystemClassificationTreeDialog(params __Usual[] args) : base(args) { ShowLevels(new TdbSystemClassificationLevelItemFactory(), new TdbSystemTopItem(0, oProject.Name, oProject)); }
    }

    // The level tree dialogs' VO Init(oOwner, oProject[, ...]): the project's levels under their top item, as the tree's
    // own windows build them (PurchaseTreeWindow, TdbSystemTreeWindow). OK is on for a level only: the report options
    // take what OK hands on as levels of the tree's class, and the top item is none.
    public class LevelTreeDialog : Vo.Library.TreeDialog
    {
        public LevelTreeDialog(params __Usual[] args) : base(args) { oProject = (Project)__Usual.ToObject(args[1]); }

        protected Project oProject;
        protected LevelItem oTopItem;

        protected virtual void ShowLevels(LevelItemFactory oFactory, LevelItem oTop)
        {
            oTopItem = oTop;
            ShowTreeWindow(new LevelTreeDialogWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oFactory), __Usual.op_Implicit(oTop)));
        }

        public virtual void LevelItemChanged(LevelItem oLVI)
        {
            if (oLVI == oTopItem)
                oOkButton.Disable();
            else
                oOkButton.Enable();
        }
    }

    // The level tree dialogs' tree (owner, project, factory, top item): the factory's levels under the top item.
    public class LevelTreeDialogWindow : Vo.ProjectLibrary.LevelItemTreeWindow
    {
        public LevelTreeDialogWindow(params __Usual[] args) : base(args)
        {
            oProject = (Project)__Usual.ToObject(args[1]);
            aBuildFactories = new __Array(new __Usual[] { args[2] });
            oTopLevelItem = (LevelItem)__Usual.ToObject(args[3]);
            BuildTreeView();
        }
    }
}
