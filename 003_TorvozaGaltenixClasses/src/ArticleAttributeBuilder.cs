/*
 * Builds the list of article attributes for a project, with lookup lists loaded from its database
 * connection. BudgetGroups and TenderGroups each run one query on first read, cache the resulting
 * [display, key] pairs in a field, and supply the choice lists used in _BuildAttribs.
 * _BuildAttribs adds fixed attributes in display order, then adds optional groups depending on the
 * user's price right and the project's NKKN and NS3420 flags. It then appends purchase-occurrence
 * figures and one name/code pair per type classification read from the database.
 * FilterPurchaseData must be set before _BuildAttribs runs, because it chooses which purchase join
 * the figures use.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using Languages;
using Torvoza.Galtenix.Library;
using Array = Vulcan.__Array;
using Symbol = Vulcan.__Symbol;
using Usual = Vulcan.__Usual;

namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ArticleAttributeBuilder : AttributeBuilder
	{
		/// <summary>
		/// Cached [label, number] pairs filled by BudgetGroups; the label joins number and name, so
		/// row no "12", name "Walls" gives ["12 - Walls", "12"].
		/// </summary>
		Array aBudgetGroups;
		/// <summary>
		/// Cached [tender group number, level id] pairs filled by TenderGroups.
		/// </summary>
		Array aTenderGroups;
		/// <summary>
		/// Read only inside _BuildAttribs, so a change takes effect on its next call.
		/// </summary>
		bool lFilterPurchaseData = false;

		public ArticleAttributeBuilder(Project oProject) : base(oProject)
		{
		}

		public virtual Array BudgetGroups
		{
			get
			{
				Array retval;
				// Functions.Empty treats an empty array as empty too, so if the query failed or
				// returned no rows the lookup runs again on the next read.
				if (Functions.Empty(aBudgetGroups))
				{
					SQLQuery oSQL;

					oSQL = new SQLQuery(oProject.Connection, "SELECT * FROM budget_group ORDER BY no", new __Array());
					// The array is created before the success check, so a failed query still
					// leaves an empty, non-null list for callers.
					aBudgetGroups = new Array();
					if (oSQL.Success)
					{
						while (!(oSQL.EOF))
						{
						// Each row becomes a two-element array of display text then key, in the
						// order given by "ORDER BY no".
						Functions.AAdd(aBudgetGroups, new Array(global::Library.Functions.FromDBToString(oSQL.FieldGetByName("no"))+" - "+global::Library.Functions.FromDBToString(oSQL.FieldGetByName("name")), global::Library.Functions.FromDBToString(oSQL.FieldGetByName("no"))));
						oSQL.Skip();
						}
					}
					// Closed whether or not the query succeeded.
					oSQL.Close();
				}
				retval = aBudgetGroups;
				return retval;

			}

		}

		/// <summary>
		/// The filtered purchase join in _BuildAttribs names the alias "a" literally
		/// (a.article_id), while other SQL uses the XX placeholder.
		/// </summary>
		internal override string ColumnPrefix
		{
			get
			{
				string retval;
				retval = "a";
				return retval;

			}

		}

		public virtual Array TenderGroups
		{
			get
			{
				Array retval;
				if (Functions.Empty(aTenderGroups))
				{
					SQLQuery oSQL;

					// Only structure rows of type T or S become tender groups; their number comes
					// from the database function tendergroup_no.
					oSQL = new SQLQuery(oProject.Connection, "SELECT level_id, tendergroup_no(level_id) as no FROM article_tender_structure WHERE type='T' OR type='S'", new __Array());
					aTenderGroups = new Array();
					if (oSQL.Success)
					{
						while (!(oSQL.EOF))
						{
						// Same shape as BudgetGroups, display value first and key second, but here
						// the display is the group number and the key is level_id.
						Functions.AAdd(aTenderGroups, new Array(global::Library.Functions.FromDBToString(oSQL.FieldGetByName("no")), global::Library.Functions.FromDBToString(oSQL.FieldGetByName("level_id"))));
						oSQL.Skip();
						}
					}
					oSQL.Close();
				}
				retval = aTenderGroups;
				return retval;

			}

		}

		public virtual bool FilterPurchaseData
		{
			get
			{
				bool retval;
				retval = lFilterPurchaseData;
				return retval;

			}

			set
			{
				lFilterPurchaseData = value;

			}

		}

		public override string ExportPrefix
		{
			// The article builder's prefix is fixed.
			set
			{
			}
			internal get
			{
				string retval;
				retval = "article";
				return retval;

			}

		}

		internal override string SearchPrefix
		{
			get
			{
				string retval;
				retval = "a";
				return retval;

			}

		}

		/// <summary>
		/// Every call returns a fresh array, so the order of the AAdd calls below is the attribute
		/// order. The database is queried once for classification types, and BudgetGroups and
		/// TenderGroups are read, which may trigger their own queries.
		/// </summary>
		internal override Array _BuildAttribs()
		{
			Array retval;
			int iUserStdRoomQty;
			string cBase;
			Array aTmp;
			Array aOccInfo;
			AllAttribInfo oTmp;
			AllAttribInfoBasic oTmp2;
			string cNKKNPrefix;
			string cSQLFrom;
			string cName;
			string cNameSQL;
			string cWhereSQL;
			string cClassification;

			// Passed unchanged as the second argument of every AllAttribInfo built here.
			iUserStdRoomQty = 3;
			aTmp = new Array();

			oTmp2 = new AllAttribInfoBasic(Language.GetLang("LANG_ARTICLE_NO"), 1, new Symbol("ARTICLENUMBER"), 10, "CP", "XX.article_func_no", "article_func_no", 3);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
			oTmp2.CanImportAttribute = false;

			Functions.AAdd(aTmp, __Usual.op_Implicit(new AllAttribInfoBasic(Language.GetLang("LANG_NAME"), 3, new Symbol("NAME"), 28, "C", "XX.name", "", 3)));
			Functions.AAdd(aTmp, __Usual.op_Implicit(new AllAttribInfoBasic(Language.GetLang("LANG_BIM_ID"), 4, new Symbol("_BIMID"), 10, "C", "XX.bim_id", "", 3)));

			// Price, price date and price comment appear only for users with CanSeePrice; the
			// price reference added after this block is given to every user.
			if (oProject.User.CanSeePrice)
			{
				Functions.AAdd(aTmp, __Usual.op_Implicit(new AllAttribInfoBasic(Language.GetLang("LANG_PRICE"), 3, new Symbol("PRICE"), 10, "P", "XX.price", "", 3)));

				oTmp2 = new AllAttribInfoBasic(Language.GetLang("LANG_PRICE_DATE"), 4, new Symbol("PRICEDATE"), 10, "D", "XX.price_date", "", 3);
				Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
				oTmp2.CanImportAttribute = false;

				Functions.AAdd(aTmp, __Usual.op_Implicit(new AllAttribInfoBasic(Language.GetLang("LANG_PRICE_COMMENT"), 4, new Symbol("PRICECOMMENT"), 14, "C", "XX.price_comment", "", 3)));
			}

			Functions.AAdd(aTmp, __Usual.op_Implicit(new AllAttribInfoBasic(Language.GetLang("LANG_REFERENCE"), 4, new Symbol("PRICEREFERENCE"), 10, "C", "XX.price_reference", "", 3)));

			// Responsibility and budget group are selection attributes whose choices come from
			// oProject.ArticleResponsibility and BudgetGroups; reading BudgetGroups here may
			// trigger its database load.
			Functions.AAdd(aTmp, __Usual.op_Implicit(new AllAttribInfo(Language.GetLang("LANG_RESPONSIBILITY"), iUserStdRoomQty, 3, new Symbol("RESPONSIBILITY"), 0, new Symbol((string)null), __Usual._NIL, 6, "S", "XX.responsibility", "", "", false, null, oProject.ArticleResponsibility, 3)));
			Functions.AAdd(aTmp, __Usual.op_Implicit(new AllAttribInfo(Language.GetLang("LANG_BUDGET"), iUserStdRoomQty, 3, new Symbol("BUDGETGROUP"), 0, new Symbol((string)null), __Usual._NIL, 6, "S", "XX.budget_group", "", "", false, null, this.BudgetGroups, 3)));

			// The tender group name is shown through a database function on tender_id and cannot
			// be imported; importing tender groups goes through the number attribute below.
			oTmp2 = new AllAttribInfoBasic(Language.GetLang("LANG_TENDER_GROUP"), 4, new Symbol("TENDERLEVELTEXT"), 10, "C", "tendergroup_name(XX.tender_id)", "tender_group", 3);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
			oTmp2.CanImportAttribute = false;

			cBase = Language.GetLang("LANG_TENDER_GROUP")+" "+Language.GetLang("LANG_NO");

			// The number attribute has no symbol of its own; its custom import attribute uses
			// symbol TENDERLEVEL with TenderGroups as the choice list, which pairs each number
			// with a level id.
			oTmp = new AllAttribInfo(cBase, iUserStdRoomQty, 4, default(Symbol), 3, new Symbol((string)null), __Usual._NIL, 8, "C", "tendergroup_no(XX.tender_id)", "tender_group_no", "", false, new Array(), null, 2);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp));
			oTmp.CustomImportAttribute = new SimpleImportAttribute(cBase, new Symbol("TENDERLEVEL"), "S", this.oProject, this.TenderGroups);

			// BIP and "to be drawn" are listed under text symbols (BIPTEXT, TOBEDRAWNTEXT), but
			// their custom import attributes use logical type "L" under the symbols BIP and
			// TOBEDRAWN.
			oTmp2 = new AllAttribInfoBasic(Language.GetLang("LANG_BIP"), 3, new Symbol("BIPTEXT"), 5, "L", "XX.bip", "bip", 3);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
			oTmp2.CustomImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_BIP"), new Symbol("BIP"), "L", this.oProject);

			oTmp2 = new AllAttribInfoBasic(Language.GetLang("LANG_TO_BE_DRAWN"), 4, new Symbol("TOBEDRAWNTEXT"), 5, "L", "XX.to_be_drawn", "to_be_drawn", 3);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
			oTmp2.CustomImportAttribute = new SimpleImportAttribute(Language.GetLang("LANG_TO_BE_DRAWN"), new Symbol("TOBEDRAWN"), "L", this.oProject);

			// The NKKN name and description read from alias n and pass 2 as the last argument,
			// where the group code, read from XX, passes 3.
			if (oProject.IsShowNKKN)
			{
				cNKKNPrefix = Language.GetLang("LANG_NKKN")+" ";

				oTmp2 = new AllAttribInfoBasic(cNKKNPrefix+Language.GetLang("LANG_CODE"), 4, new Symbol("NKKNGROUPID"), 8, "C", "XX.nkkn_group", "", 3);
				Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
				oTmp2.CanImportAttribute = false;

				oTmp2 = new AllAttribInfoBasic(cNKKNPrefix+Language.GetLang("LANG_NAME"), 4, new Symbol("NKKNGROUP"), 8, "C", "n.name", "nkkn_name", 2);
				Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
				oTmp2.CanImportAttribute = false;

				oTmp2 = new AllAttribInfoBasic(cNKKNPrefix+Language.GetLang("LANG_DESCRIPTION"), 4, new Symbol("NKKNDESCRIPTION"), 8, "C", "n.description", "nkkn_description", 2);
				Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
				oTmp2.CanImportAttribute = false;
			}

			Functions.AAdd(aTmp, __Usual.op_Implicit(new AllAttribInfoBasic(Language.GetLang("LANG_NOTE"), 4, new Symbol("NOTE"), 14, "C", "XX.spesification_note", "", 3)));

			// Adds the four NS3420 fields (code, run number, text, sub text) only when the project
			// enables them, and none of them can be imported.
			if (oProject.IsShowNS3420ForArticle)
			{
				oTmp2 = new AllAttribInfoBasic(Language.GetLang("LANG_MIDAFEN_NS3420")+" - "+Language.GetLang("LANG_CODE"), 4, new Symbol("NS3420CODE"), 8, "C", "XX.ns3420_code", "", 3);
				Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
				oTmp2.CanImportAttribute = false;

				oTmp2 = new AllAttribInfoBasic(Language.GetLang("LANG_MIDAFEN_NS3420")+" - "+Language.GetLang("LANG_NS_RUNNO"), 4, new Symbol("NS3420POSTNO"), 8, "C", "XX.ns3420_runno", "", 3);
				Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
				oTmp2.CanImportAttribute = false;

				oTmp2 = new AllAttribInfoBasic(Language.GetLang("LANG_MIDAFEN_NS3420")+" - "+Language.GetLang("LANG_NS_TEXT"), 4, new Symbol("NS3420TEXT"), 12, "C", "XX.ns3420_text", "", 3);
				Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
				oTmp2.CanImportAttribute = false;

				oTmp2 = new AllAttribInfoBasic(Language.GetLang("LANG_MIDAFEN_NS3420")+" - "+Language.GetLang("LANG_NS_SUB_TEXT"), 4, new Symbol("NS3420SUBTEXT"), 12, "C", "XX.ns3420_sub_text", "", 3);
				Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
				oTmp2.CanImportAttribute = false;
			}

			cBase = Language.GetLang("LANG_NUMBER_OF_SUB_ARTICLES");
			cName = "NOSUBARTICLES";
			// A correlated subquery counts sub-articles per article, so an article with none
			// yields 0; cSQLFrom here holds the YY-prefixed column alias and the where text is
			// empty.
			cNameSQL = "(select count(*) from article_sub_article sub where sub.parent_id = XX.article_id)";
			cSQLFrom = "YYno_sub_articles";
			cWhereSQL = "";

			oTmp = new AllAttribInfo(cBase, iUserStdRoomQty, 4, new Symbol(cName), 3, new Symbol((string)null), __Usual._NIL, 8, "I", cNameSQL, cSQLFrom, cWhereSQL, false, new Array(), null, 2);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp));
			oTmp.CanImportAttribute = false;

			cBase = Language.GetLang("LANG_HAS_DOCUMENTS");
			cName = "NOSUBDOCS";
			// Becomes true when at least one file is mapped to the article.
			cNameSQL = "(select count(*) > 0 from article_file_map file where file.article_id = XX.article_id)";
			cSQLFrom = "YYno_docs";
			cWhereSQL = "";

			oTmp = new AllAttribInfo(cBase, iUserStdRoomQty, 4, new Symbol(cName), 3, new Symbol((string)null), __Usual._NIL, 8, "L", cNameSQL, cSQLFrom, cWhereSQL, false, new Array(), null, 2);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp));
			oTmp.CanImportAttribute = false;

			// With filtering, rows are grouped per article and offered article, and
			// COALESCE(...,0) on both sides makes a NULL offered_article_id match an aggregate row
			// whose offered id is also NULL. Without filtering, all offered variants of an article
			// are summed into one row.
			if (lFilterPurchaseData)
				cSQLFrom = "(SELECT article_id, offered_article_id, sum(gross_quantity) AS quantity, sum(gross_quantity) AS gross, sum(net_quantity) AS net, sum(planned_gross_price) AS gross_price, sum(planned_net_price) AS net_price, sum(existing_quantity) AS existing, max(case when occurrence_id IS NOT NULL then 1 else 0 END) AS to_tender from purchase_occurrence(?,?,?) group by 1,2) ao ON (ao.article_id=a.article_id  AND COALESCE(ao.offered_article_id,0)=COALESCE(a.offered_article_id,0))";
			else
				cSQLFrom = "(SELECT article_id, sum(gross_quantity) AS quantity, sum(gross_quantity) AS gross, sum(net_quantity) AS net, sum(planned_gross_price) AS gross_price, sum(planned_net_price) AS net_price, sum(existing_quantity) AS existing, max(case when occurrence_id IS NOT NULL then 1 else 0 END) AS to_tender from purchase_occurrence(?,?,?) group by 1) ao ON (XX.article_id = ao.article_id)";

			// Three values, matching the three placeholders in purchase_occurrence(?,?,?) inside
			// both join texts.
			aOccInfo = new Array("article-occurence-type", "article-occurence-restriction", oProject.Number);

			// Separates the plain article attributes above from the purchase figures that follow.
			Functions.AAdd(aTmp, __Usual.op_Implicit(new AllAttribInfoSearchSeparator()));

			// COALESCE makes an article with no aggregated purchase row read 0 instead of NULL,
			// for example a gross quantity of 0 for an article never placed.
			oTmp = new AllAttribInfo(Language.GetLang("LANG_QUANTITY_GROSS"), iUserStdRoomQty, 4, new Symbol("AO_GROSS"), 3, new Symbol((string)null), __Usual._NIL, 8, "I", "COALESCE(ao.gross,0)", "ao_gross", cSQLFrom, true, aOccInfo, null, 2);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp));
			oTmp.CanImportAttribute = false;

			oTmp = new AllAttribInfo(Language.GetLang("LANG_QUANTITY_NET"), iUserStdRoomQty, 4, new Symbol("AO_NET"), 3, new Symbol((string)null), __Usual._NIL, 8, "I", "COALESCE(ao.net,0)", "ao_net", cSQLFrom, true, aOccInfo, null, 2);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp));
			oTmp.CanImportAttribute = false;

			// Gross and net planned prices follow the same price right as the basic price fields.
			if (oProject.User.CanSeePrice)
			{
				oTmp = new AllAttribInfo(Language.GetLang("LANG_GROSS_PRICE"), iUserStdRoomQty, 4, new Symbol("AO_GROSS_PRICE"), 3, new Symbol((string)null), __Usual._NIL, 10, "P", "COALESCE(ao.gross_price,0)", "ao_gross_price", cSQLFrom, true, aOccInfo, null, 2);
				Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp));
				oTmp.CanImportAttribute = false;

				oTmp = new AllAttribInfo(Language.GetLang("LANG_NET_PRICE"), iUserStdRoomQty, 4, new Symbol("AO_NET_PRICE"), 3, new Symbol((string)null), __Usual._NIL, 10, "P", "COALESCE(ao.net_price,0)", "ao_net_price", cSQLFrom, true, aOccInfo, null, 2);
				Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp));
				oTmp.CanImportAttribute = false;
			}

			oTmp = new AllAttribInfo(Language.GetLang("LANG_EXSITING_QUANTITY"), iUserStdRoomQty, 4, new Symbol("AO_EXISTING_QUANTITY"), 3, new Symbol((string)null), __Usual._NIL, 8, "I", "COALESCE(ao.existing,0)", "ao_existing_quantity", cSQLFrom, true, aOccInfo, null, 2);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp));
			oTmp.CanImportAttribute = false;

			// to_tender is the maximum of 0/1 flags, one per occurrence row, so rows with flags 0,
			// 1, 0 give 1 (true), and an article with no rows gives COALESCE 0 (false). Search
			// uses the CASE form given below.
			oTmp = new AllAttribInfo(Language.GetLang("LANG_HAS_OCCURRENCE_IN_TENDER"), iUserStdRoomQty, 4, new Symbol("AO_TO_TENDER"), 3, new Symbol((string)null), __Usual._NIL, 8, "L", "(COALESCE(ao.to_tender, 0) = 1)", "ao_to_tender", cSQLFrom, true, aOccInfo, null, 2);
			oTmp.cSpesialSelectForSearchSelect = "CASE WHEN COALESCE(ao.to_tender,0) = 1 THEN TRUE ELSE FALSE END";
			oTmp.CanImportAttribute = false;
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp));

			cBase = Language.GetLang("LANG_STD_OCCURENCES");
			cName = "HASOCCURRENCESINTEMPLATE";
			// True when the article has at least one row in article_std_room_quantity.
			cNameSQL = "(select count(*) > 0 from article_std_room_quantity std_qty where std_qty.article_id = XX.article_id)";
			cSQLFrom = "YYhas_occurrences_in_template";
			cWhereSQL = "";

			oTmp = new AllAttribInfo(cBase, iUserStdRoomQty, 4, new Symbol(cName), 3, new Symbol((string)null), __Usual._NIL, 8, "L", cNameSQL, cSQLFrom, cWhereSQL, false, new Array(), null, 2);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp));
			oTmp.CanImportAttribute = false;

			// Creation, change and user fields are never importable; change time and user come
			// from the newest log_article row, so an article with no log rows gets NULL for both.
			oTmp2 = new AllAttribInfoBasic(Language.GetLang("LANG_CREATED"), 4, new Symbol("CREATED"), 10, "DT", "XX.created", "", 3);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
			oTmp2.CanImportAttribute = false;

			oTmp2 = new AllAttribInfoBasic(Language.GetLang("LANG_CREATED_BY"), 4, new Symbol("CREATEDBY"), 10, "C", "XX.created_by", "", 3);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
			oTmp2.CanImportAttribute = false;

			oTmp2 = new AllAttribInfoBasic(Language.GetLang("LANG_CHANGED"), 4, new Symbol("CHANGED"), 10, "DT", "(SELECT time FROM log_article WHERE article_id=XX.article_id ORDER BY time DESC LIMIT 1)", "article_changed", 3);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
			oTmp2.CanImportAttribute = false;

			oTmp2 = new AllAttribInfoBasic(Language.GetLang("LANG_CHANGED_BY"), 4, new Symbol("CHANGEDBY"), 10, "C", "(SELECT username FROM log_article WHERE article_id=XX.article_id ORDER BY time DESC LIMIT 1)", "article_changed_by", 3);
			Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp2));
			oTmp2.CanImportAttribute = false;

			// Only classification types flagged is_type_classification get attributes.
			SQLQuery oSql = new SQLQuery(oProject.Connection, "SELECT * FROM classification_type ct WHERE ct.is_type_classification = TRUE", new __Array());
			// If the type query fails, the attributes built so far are returned without any
			// classification columns.
			if (oSql.Success == false)
			{
				oSql.Close();
				retval = aTmp;
				return retval;
			}

			while (!oSql.EOF)
			{
				// The type id makes the join aliases unique per type: id 7 gives ac_7 and ce_7 and
				// the columns ce_7_name and ce_7_code, so several types can be joined in one
				// query.
				int nur = oSql.FieldGetIntByName("id");
				cClassification = oSql.FieldGetStringByName("name");

				// The "?" in the join is the classification type id, passed as the single-element
				// parameter array of both attributes below.
				cSQLFrom = String.Format("article_classification ac_{0} ON (ac_{0}.article_id = XX.article_id AND ac_{0}.classification_type_id = ?) LEFT JOIN classification_entry ce_{0} ON (ce_{0}.id = ac_{0}.classification_entry_id AND ce_{0}.type_id = ac_{0}.classification_type_id)", nur);

				// The name attribute of every type uses the same symbol CLASSIFICATIONNAME and is
				// marked not importable.
				oTmp = new AllAttribInfo(cClassification + ": " + Language.GetLang("LANG_NAME"), iUserStdRoomQty, 4, new Symbol("CLASSIFICATIONNAME"), 3, new Symbol((string)null), __Usual._NIL, 10, "C", String.Format("ce_{0}.name", nur), String.Format("ce_{0}_name", nur), cSQLFrom, true, new Array(new Usual[] { nur }), null, 2);
				oTmp.CanImportAttribute = false;
				Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp));

				// The code attribute's symbol has the id appended (id 7 gives
				// CLASSIFICATIONCODE7), and its CanImportAttribute is not changed here.
				oTmp = new AllAttribInfo(cClassification + ": " + Language.GetLang("LANG_CODE"), iUserStdRoomQty, 4, Functions.String2Symbol("CLASSIFICATIONCODE"+Functions.AsString(nur)), 3, new Symbol((string)null), __Usual._NIL, 10, "C", String.Format("ce_{0}.code", nur), String.Format("ce_{0}_code", nur), cSQLFrom, true, new Array(new Usual[] { nur }), null, 2);
				Functions.AAdd(aTmp, __Usual.op_Implicit(oTmp));

				oSql.Skip();
			}
			// Closed only after every type row has been read; the failed-query path closes the
			// query before its early return.
			oSql.Close();

			retval = aTmp;
			return retval;

		}

	}

}
