/*
 * TenderGroup is one node of the tender structure tree stored in article_tender_structure, and its
 * kind is a one-letter code (T, M or S) that the Type property maps to the integer constants
 * below. Load fills the number, parent, demands, full number and type, either from a caller's
 * query row or from its own lookup by ID. Setters set lHasChanged only when a value really
 * differs, and Save then inserts, deletes or updates according to the lNew, lDeleted and
 * lHasChanged flags. The context menu, the move rules and the tree icon are all derived from the
 * type and from the first child. Occurrences, GetFiles and Suppliers each run their own query and
 * build new objects for every row.
 */
using System;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;

using Vo.Library;
using Torvoza.Galtenix.Library;
using Languages;
using Torvoza.Galtenix.SQL;

namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
	/// <summary>
	/// The TenderGroup class.
	/// </summary>
	public class TenderGroup : LevelItem
	{
		/// <summary>
		/// Nothing is loaded here; number, type and parent stay unset until Load runs.
		/// </summary>
		public TenderGroup(int nId, string cName, Project oProject) : base(nId, cName, oProject)
		{
		}


		/// <summary>
		/// These values are what Type returns for the codes "T", "M" and "S"; any other code gives
		/// 0.
		/// </summary>
		private const int TYPE_TENDER_GROUP = 2;
		private const int TYPE_MAIN_GROUP = 3;
		private const int TYPE_SUB_GROUP = 4;

		/// <summary>
		/// cType holds the raw one-letter code from the type column; read it through Type to
		/// compare against the constants.
		/// </summary>
		protected string cNo;
		protected string cFullNo;
		protected string cTenderDemands;
		protected string cType;
		/// <summary>
		/// Builds five entries of the form {action id, caption, enabled}, and the enabled flags
		/// follow the type: a main group offers only a new tender group, and a sub group offers
		/// only a new subgroup. A tender group with no children enables all three "new" actions;
		/// otherwise its first child decides.
		/// </summary>
		public override __Array ContextMenuAIDs
		{
			get
			{
				bool lNewTender            = false;
				bool lNewTenderGroup       = false;
				bool lNewTenderSubGroup    = false;
				bool lDelete               = false;
				if( Type == TYPE_MAIN_GROUP )
				{
					lNewTenderGroup = true;
				}
				else if( Type == TYPE_TENDER_GROUP )
				{
					// Empty is checked before ALen so that an unset child array counts as having
					// no children.
					if( Empty(aChildren) || ALen(aChildren) == 0 )
					{
						lNewTender = true;
						lNewTenderGroup = true;
						lNewTenderSubGroup = true;
					}
					else if( IsInstanceOf( __Usual.ToObject( aChildren.__GetElement( 0 ) ), "TENDERGROUP" ) )
					{
						TenderGroup oTen = (TenderGroup) __Usual.ToObject( aChildren.__GetElement( 0 ) );
						// For example, if the first child is a sub group, new tender and new
						// subgroup are enabled but new tender group is not.
						if( oTen.Type == TYPE_SUB_GROUP )
						{
							lNewTender = true;
							lNewTenderSubGroup = true;
						}
						else
						{
							lNewTenderGroup = true;
							lNewTenderSubGroup = true;
						}
					}
					else if( IsInstanceOf( __Usual.ToObject( aChildren.__GetElement( 0 ) ), "TENDER" ) )
					{
						lNewTender = true;
						lNewTenderSubGroup = true;
					}
				}
				else if( Type == TYPE_SUB_GROUP )
				{
					lNewTenderSubGroup = true;
				}
				// Delete is offered for any type, but only when the node has no children.
				if( Empty(aChildren) || ALen(aChildren) == 0 )
					lDelete = true;
				// The log entry is always enabled; the delete entry passes NIL as its caption.
				__Array aCMenu = new __Array( new __Usual[] {
					  new __Array( new __Usual[] { 1139, Language.GetLang( "LANG_NEW_T" ) + " " + Lower( Language.GetLang( "LANG_TENDER" ) ), lNewTender } )
					, new __Array( new __Usual[] { 1141, Language.GetLang( "LANG_NEW" ) + " " + Lower( Language.GetLang( "LANG_TENDER_GROUP" ) ), lNewTenderGroup } )
					, new __Array( new __Usual[] { 1189, Language.GetLang( "LANG_NEW" ) + " " + Lower( Language.GetLang( "LANG_SUBGROUP" ) ), lNewTenderSubGroup } )
					, new __Array( new __Usual[] { 1142, Language.GetLang( "LANG_LOG" ), true } )
					, new __Array( new __Usual[] { 1140, __Usual._NIL, lDelete } )
					} );
				return aCMenu;
			}
		}

		/// <summary>
		/// Any code other than S or M, including an unknown one, is shown as a tender group.
		/// </summary>
		public override string TypeText
		{
			get
			{
				if ((this.Type == TYPE_SUB_GROUP))
				{
					return Language.GetLang("LANG_SUBGROUP");
				}
				else
				{
					if ((this.Type == TYPE_MAIN_GROUP))
					{
						return Language.GetLang("LANG_MAINGROUP");
					}
					else
					{
						return Language.GetLang("LANG_TENDER_GROUP");
					}
				}
			}
		}

		public override LevelItemFactory Factory
		{
			get
			{
				return new Torvoza.Galtenix.Classes.TenderGroupLevelItemFactory();
			}
		}

		/// <summary>
		/// For example, number "12" and name "Walls" give "12 - Walls".
		/// </summary>
		public override string Label
		{
			get
			{
				return (cNo + " - " + this.cName);
			}
		}

		/// <summary>
		/// With no query supplied, it runs its own single-row lookup by nID and closes it; a
		/// supplied query is read at its current row and left open for the caller. It returns false
		/// only when its own lookup fails or finds no row. ID and name are not read here.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			bool lOpenQuery;
			lOpenQuery = false;
			if (Empty(__Usual.op_Implicit(oQuery)))
			{
				oQuery = new SQLQuery(oProject.Connection, "SELECT level_id as id, coalesce(parent, -1) as parent, no, name, tender_demands, tender_structure_level_depth(level_id) as depth, tendergroup_no(level_id) as full_no, type FROM article_tender_structure WHERE level_id=?", new __Array(new __Usual[] { nID }));
				if (((!(oQuery.Success))
							|| (oQuery.RowCount == 0)))
				{
					oQuery.Close();
					return false;
				}
				lOpenQuery = true;
			}
			// The query turns a NULL parent into -1, so root groups get nParentID -1, which
			// ParentStrId and Save treat as having no parent.
			cNo = AllTrim(AsString(oQuery.FieldGetByName("no")));
			nParentID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("parent"));
			cTenderDemands = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("tender_demands"));
			cFullNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("full_no"));
			cType = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type"));
			if (lOpenQuery)
			{
				oQuery.Close();
			}
			return true;
		}

		/// <summary>
		/// The new file has ID 0 and is bound to this group; it shares the project's file service
		/// manager, as the loaded files do.
		/// </summary>
		public override FileRecord NewFile( params __Usual[] _p )
		{
			FileServiceManager lWCF = oProject.FileServiceManager;
			TenderGroupFile oFile = new TenderGroupFile( 0, this, oProject );
			oFile.FileServiceManager = lWCF;
			return oFile;
		}

		public virtual string FullNo
		{
			get
			{
				return this.cFullNo;
			}
			set
			{
				cFullNo = value;
			}
		}

		/// <summary>
		/// A failed query returns null, while a group without files returns an empty array, so
		/// callers have to handle both.
		/// </summary>
		public override __Array GetFiles( params __Usual[] _p )
		{
			FileServiceManager lWCF = oProject.FileServiceManager;
			__Array aFiles = new __Array(new __Usual[0]);
			SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM tendergroup_file JOIN tendergroup_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE tendergroup_id = ? ORDER BY document_name", new __Array(new __Usual[] { nID }), false);
			if (! oQuery.Success)
			{
				oQuery.Close();
				return null;
			}

			while (!oQuery.EOF)
			{
				// Each file loads from the current joined row (file, mapping and uploader), so no
				// extra query runs per file.
				TenderGroupFile oFile = new TenderGroupFile(oQuery.FieldGetByName("fileid"), this, oProject);
				((FileRecord)oFile).Load(oQuery);
				oFile.FileServiceManager = lWCF;
				AAdd(aFiles, __Usual.op_Implicit(oFile));
				oQuery.Skip(1);
			}

			oQuery.Close();

			return aFiles;
		}

		/// <summary>
		/// The type change is written at once; Save only issues an UPDATE if the type actually
		/// differed.
		/// </summary>
		public virtual bool MakeMainGroup ( params __Usual[] p_ )
		{ 
			Type = TYPE_MAIN_GROUP;
			return Save();
		}

		/// <summary>
		/// Handles two kinds of drop: an accumulated article occurrence, which reassigns the
		/// article to this group, or another tender group, which is reparented under this one.
		/// Anything else returns false.
		/// </summary>
		public override bool MoveTo(DBRecord oLI) {
			if (IsInstanceOf(oLI, "TENDERGROUPOCCURRENCEACCUMULATED"))
			{
				TenderGroupOccurrenceAccumulated oTGOCC = (TenderGroupOccurrenceAccumulated)oLI;
				if (Empty(__Usual.op_Implicit(oTGOCC.Article)))
					return false;
				Article oArticle = oTGOCC.Article;

				// AScan returns the position of the first child that is a TenderGroup, so a
				// non-zero result means this node already has subgroups. Articles may not go there
				// or onto a main group, and the user gets an error box.
				if (Type == TYPE_MAIN_GROUP || AScan(this.aChildren, (__Usual) new IsTenderGroupBlock()) != 0)
				{
					global::Library.Functions.ErrorMsgBox( Language.GetLang( "LANG_ERROR" ), Language.GetLang( "LANG_CANT_MOVE_ARTICLE_TO_THIS_TENDERGROUP" ), (Window) oProject.ShellWindow );
					return false;
				}
				else if (oArticle.TenderLevel == nID)
					return false;
				else if (oArticle.ChangeTenderGroup(nID))
				{
					// The displayed group text changes only after the database change has
					// succeeded.
					oArticle.TenderLevelText = Name;
					return true;
				}
				else
					return false;
			}
			if (IsInstanceOf( oLI, "TENDERGROUP" ))
			{
				TenderGroup oTG = null;
				LevelItem oLevel = (LevelItem) oLI;
				if (IsInstanceOf( oLI, "TENDERGROUP" ))
				{
					oTG = (TenderGroup) oLI;
					// Only a tender group ("T") may be moved, and only onto a main group; moving a
					// sub group, or moving onto a tender group, returns false.
					if (!(( oTG.Type == TYPE_TENDER_GROUP ) && ( Type == TYPE_MAIN_GROUP )))
						return false;
				}
				// A node that is already a direct child of this group is not moved again.
				if (nID == oLevel.ParentID)
					return false;
				return base.MoveTo(oLevel);
			}
			return false;
		}

		/// <summary>
		/// Comparing with StrEquals means that assigning the same number does not mark the record
		/// for an UPDATE.
		/// </summary>
		public virtual string No
		{
			get
			{
				return this.cNo;
			}
			set
			{
				if (!(global::Library.Functions.StrEquals(value, cNo)))
				{
					cNo = value;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Runs one aggregated query that gives one row per article (or per offered article without
		/// an article) under this group, and turns each row into an occurrence with quantities and
		/// a derived status.
		/// </summary>
		public override __Array Occurrences
		{
			get
			{
				__Array aOccs = new __Array(new __Usual[0]);
				SQLQuery oQuery;
				string cSql = "";
				// Names and numbers prefer the direct article, then the article linked through the
				// offered article, then the offered article's own fields. The FULL JOIN keeps
				// articles that have no purchase occurrence and occurrences that have no listed
				// article. The WHERE keeps rows that have a room, or rows that have no gross
				// quantity at all.
				cSql = "SELECT COALESCE(ps.article_id, a.article_id) as article_id, COALESCE(a.article_func_no,a2.article_func_no,oa.article_no) as a_no, COALESCE(a.name,a2.name, oa.article_name) as a_name, COALESCE(a.bim_id,a2.bim_id) as bim_id , COALESCE(a.budget_group,a2.budget_group) as budget_group"
						+ ", COALESCE(a.responsibility,a2.responsibility) as responsibility, COALESCE(a.price,a2.price) as price, sum(ps.net_quantity) as net, sum(ps.gross_quantity) as gross "
						+ " , count(oa2.article_id) AS oa_count, count(addition_order_quantity) as aoocc_count, count(ordered_quantity) as oocc_count, count(agreement_quantity) as aoc_count, count(tender_quantity) as toc_count "
						+ " , count(CASE WHEN planned_quantity_net>0 OR planned_quantity_net IS NULL THEN 1 ELSE NULL END) as ao_count "
						+ " , sum(ps.order_count) as order_count, sum(ps.consignation_count) as consignation_count, count(received_quantity) as received_quantity, oa.offered_article_id"
						+" FROM articles_below_tender_group(?) At(article_id int4) "
						+ " FULL JOIN purchase_occurrence('tender-group', ?, ?) ps USING (article_id) "
						+ "LEFT JOIN  article a USING (article_id) "
						+ "LEFT JOIN offered_article oa ON (oa.offered_article_id = ps.offered_article_id AND a.article_id IS NULL)  "
						+ "LEFT JOIN article a2 ON (oa.article_id=a2.article_id) "
						+ "LEFT JOIN (SELECT DISTINCT article_id, tender_id FROM offered_article) as oa2 ON (ps.article_id=oa2.article_id AND oa2.tender_id=ps.tender_id)  "
						+ "WHERE (room_id IS NOT NULL ) OR (room_id IS NULL AND ps.gross_quantity IS NULL) "
						+ "GROUP BY ps.article_id, a.article_id, a.article_func_no, a.name, a.price, a2.article_func_no, a2.name, a2.price, a.responsibility, a2.responsibility, a.budget_group, a2.budget_group, oa.article_no, oa.article_name, oa.article_name, oa.article_no, oa.offered_article_id, a.bim_id, a2.bim_id "
						+ "ORDER BY a_no ";
				// nID fills both tender-group placeholders and the project number fills the third,
				// in that order.
				oQuery = new SQLQuery(oProject.Connection, cSql, new __Array(new __Usual[] { nID, nID, oProject.Number }));
				if (! oQuery.Success)
				{
					oQuery.Close();
					return aOccs;
				}
				while (!oQuery.EOF)
				{
					Article oArticle = null;
					// When article_id is NULL, oArticle stays null and the occurrence is built
					// without an article.
					if (oQuery.FieldGetByName("article_id") != __Usual._NIL)
					{
						oArticle = new Article((int)oQuery.FieldGetByName("article_id"), oProject, oQuery, false);
						oArticle.ArticleNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("a_no"));
						oArticle.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("a_name"));
						oArticle.Price = (double)global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("price"));
						oArticle._BimID = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("bim_id"));
						oArticle.BudgetGroup = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("budget_group"));
						oArticle.Responsibility = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("responsibility"));
                    }
					TenderGroupOccurrenceAccumulated oOcc = new TenderGroupOccurrenceAccumulated(oArticle, this, oProject);
					// Rows that only have an offered article get an OfferedArticle whose model
					// number and name come from a_no and a_name.
					if ((oQuery.FieldGetByName("article_id") == __Usual._NIL) && (oQuery.FieldGetByName("offered_article_id") != __Usual._NIL))
					{
						OfferedArticle oOffart = new OfferedArticle(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")), oProject, null, null);
						oOffart.ModelNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("a_no"));
						oOffart.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("a_name"));
						oOcc.OfferedArticle = oOffart;
					}
					oOcc.Project = this.oProject;
					oOcc.Editable = true;
					oOcc.Quantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("net"));
					oOcc.GrossQuantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("gross"));
					// Status rules are checked in order and the first match wins. For example,
					// order_count 2, consignation_count 2 and received_quantity 5 give status 10.
					// Both counts at 0 with received_quantity above 0 also give 10. At each later
					// level, SubStatusIndex 1 is set when a count from another stage exceeds the
					// count of the level reached: oocc_count 1 with aoc_count 3 gives status 5,
					// substatus 1.
					if ((global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count"))) && (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0))
					{
						oOcc.StatusIndex = 10;
					}
					else
					{
						if ((global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) > 0) && (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0))
						{
							oOcc.StatusIndex = 11;
						}
						else
						{
							if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count")) > 0)
							{
								oOcc.StatusIndex = 5;
								if (((global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("ao_count")) > global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count"))) || (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("toc_count")) > global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count"))) || (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count")) > global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count")))))
								{
									oOcc.SubStatusIndex = 1;
								}
							}
							else
							{
								if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count")) > 0)
								{
									oOcc.StatusIndex = 4;
									if ((global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("ao_count")) > global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count"))) || (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("toc_count")) > global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count"))))
									{
										oOcc.SubStatusIndex = 1;
									}
								}
								else
								{
									if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oa_count")) > 0)
									{
										oOcc.StatusIndex = 3;
										if ((global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oa_count")) < global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("toc_count"))) || (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oa_count")) < global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("ao_count"))))
										{
											oOcc.SubStatusIndex = 1;
										}
									}
									else
									{
										if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("toc_count")) > 0)
										{
											oOcc.StatusIndex = 2;
											if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("ao_count")) > global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("toc_count")))
											{
												oOcc.SubStatusIndex = 1;
											}
										}
										else
										{
											oOcc.StatusIndex = 1;
										}
									}
								}
							}
						}
					}
					// A negative net quantity sets substatus 1 whatever status was chosen.
					if (oOcc.Quantity < 0)
					{
						oOcc.SubStatusIndex = 1;
                    }

                    AAdd(aOccs, __Usual.op_Implicit(oOcc));
					oQuery.Skip(1);
				}
				oQuery.Close();
				return aOccs;
			}
		}

		/// <summary>
		/// Uses the same "TenderGroup"+ID format as StrId, so a child's ParentStrId equals its
		/// parent's StrId; any nParentID below 1, including -1 for roots, maps to "PurchaseItem".
		/// </summary>
		public override string ParentStrId
		{
			get
			{
				if (nParentID < 1)
				{
					return "PurchaseItem";
				}
				else
				{
					return ("TenderGroup" + AsString(nParentID));
				}
			}
		}

		/// <summary>
		/// The three branches are exclusive: a new record gets its ID from the sequence and is
		/// inserted, a deleted one is removed and its parent reloaded, and a changed one is
		/// updated. Each flag is cleared after the attempt even when the query failed, and the
		/// method returns false if any step failed.
		/// </summary>
		public override bool Save() {
			bool lOk;
			SQLQuery oQuery;
			lOk = true;
			if (lNew)
			{
				// The ID is fetched before the INSERT so that nID is known and written in the same
				// statement.
				oQuery = new SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { "article_tender_structure_id_seq" }));
				if (oQuery.Success)
				{
					this.nID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("nextval"));
					oQuery.Close();
					// The parent column takes oParent's ID when nParentID is not negative, so
					// oParent must be set in that case; tender_demands is not written on insert.
					oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO article_tender_structure(level_id, parent, no, name, type) VALUES (?,?,?,?,?)", new __Array(new __Usual[] { this.nID, nParentID >= 0 ? (__Usual)((DBRecord)this.oParent).ID : __Usual._NIL, this.cNo, this.cName, this.cType }));
					if (oQuery.Success)
					{
					}
					else
					{
						lOk = false;
					}
					// lNew is cleared even after a failed INSERT, so a later Save takes the UPDATE
					// path.
					lNew = false;
				}
				else
				{
					lOk = false;
				}
				oQuery.Close();
			}
			else
			{
				if (lDeleted)
				{
					oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM article_tender_structure WHERE level_id=?", new __Array(new __Usual[] { nID }));
					if (oQuery.Success)
					{
					}
					else
					{
						lOk = false;
					}
					lDeleted = false;
					oQuery.Close();
					// The parent is reloaded with a null query, so it re-reads its own row by ID
					// after the child is removed.
					if (IsInstanceOf(this.oParent, "TENDERGROUP"))
					{
						((DBRecord)oParent).Load((SQLQuery)null);
					}
				}
				else
				{
					if (lHasChanged)
					{
						// Unlike the INSERT, this writes tender_demands, so demands set on a new
						// group are only stored by a second Save.
						oQuery = new SQLQuery(this.oProject.Connection, "UPDATE article_tender_structure SET parent=?, no=?, name=?, tender_demands=?, type=? WHERE level_id=?", new __Array(new __Usual[] { nParentID >= 0 ? (__Usual)((DBRecord)this.oParent).ID : __Usual._NIL, this.cNo, this.cName, this.cTenderDemands, this.cType, this.nID }), new __Array(new __Usual[] { true, false, false, false, false, false }));
						if (oQuery.Success)
						{
						}
						else
						{
							lOk = false;
						}
						lHasChanged = false;
						oQuery.Close();
					}
				}
			}
			return lOk;
		}

		/// <summary>
		/// For example, ID 42 gives "TenderGroup42".
		/// </summary>
		public override string StrId
		{
			get
			{
				return ("TenderGroup" + AsString(nID));
			}
		}

		/// <summary>
		/// Each row pairs a supplier linked to this group with the contact chosen in the mapping,
		/// if any, and is wrapped as an existing relation (IsNew false).
		/// </summary>
		public virtual __Array Suppliers
		{
			get
			{
				__Array aSuppliers = new __Array(new __Usual[0]);
				SQLQuery oQuery;
				oQuery = new SQLQuery(oProject.Connection, "SELECT s.*, c.id as supplier_contact,c.first_name, c.last_name, c.phone_work, c.phone_cell, c.fax, c.email as contact_email, c.note as contact_note, c.position as contact_position FROM supplier s NATURAL JOIN supplier_tendergroup_map m LEFT JOIN supplier_contact c ON (m.supplier_contact=c.id AND m.supplier_id=c.supplier_id) WHERE tender_group_id=? ORDER BY name", new __Array(new __Usual[] { nID }), false);
				while (!(oQuery.EOF))
				{
					Supplier oSupplier = new Supplier(__Usual.op_Implicit(oProject), __Usual._NIL, __Usual.op_Implicit(oQuery));
					SupplierContact oSupContact;
					// The contact comes from a LEFT JOIN, so an empty supplier_contact means no
					// contact was mapped and the relation gets null.
					if (!Empty(oQuery.FieldGetByName("supplier_contact")))
					{
						oSupContact = new SupplierContact((int)oQuery.FieldGetByName("supplier_contact"), oProject);
						oSupContact.FirstName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("first_name"));
						oSupContact.LastName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("last_name"));
						oSupContact.PhoneCell = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("phone_cell"));
						oSupContact.PhoneWork = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("phone_work"));
						oSupContact.Fax = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("fax"));
						oSupContact.Email = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("contact_email"));
						oSupContact.Note = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("contact_note"));
						oSupContact.Position = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("contact_position"));
					}
					else{
						oSupContact = null;
					}
					TenderGroupSupplierRelation oTGSRelation = new TenderGroupSupplierRelation(this, oSupplier, oSupContact);
					oTGSRelation.IsNew = false;
					AAdd(aSuppliers, __Usual.op_Implicit(oTGSRelation));
					oQuery.Skip(1);
				}

				return aSuppliers;
			}
		}

		public virtual string TenderDemands
		{
			get
			{
				return this.cTenderDemands;
			}
			set
			{
				if (!(global::Library.Functions.StrEquals(value, cTenderDemands)))
				{
					cTenderDemands = value;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Icon order differs from the constants: M gives 1, S gives 2, T gives 3, and any other
		/// code gives 0.
		/// </summary>
		public override int TreeImageIndex
		{
			get
			{
				if ((cType == "M"))
				return 1;
				if ((cType == "T"))
				return 3;
				if ((cType == "S"))
				return 2;
				return 0;
			}
		}

		public virtual int Type
		{
			get
			{
				if ((cType == "T"))
					return TYPE_TENDER_GROUP;
				if ((cType == "M"))
					return TYPE_MAIN_GROUP;
				if ((cType == "S"))
					return TYPE_SUB_GROUP;
				return 0;
			}
			set
			{
				// A value other than the three constants yields an empty code, which the getter
				// then reports as 0.
				string cNewType = "";
				if ((value == TYPE_TENDER_GROUP))
					cNewType = "T";
				else if ((value == TYPE_MAIN_GROUP))
					cNewType = "M";
				else if ((value == TYPE_SUB_GROUP))
					cNewType = "S";
				// lHasChanged is set only when the code actually changes, so Save skips the UPDATE
				// otherwise.
				if (!global::Library.Functions.StrEquals(cNewType, cType))
				{
					cType = cNewType;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// A one-argument codeblock that is true when its argument is a TenderGroup; MoveTo passes
		/// it to AScan to find subgroup children.
		/// </summary>
		private sealed class IsTenderGroupBlock : Codeblock
		{
			internal IsTenderGroupBlock() : base(1)
			{
			}

			public override __Usual Eval(params __Usual[] aArgs)
			{
				return IsInstanceOf(__Usual.ToObject(_BlockArg(aArgs, 0)), "TENDERGROUP");
			}
		}
	}
}
