/*
 * Each constructor first runs the PurchaseTabWindow constructor with its own arguments and then
 * uses the inherited oProject and oTabControl to append pages one after another. The order of the
 * AppendTab calls is therefore the order of the tabs. Fixed pages use constant symbols such as
 * DETAILS or VALUE. List pages build their symbol from a prefix and the list type's Id, so their
 * keys stay distinct as long as the Ids do. Where a constructor sets oFieldDataManager, it does so
 * before the first page is created, so that field is already set when those page windows are
 * constructed.
 */
using Vulcan;
using Languages;
using Torvoza.Galtenix.Classes;

// The tab windows PurchaseViewWindow opens for each kind of purchase level item (held nowhere):
// PurchaseTabWindow's load, dynamic tabs and notifications under the names and in the form
// PurchaseViewWindow creates them (owner, project). Each Init (VO's, written from the pages) appends the
// pages that load its kind of item, in the form AppendDynamicTabs appends its tabs, the article pages once
// per equipment list of the project, and then the user-defined tabs of its placement (tender rights,
// group 4); tender groups and the top item have no placement.
public class TenderGroupTabWindow : PurchaseTabWindow
{
	/// <summary>
	/// A tender group shows details, one article page per equipment list type, and then value,
	/// suppliers and statistics. It appends no user-defined tabs.
	/// </summary>
	public TenderGroupTabWindow(params __Usual[] args) : base(args)
	{
		oTabControl.AppendTab(new __Symbol("DETAILS"), Language.GetLang("LANG_DETAILS"), new PurchaseDetailDynamicWindow(this, __Usual.op_Implicit(oProject)), 0);
		foreach (Domain.EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes)
		{
			// For example, list types with Ids 3 and 7 give tabs keyed ARTICLES_3 and ARTICLES_7,
			// titled with the list names. A project without list types gets no article tab, and
			// VALUE then follows DETAILS directly.
			oTabControl.AppendTab(VulcanRTFuncs.Functions.String2Symbol("ARTICLES_" + oListType.Id), oListType.Name, new TenderGroupOccurrenceSplitWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oListType)), 0);
		}
		oTabControl.AppendTab(new __Symbol("VALUE"), Language.GetLang("LANG_VALUE"), new Vo.ProjectLibrary.TenderGroupValueDetailWindow(this, __Usual.op_Implicit(oProject)), 0);
		oTabControl.AppendTab(new __Symbol("SUPPLIERS"), Language.GetLang("LANG_SUPPLIERS"), new Vo.ProjectLibrary.TenderGroupSupplierListWindowNew(this, __Usual.op_Implicit(oProject)), 0);
		oTabControl.AppendTab(new __Symbol("STATISTICS"), Language.GetLang("LANG_STATISTICS"), new Vo.ProjectLibrary.TenderGroupStatisticsWindow(this, __Usual.op_Implicit(oProject)), 0);
	}
}

public class TenderSubGroupTabWindow : PurchaseTabWindow
{
	/// <summary>
	/// Uses the same details and article pages as a tender group, with the same page class, but has
	/// no value, supplier or statistics tabs.
	/// </summary>
	public TenderSubGroupTabWindow(params __Usual[] args) : base(args)
	{
		oTabControl.AppendTab(new __Symbol("DETAILS"), Language.GetLang("LANG_DETAILS"), new PurchaseDetailDynamicWindow(this, __Usual.op_Implicit(oProject)), 0);
		foreach (Domain.EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes)
		{
			oTabControl.AppendTab(VulcanRTFuncs.Functions.String2Symbol("ARTICLES_" + oListType.Id), oListType.Name, new TenderGroupOccurrenceSplitWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oListType)), 0);
		}
	}
}

public class TenderGroupTopLevelTabWindow : PurchaseTabWindow
{
	/// <summary>
	/// The top group has no article pages. Its statistics come from the main-group statistics
	/// window, not the one tender groups use.
	/// </summary>
	public TenderGroupTopLevelTabWindow(params __Usual[] args) : base(args)
	{
		oTabControl.AppendTab(new __Symbol("DETAILS"), Language.GetLang("LANG_DETAILS"), new PurchaseDetailDynamicWindow(this, __Usual.op_Implicit(oProject)), 0);
		oTabControl.AppendTab(new __Symbol("STATISTICS"), Language.GetLang("LANG_STATISTICS"), new Vo.ProjectLibrary.TenderMainGroupStatisticsWindow(this, __Usual.op_Implicit(oProject)), 0);
	}
}

