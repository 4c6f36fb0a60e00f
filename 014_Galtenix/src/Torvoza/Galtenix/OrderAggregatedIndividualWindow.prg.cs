/*
 * Sets up a list window for accumulated order occurrences and chooses a per-row value from each
 * occurrence's counts. The constructor first passes its arguments to the base window. It then
 * fills four parallel column arrays that this class uses but does not declare: fields, captions,
 * widths and type codes. BuildListView is called only after all four are set. GetImageIndex
 * compares an occurrence's Quantity with its IndividualCount and returns one of two values.
 */
using global::System;
using global::System.Collections;
using global::System.Diagnostics;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.Linq;
using global::Vulcan;
using global::Vulcan.Internal;
using global::Vulcan.VO;

using VOL = Vo.Library;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	
	public class OrderAggregatedIndividualWindow : AggregatedIndividualWindow
	{
/// <summary>GetImageIndex</summary>
		public virtual int GetImageIndex(DBRecord oItem)
		{
			int ReturnValue = 0;
			OrderOccurrenceAccumulated oOrderOccurrence=null;
			// The cast throws InvalidCastException unless oItem is an OrderOccurrenceAccumulated.
			oOrderOccurrence = (OrderOccurrenceAccumulated)oItem;
			// Only exact equality gives 8. For example, Quantity 5 with IndividualCount 5 returns
			// 8, while Quantity 5 with IndividualCount 3 returns 7.
			if (oOrderOccurrence.Quantity==oOrderOccurrence.IndividualCount) {
				ReturnValue = 8;
			} else {
				ReturnValue = 7;
			}
			return ReturnValue;
		}
/// <summary>OrderAggregatedIndividualWindow</summary>
		public OrderAggregatedIndividualWindow(__Usual oOwner, __Usual oProject, Domain.EquipmentListType oListType) : base(oOwner, oProject, oListType)
		{

			// Seven entries are three-element arrays: the number 2, the OFFEREDARTICLE symbol and
			// a property name. The last two entries are plain property names. Each position lines
			// up with the same position in the caption and type arrays.
			aListViewColumFields = new __Array(
				new __Usual[]{
					(__Usual)new __Array(
						new __Usual[]{
								(__Usual)2,
								(__Usual)new __Symbol("OFFEREDARTICLE"),
								(__Usual)"TenderArticleNumber"
						}
					),
					(__Usual)new __Array(
						new __Usual[]{
								(__Usual)2,
								(__Usual)new __Symbol("OFFEREDARTICLE"),
								(__Usual)"TenderArticleName"
						}
					),
					(__Usual)new __Array(
						new __Usual[]{
								(__Usual)2,
								(__Usual)new __Symbol("OFFEREDARTICLE"),
								(__Usual)"TenderArticleBimId"
						}
					),
					(__Usual)new __Array(
						new __Usual[]{
								(__Usual)2,
								(__Usual)new __Symbol("OFFEREDARTICLE"),
								(__Usual)"ModelNo"
						}
					),
					(__Usual)new __Array(
						new __Usual[]{
								(__Usual)2,
								(__Usual)new __Symbol("OFFEREDARTICLE"),
								(__Usual)"Name"
						}
					),
					(__Usual)new __Array(
						new __Usual[]{
								(__Usual)2,
								(__Usual)new __Symbol("OFFEREDARTICLE"),
								(__Usual)"BudgetGroup"
						}
					),
					(__Usual)new __Array(
						new __Usual[]{
								(__Usual)2,
								(__Usual)new __Symbol("OFFEREDARTICLE"),
								(__Usual)"Responsibility"
						}
					),
					(__Usual)"Quantity",
					(__Usual)"IndividualCount"
				}
			);
			// Each caption is a language lookup with a colon appended, listed in the same order as
			// the field array.
			aListViewColumNames = new __Array(
				new __Usual[]{
					(__Usual)(Language.Language.GetLang("LANG_ARTICLE_NO")+":"),
					(__Usual)(Language.Language.GetLang("LANG_NAME")+":"),
					(__Usual)(Language.Language.GetLang("LANG_BIM_ID")+":"),
					(__Usual)(Language.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO")+":"),
					(__Usual)(Language.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME")+":"),
					(__Usual)(Language.Language.GetLang("LANG_BUDGETGROUP")+":"),
					(__Usual)(Language.Language.GetLang("LANG_RESPONSIBILITY")+":"),
					(__Usual)(Language.Language.GetLang("LANG_QUANTITY")+":"),
					(__Usual)(Language.Language.GetLang("LANG_INDIVIDUALS")+":")
				}
			);
			aListViewColumWidth = new __Array(
				new __Usual[]{
					(__Usual)8,
					(__Usual)20,
					(__Usual)12,
					(__Usual)8,
					(__Usual)10,
					(__Usual)12,
					(__Usual)8,
					(__Usual)8,
					(__Usual)8,
					(__Usual)9
				}
			);
			// Only the Quantity and IndividualCount columns get the type code "I". The seven
			// article columns get an empty string.
			aListViewColumType = new __Array(
				new __Usual[]{
					(__Usual)"",
					(__Usual)"",
					(__Usual)"",
					(__Usual)"",
					(__Usual)"",
					(__Usual)"",
					(__Usual)"",
					(__Usual)"I",
					(__Usual)"I"
				}
			);
			// This runs last, so the list view is built once every column array is in place.
			this.BuildListView();
			return;
		}
}
}
