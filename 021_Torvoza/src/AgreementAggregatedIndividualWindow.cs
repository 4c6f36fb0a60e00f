/// <summary>
/// Agreement variant of the aggregated individual window. It sets its own columns for
/// offered-article data plus quantity, option and individual count. It picks each row's image by
/// whether the individuals cover the full quantity. It refuses to generate or remove individuals
/// while the window's agreement is locked. The lock check reads Locked from oItem cast to Agreement
/// before handing over to the base method, which does the confirmation and the work.
/// </summary>
public class AgreementAggregatedIndividualWindow : AggregatedIndividualWindow {
[Vulcan.Internal.ClipperCallingConvention(new System.String[] { })]
public override void GenerateIndividuals(params Vulcan.__Usual[] __clipParams) {
unchecked {
Torvoza.Galtenix.Classes.Agreement agreement;
// oItem is taken to be an Agreement here; a locked one gets an information box and nothing
// changes.
agreement = (Torvoza.Galtenix.Classes.Agreement)(object)this.oItem;
if (agreement.Locked) {
Library.Functions.InformationBox(Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
}else {
base.GenerateIndividuals();
}
}
}

public override System.Int32 GetImageIndex(Torvoza.Galtenix.Classes.DBRecord oItem) {
unchecked {
System.Int32 RetVal;
Torvoza.Galtenix.Classes.AgreementOccurrenceAccumulated aa;
aa = (Torvoza.Galtenix.Classes.AgreementOccurrenceAccumulated)(object)oItem;
// Image 8 when the individuals equal quantity plus option, else 7: Quantity 3 and QuantityOption 2
// with IndividualCount 5 gives 8, and with 4 gives 7. The sum is checked, so an overflow throws
// instead of wrapping.
if (checked(aa.Quantity + aa.QuantityOption) == aa.IndividualCount) {
RetVal = 8;
} else {
RetVal = 7;
}
return RetVal;
}
}

public AgreementAggregatedIndividualWindow(Vulcan.__Usual oOwner, Vulcan.__Usual oProject, Domain.EquipmentListType oListType) : base(oOwner, oProject, oListType) {
unchecked {
// Each nested entry carries 2, the OFFEREDARTICLE symbol and a property name of the offered
// article; the last three plain strings are the names GetImageIndex reads on
// AgreementOccurrenceAccumulated.
this.aListViewColumFields = new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)2, 
(Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), 
(Vulcan.__Usual)"TenderArticleNumber"
}), 
(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)2, 
(Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), 
(Vulcan.__Usual)"TenderArticleName"
}), 
(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)2, 
(Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), 
(Vulcan.__Usual)"TenderArticleBimId"
}), 
(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)2, 
(Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), 
(Vulcan.__Usual)"ModelNo"
}), 
(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)2, 
(Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), 
(Vulcan.__Usual)"Fabricate"
}), 
(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)2, 
(Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), 
(Vulcan.__Usual)"ManufacturerName"
}), 
(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)2, 
(Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), 
(Vulcan.__Usual)"ModelName"
}), 
(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)2, 
(Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), 
(Vulcan.__Usual)"Name"
}), 
(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)2, 
(Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), 
(Vulcan.__Usual)"BudgetGroup"
}), 
(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)2, 
(Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), 
(Vulcan.__Usual)"Responsibility"
}), 
(Vulcan.__Usual)"Quantity", 
(Vulcan.__Usual)"QuantityOption", 
(Vulcan.__Usual)"IndividualCount"
});
// Headers line up by position with the fields above; each is a localized label with a colon
// appended.
this.aListViewColumNames = new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_ARTICLE_NO") + ":"), 
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_NAME") + ":"), 
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_BIM_ID") + ":"), 
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":"), 
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_MANUFACTURE") + ":"), 
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_MANUFACTURER") + ":"), 
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_MODEL") + ":"), 
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":"), 
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_BUDGETGROUP") + ":"), 
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_RESPONSIBILITY") + ":"), 
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_QUANTITY") + ":"), 
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_OPTION") + ":"), 
(Vulcan.__Usual)(Languages.Language.GetLang("LANG_INDIVIDUALS") + ":")
});
// Width of each column, in the same position order.
this.aListViewColumWidth = new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)8, 
(Vulcan.__Usual)20, 
(Vulcan.__Usual)12, 
(Vulcan.__Usual)8, 
(Vulcan.__Usual)8, 
(Vulcan.__Usual)8, 
(Vulcan.__Usual)10, 
(Vulcan.__Usual)12, 
(Vulcan.__Usual)12, 
(Vulcan.__Usual)8, 
(Vulcan.__Usual)8, 
(Vulcan.__Usual)8, 
(Vulcan.__Usual)8, 
(Vulcan.__Usual)8
});
// Empty type for the ten text columns and "I" for the three count columns at the end.
this.aListViewColumType = new Vulcan.__Array(new Vulcan.__Usual[] {
(Vulcan.__Usual)"", 
(Vulcan.__Usual)"", 
(Vulcan.__Usual)"", 
(Vulcan.__Usual)"", 
(Vulcan.__Usual)"", 
(Vulcan.__Usual)"", 
(Vulcan.__Usual)"", 
(Vulcan.__Usual)"", 
(Vulcan.__Usual)"", 
(Vulcan.__Usual)"", 
(Vulcan.__Usual)"I", 
(Vulcan.__Usual)"I", 
(Vulcan.__Usual)"I"
});
// Built after the four column arrays are assigned, so the layout set here is in place when the
// list view is created.
this.BuildListView();
}
}

[Vulcan.Internal.ClipperCallingConvention(new System.String[] { })]
public override void RemoveIndividuals(params Vulcan.__Usual[] __clipParams) {
unchecked {
Torvoza.Galtenix.Classes.Agreement agreement;
// Same lock guard as GenerateIndividuals, placed in front of the base removal.
agreement = (Torvoza.Galtenix.Classes.Agreement)(object)this.oItem;
if (agreement.Locked) {
Library.Functions.InformationBox(Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Languages.Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
}else {
base.RemoveIndividuals();
}
}
}
}