public class TenderTabWindow : PurchaseTabWindow
{
	public TenderTabWindow(params __Usual[] args) : base(args)
	{
		// Set before any page is built, so the pages below are constructed after the tender field
		// data manager exists.
		oFieldDataManager = new TenderFieldDataManager(oProject);
		oTabControl.AppendTab(new __Symbol("DETAILS"), Language.GetLang("LANG_DETAILS"), new PurchaseDetailDynamicWindow(this, __Usual.op_Implicit(oProject)), 0);
		foreach (Domain.EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes)
		{
			oTabControl.AppendTab(VulcanRTFuncs.Functions.String2Symbol("ARTICLES_" + oListType.Id), oListType.Name, new TenderOccurrenceSplitWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oListType)), 0);
		}
		// Announcements, offered articles and value follow all the article tabs, so their position
		// shifts with the number of list types.
		oTabControl.AppendTab(new __Symbol("ANNOUNCEMENTS"), Language.GetLang("LANG_ANNOUNCEMENTS"), new Torvoza.Galtenix.Library.TenderAnnouncmentWindow(this, __Usual.op_Implicit(oProject)), 0);
		oTabControl.AppendTab(new __Symbol("OFFEREDARTICLES"), Language.GetLang("LANG_OFFERED_ARTICLES"), new TenderOfferedArticlesOverviewWindow(this, __Usual.op_Implicit(oProject)), 0);
		oTabControl.AppendTab(new __Symbol("VALUE"), Language.GetLang("LANG_VALUE"), new Vo.ProjectLibrary.CostSumWindow(this, __Usual.op_Implicit(oProject)), 0);
		// The user-defined tabs are appended last, after every fixed page. The permission enum is
		// passed as its int value.
		AppendDynamicTabs("tender", 4, (int)Domain.PermissionLevel.Edit);
	}
}

public class OfferTabWindow : PurchaseTabWindow
{
	public OfferTabWindow(params __Usual[] args) : base(args)
	{
		oFieldDataManager = new OfferFieldDataManager(oProject);
		// Offers use their own detail window instead of PurchaseDetailDynamicWindow.
		oTabControl.AppendTab(new __Symbol("DETAILS"), Language.GetLang("LANG_DETAILS"), new Torvoza.Galtenix.OfferDetailWindow(this, __Usual.op_Implicit(oProject)), 0);
		foreach (Domain.EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes)
		{
			// Unlike the other article pages, this one gets a false flag and the list type object
			// itself, not wrapped in a usual.
			oTabControl.AppendTab(VulcanRTFuncs.Functions.String2Symbol("ARTICLES_" + oListType.Id), oListType.Name, new OfferedArticleListWindow(this, __Usual.op_Implicit(oProject), false, oListType), 0);
		}
		AppendDynamicTabs("offer", 4, (int)Domain.PermissionLevel.Edit);
	}
}

public class AgreementTabWindow : PurchaseTabWindow
{
	public AgreementTabWindow(params __Usual[] args) : base(args)
	{
		oFieldDataManager = new AgreementFieldDataManager(oProject);
		oTabControl.AppendTab(new __Symbol("DETAILS"), Language.GetLang("LANG_DETAILS"), new PurchaseDetailDynamicWindow(this, __Usual.op_Implicit(oProject)), 0);
		oTabControl.AppendTab(new __Symbol("SUPPLIER"), Language.GetLang("LANG_SUPPLIER"), new AgreementSupplierWindow(this, __Usual.op_Implicit(oProject)), 0);
		foreach (Domain.EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes)
		{
			// Each list type adds two adjacent tabs. With list types of Ids 1 and 2 the keys run
			// ARTICLES_1, INDIVIDUALS_1, ARTICLES_2, INDIVIDUALS_2.
			oTabControl.AppendTab(VulcanRTFuncs.Functions.String2Symbol("ARTICLES_" + oListType.Id), oListType.Name, new AgreementArticleSplitWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oListType)), 0);
			// The title joins the list name and the localized individuals label with " - ". For
			// example, a list named Furniture gives "Furniture - " followed by that label.
			oTabControl.AppendTab(VulcanRTFuncs.Functions.String2Symbol("INDIVIDUALS_" + oListType.Id), oListType.Name + " - " + Language.GetLang("LANG_INDIVIDUALS"), new galteNix.IndividualSplitWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oListType)), 0);
		}
		// The value tab comes after every list page and uses the agreement-value label, not the
		// plain value label that tenders use.
		oTabControl.AppendTab(new __Symbol("VALUE"), Language.GetLang("LANG_AGREEMENT_VALUE"), new Vo.ProjectLibrary.AgreementCostSumWindow(this, __Usual.op_Implicit(oProject)), 0);
		AppendDynamicTabs("agreement", 4, (int)Domain.PermissionLevel.Edit);
	}
}

