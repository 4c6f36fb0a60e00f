/*
 * Agreement version of the aggregated-individuals pane. It sets up thirteen list columns. It
 * refuses to generate or remove individuals while the agreement shown is locked, showing an
 * information box and returning before the base confirmation. GetImageIndex marks a row with icon
 * 8 once its individual count equals quantity plus option, and with 7 otherwise.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Language;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;

namespace galteNix
{
	public class AgreementAggregatedIndividualWindow : AggregatedIndividualWindow
	{
		#region GenerateIndividuals
		[ClipperCallingConvention(new string[] { })]
		public override void GenerateIndividuals(params Usual[] a)
		{
			// Assumes the window's item is always an Agreement; any other type makes the cast
			// throw.
			Agreement oAgreement = (Agreement)this.oItem;
			if (oAgreement.Locked)
			{
				Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), (Window)this);
				return;
			}
			// Reached only for an unlocked agreement; the base method still asks for confirmation
			// before creating anything.
			base.GenerateIndividuals();
		}
		#endregion
		#region GetImageIndex
		public virtual int GetImageIndex(DBRecord oItem)
		{
			int nIndex;
			AgreementOccurrenceAccumulated oDataItem;
			oDataItem = (AgreementOccurrenceAccumulated)oItem;
			// Example: Quantity 5 and QuantityOption 2 give 7, so IndividualCount 7 yields 8 and 6
			// yields 7; checked makes an int overflow of the sum throw instead of wrapping.
			if (checked(oDataItem.Quantity + oDataItem.QuantityOption) == oDataItem.IndividualCount)
			{
				nIndex = 8;
			}
			else
			{
				nIndex = 7;
			}
			return nIndex;
		}
		#endregion
		#region AgreementAggregatedIndividualWindow
		public AgreementAggregatedIndividualWindow(Usual oOwner, Usual oProject, Domain.EquipmentListType oListType) : base(oOwner, oProject, oListType)
		{
			// Ten entries pair the OFFEREDARTICLE symbol with a property name read from the row's
			// offered article; the last three are fields of the row itself. The order must match
			// the column names and types below.
			this.aListViewColumFields = new Array(new Array(2, new __Symbol("OFFEREDARTICLE"), "TenderArticleNumber"), new Array(2, new __Symbol("OFFEREDARTICLE"), "TenderArticleName"), new Array(2, new __Symbol("OFFEREDARTICLE"), "TenderArticleBimId"), new Array(2, new __Symbol("OFFEREDARTICLE"), "ModelNo"), new Array(2, new __Symbol("OFFEREDARTICLE"), "Fabricate"), new Array(2, new __Symbol("OFFEREDARTICLE"), "ManufacturerName"), new Array(2, new __Symbol("OFFEREDARTICLE"), "ModelName"), new Array(2, new __Symbol("OFFEREDARTICLE"), "Name"), new Array(2, new __Symbol("OFFEREDARTICLE"), "BudgetGroup"), new Array(2, new __Symbol("OFFEREDARTICLE"), "Responsibility"), @"Quantity", @"QuantityOption", @"IndividualCount");
			this.aListViewColumNames = new Array(Language.GetLang("LANG_ARTICLE_NO") + ":", Language.GetLang("LANG_NAME") + ":", Language.GetLang("LANG_BIM_ID") + ":", Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":", Language.GetLang("LANG_MANUFACTURE") + ":", Language.GetLang("LANG_MANUFACTURER") + ":", Language.GetLang("LANG_MODEL") + ":", Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":", Language.GetLang("LANG_BUDGETGROUP") + ":", Language.GetLang("LANG_RESPONSIBILITY") + ":", Language.GetLang("LANG_QUANTITY") + ":", Language.GetLang("LANG_OPTION") + ":", Language.GetLang("LANG_INDIVIDUALS") + ":");
			this.aListViewColumWidth = new Array(8, 20, 12, 8, 8, 8, 10, 12, 12, 8, 8, 8, 8, 8);
			// The three count columns get type "I"; all text columns get an empty type.
			this.aListViewColumType = new Array(@"", @"", @"", @"", @"", @"", @"", @"", @"", @"", @"I", @"I", @"I");
			// Called last so the list view is built from the agreement column settings assigned
			// above.
			BuildListView();
		}
		#endregion
		#region RemoveIndividuals
		[ClipperCallingConvention(new string[] { })]
		public override void RemoveIndividuals(params Usual[] a)
		{
			// Same lock guard as GenerateIndividuals, so removal is blocked while the agreement is
			// locked.
			Agreement oAgreement = (Agreement)this.oItem;
			if (oAgreement.Locked)
			{
				Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), (Window)this);
				return;
			}
			base.RemoveIndividuals();
		}
		#endregion
	}
}