public class OrderTabWindow : PurchaseTabWindow
{
	public OrderTabWindow(params __Usual[] args) : base(args)
	{
		oFieldDataManager = new OrderFieldDataManager(oProject);
		oTabControl.AppendTab(new __Symbol("DETAILS"), Language.GetLang("LANG_DETAILS"), new PurchaseDetailDynamicWindow(this, __Usual.op_Implicit(oProject)), 0);
		foreach (Domain.EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes)
		{
			// Orders pair article and individual pages per list type just as agreements do, but
			// they have no supplier or value tab.
			oTabControl.AppendTab(VulcanRTFuncs.Functions.String2Symbol("ARTICLES_" + oListType.Id), oListType.Name, new OrderOccurrenceSplitWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oListType)), 0);
			oTabControl.AppendTab(VulcanRTFuncs.Functions.String2Symbol("INDIVIDUALS_" + oListType.Id), oListType.Name + " - " + Language.GetLang("LANG_INDIVIDUALS"), new galteNix.IndividualSplitWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oListType)), 0);
		}
		AppendDynamicTabs("order", 4, (int)Domain.PermissionLevel.Edit);
	}
}

public class AdditionOrderTabWindow : PurchaseTabWindow
{
	public AdditionOrderTabWindow(params __Usual[] args) : base(args)
	{
		// Addition orders reuse the order field data manager and, below, the "order" placement, so
		// they show the same user-defined tabs as orders. They add no individuals pages.
		oFieldDataManager = new OrderFieldDataManager(oProject);
		oTabControl.AppendTab(new __Symbol("DETAILS"), Language.GetLang("LANG_DETAILS"), new PurchaseDetailDynamicWindow(this, __Usual.op_Implicit(oProject)), 0);
		foreach (Domain.EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes)
		{
			oTabControl.AppendTab(VulcanRTFuncs.Functions.String2Symbol("ARTICLES_" + oListType.Id), oListType.Name, new renraVo.AdditionOrderArticleSplitWindow(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oListType)), 0);
		}
		AppendDynamicTabs("order", 4, (int)Domain.PermissionLevel.Edit);
	}
}

// The top of the tree (the project's purchases): the cost lists of all its tenders, agreements and orders.
public class TopPurchaseTabWindow : PurchaseTabWindow
{
	public TopPurchaseTabWindow(params __Usual[] args) : base(args)
	{
		// Nothing here sets oFieldDataManager or appends user-defined tabs, and there is no
		// details page. The three cost lists are the only tabs, with tenders first.
		oTabControl.AppendTab(new __Symbol("TENDERCOSTS"), Language.GetLang("LANG_TENDER"), new Torvoza.Galtenix.Gui.ListWindow.PurchaseCost.TenderPurchaseCostListWindow(this, __Usual.op_Implicit(oProject)), 0);
		oTabControl.AppendTab(new __Symbol("AGREEMENTCOSTS"), Language.GetLang("LANG_AGREEMENT"), new AgreementPurchaseCostListWindow(this, __Usual.op_Implicit(oProject)), 0);
		oTabControl.AppendTab(new __Symbol("ORDERCOSTS"), Language.GetLang("LANG_ORDER"), new Torvoza.Galtenix.Gui.ListWindow.PurchaseCost.OrderPurchaseCostListWindow(this, __Usual.op_Implicit(oProject)), 0);
	}
}
