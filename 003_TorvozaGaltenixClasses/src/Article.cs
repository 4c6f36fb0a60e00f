/*
 * Represents one article row and its related database data, working directly over SQLQuery against
 * the project's connection. Load fills the fields, either from its own query by id or from the
 * current row of a caller's query. Setters raise lHasChanged only when a value really differs, and
 * Save then deletes, inserts or updates according to lDeleted, lNew and lHasChanged. Files,
 * images, sub-article occurrences and room occurrences are queried again on every access, with
 * rows inherited from parent articles flagged read-only, while Placement keeps its first
 * successful result. GetLastChanged records the last logged change so TabWindowUpdatedByOtherUser
 * can compare against later log entries.
 */
namespace Torvoza.Galtenix.Classes {
	using Language = Languages.Language;

	using global::System;
	using global::System.Collections.Generic;
	using global::System.Linq;
	using global::System.Runtime.InteropServices;
	using global::Vulcan;
	using global::Vulcan.Internal;
	using global::Vo.Library;
	using global::Domain.DynGui;
	using global::Languages;
	using static global::VulcanRTFuncs.Functions;
	using Functions = global::Library.Functions;

	/// <summary>
	/// Every setter that compares before assigning leaves lHasChanged untouched when the same value
	/// is written again, so Save skips the update unless something really differs.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class Article : DBItem
	{
		/// <summary>
		/// The value comes from the has_docs column computed in Load's query, which is true when
		/// any article_file_map row exists for the article; it is only refreshed when Load runs
		/// again.
		/// </summary>
		public virtual bool HasDocs
		{
			get
			{
				return lHasDocs;
			}
		}

		/// <summary>
		/// The result holds this article's own files with readonly false and the files of every
		/// parent found in article_children with readonly true. The outer ORDER BY readonly DESC
		/// places inherited files first. Each row is turned into an ArticleFile loaded from that
		/// same row and given the project's FileServiceManager. nID is passed twice because both
		/// halves of the union need it.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override __Array GetFiles(params __Usual[] a)
		{
			__Array aFiles;
			string cSQL;
			FileServiceManager oFileServiceManager;
			SQLQuery oFileQuery;
			ArticleFile oArticleFile;

			cSQL = "";
			// The first placeholder matches the article's own id; the second is the child_id used
			// to look up its parents.
			cSQL += "((SELECT *, false as readonly FROM article_file JOIN article_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE article_id = ? ORDER BY document_name) UNION ";
			cSQL += "(SELECT *, true as readonly FROM article_file JOIN article_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE article_id IN (SELECT parent_id FROM article_children WHERE child_id=?))"; // The order by is very essential, the last one should have readonly = false, and be last due to the loop below
			cSQL += " ORDER BY readonly DESC)";

			oFileServiceManager = oProject.FileServiceManager;
			aFiles = new __Array(new __Usual[0]);
			oFileQuery = new SQLQuery(oProject.Connection, cSQL, new __Array(new __Usual[] { nID, nID }), false);

			if (!oFileQuery.Success)
			{
				oFileQuery.Close();
			}

			while (!oFileQuery.EOF)
			{
				oArticleFile = new ArticleFile(oFileQuery.FieldGetByName("fileid"), this, oProject, oFileQuery.FieldGetByName("readonly"));
				oArticleFile.Load(oFileQuery);

				oArticleFile.FileServiceManager = oFileServiceManager;
				AAdd(aFiles, __Usual.op_Implicit(oArticleFile));
				oFileQuery.Skip(1);
			}
			oFileQuery.Close();
			return aFiles;
		}

		/// <summary>
		/// This holds the raw stored BIM id. BimID below falls back to the article number when this
		/// value is empty.
		/// </summary>
		public virtual string _BimID
		{
			get
			{
				return cBimID;
			}
			set
			{
				if (cBimID != value)
				{
					lHasChanged = true;
					cBimID = value;
				}
			}
		}

		/// <summary>
		/// Filled by Load and refreshed by GetLastChanged; no setter exists, so it only changes
		/// when the database is read again.
		/// </summary>
		public virtual DateTime PriceDate
		{
			get
			{
				return oPriceDate;
			}
		}

		/// <summary>
		/// Checks for one article_children row with this article as parent_id and the argument as
		/// child_id. For example, a row (5, 9) makes article 5 report true for article 9, but not
		/// the other way round. An empty argument or a failed query gives false.
		/// </summary>
		public bool IsDescendant(Article oArticle)
		{
			bool lIsDescendant = false;
			SQLQuery oSQL;

			if (Empty(__Usual.op_Implicit(oArticle)))
			{
				return false;
			}

			oSQL = new SQLQuery(oProject.Connection, "SELECT count(*) FROM article_children WHERE parent_id = ? and child_id = ?", new __Array(new __Usual[] { this.ID, oArticle.ID }));
			if (oSQL.Success)
			{
				lIsDescendant = (oSQL.FieldGetIntByName("count") > 0);
			}

			return lIsDescendant;
		}

		/// <summary>
		/// Lists the sub-articles linked through article_sub_article with this article as parent,
		/// ordered by article_func_no, each wrapped in a SubArticleOccurrence. When oQueryParts is
		/// given, its extra select columns and joins are spliced in and its JoinParams start the
		/// parameter list. nID is appended last because the WHERE placeholder follows any
		/// placeholders in the join text.
		/// </summary>
		public virtual __Array GetOccurrences(FieldQueryParts oQueryParts)
		{
			__Array aOccurrences = new __Array(new __Usual[0]);
			SQLQuery oSQL;
			SubArticleOccurrence oSubOccurrence;
			Article oArticle;
			__Array aParams = new __Array(new __Usual[0]);
			string cSQL;

			// The %1 and %2 markers are replaced below by StringMergeArray with the localized yes
			// and no texts, so quantity_calculate_string comes back as readable text.
			cSQL = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count , sub.quantity as quantity, sub.quantity_calculate, CASE WHEN sub.quantity_calculate IS TRUE THEN '%1' ELSE '%2' END AS quantity_calculate_string";

			if (!Empty(__Usual.op_Implicit(oQueryParts)))
			{
				cSQL += oQueryParts.Select;
			}
			cSQL += " FROM article_sub_article sub, article a LEFT JOIN nkkn_group n ON (a.nkkn_group=n.code) ";

			if (!Empty(__Usual.op_Implicit(oQueryParts)))
			{
				cSQL += oQueryParts.Join;
				aParams = oQueryParts.JoinParams;
			}

			cSQL += " WHERE sub.parent_id=? AND sub.sub_id=a.article_id ORDER BY a.article_func_no";
			AAdd(aParams, nID);

			oSQL = new SQLQuery(oProject.Connection, Functions.StringMergeArray(cSQL, new __Array(new __Usual[] { Language.GetLang("LANG_YES"), Language.GetLang("LANG_ANSWER_NO") })), aParams);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return new __Array(new __Usual[0]);
			}

			while (!oSQL.EOF)
			{
				// Each sub-article is built straight from the current row with lLoad true, so this
				// select list must supply every column that Load reads.
				oArticle = new Article(Functions.FromDBToInt(oSQL.FieldGetByName("article_id")), oProject, oSQL, true);

				oSubOccurrence = new SubArticleOccurrence(oArticle, this, null, oProject);
				oSubOccurrence.Quantity = Functions.FromDBToInt(oSQL.FieldGetByName("quantity"));
				oSubOccurrence.QuantityCalculate = Functions.FromDBToLogic(oSQL.FieldGetByName("quantity_calculate"));
				// Occurrence editing is checked with permission level 2 on the sub-article's
				// responsibility, while Load checks level 1 for the article itself.
				oSubOccurrence.Editable = oProject.User.HasResponsibilityPermission(oArticle.Responsibility, 2);
				// Cleared after the fields are set so values just read from the database do not
				// count as unsaved edits.
				oSubOccurrence.HasChanged = false;

				aOccurrences.Add(__Usual.op_Implicit(oSubOccurrence));

				if (!Empty(__Usual.op_Implicit(oQueryParts)))
				{
					// SelectAs and FieldCaches are walked in parallel: element i of SelectAs names
					// the result column whose value is stored under FieldCache i.
					for (int i = 0; i < ALen(oQueryParts.SelectAs); i++)
					{
						oSubOccurrence.AddDynData((FieldCache)__Usual.ToObject(oQueryParts.FieldCaches.__GetElement(i)), oSQL.FieldGetByName((string)oQueryParts.SelectAs.__GetElement(i)));
					}
				}

				oSQL.Skip(1);
			}

			return aOccurrences;
		}

		public virtual string BimID
		{
			get
			{
				// For example, an empty bim_id with article_func_no "A-12" yields "A-12".
				return !Empty(cBimID) ? cBimID : cArticleNumber;
			}
		}

		public virtual string NKKNDescription
		{
			get
			{
				return cNKKNDescription;
			}
		}

		/// <summary>
		/// The database function copy_article performs the duplication and returns the new id in
		/// the first column, which is then loaded into a fresh Article. Null is returned when the
		/// query fails.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override DBRecord Copy(params __Usual[] a)
		{
			Article oNew;
			SQLQuery oSQL;

			oSQL = new SQLQuery(oProject.Connection, "SELECT copy_article(?)", new __Array(new __Usual[] { nID }), false);
			if (oSQL.Success)
			{
				oNew = new Article(oSQL.FieldGetInt(1), oProject, null, true);
				return oNew;
			}
			return null;
		}

		public virtual int ArticleFuncLevel
		{
			get
			{
				return nArticleFuncLevelID;
			}
			set
			{
				if (nArticleFuncLevelID != value)
				{
					lHasChanged = true;
					nArticleFuncLevelID = value;
				}
			}
		}

		/// <summary>
		/// Each read runs GetOccurrences again and converts the loosely typed array into a typed
		/// list.
		/// </summary>
		public virtual List<SubArticleOccurrence> SubArticles
		{
			get
			{
				__Array aSub;
				List<SubArticleOccurrence> cSubs;
				cSubs = new List<SubArticleOccurrence>();
				aSub = this.GetOccurrences(null);
				for (int i = 0; i < ALen(aSub); i++)
				{
					cSubs.Add((SubArticleOccurrence)__Usual.ToObject(aSub.__GetElement(i)));
				}
				return cSubs;
			}
		}

		/// <summary>
		/// The setter does not mark the article as changed, and Save never writes article_func_no.
		/// Instead, the value is replaced by what the insert or update returns.
		/// </summary>
		public virtual string ArticleNumber
		{
			get
			{
				return cArticleNumber;
			}
			set
			{
				cArticleNumber = value;
			}
		}

		public virtual OfferedArticle OfferedArticle
		{
			get
			{
				return oOfferedArticle;
			}
			set
			{
				oOfferedArticle = value;
			}
		}

		/// <summary>
		/// This is the name produced by tendergroup_name in Load. Save writes nTenderLevelID, not
		/// this text.
		/// </summary>
		public virtual string TenderLevelText
		{
			get
			{
				return cTenderLevel;
			}
			set
			{
				if (cTenderLevel != value)
				{
					lHasChanged = true;
					cTenderLevel = value;
				}
			}
		}

		public virtual bool BIP
		{
			get
			{
				return lBIP;
			}
			set
			{
				if (lBIP != value)
				{
					lHasChanged = true;
					lBIP = value;
				}
			}
		}

		public virtual string NS3420Code
		{
			get
			{
				return cNS3420Code;
			}
			set
			{
				if (!Functions.StrEquals(value, cNS3420Code))
				{
					cNS3420Code = value;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Combines images inherited from parents (readonly true, with the localized "from parent"
		/// text appended to the uploader name) and the article's own images (readonly false).
		/// Sorting by readonly DESC, position and time puts inherited images first. The first
		/// placeholder is the child id used to find parents; the second is this article's id.
		/// </summary>
		public override __Array Images
		{
			get
			{
				__Array aImg = new __Array(new __Usual[0]);
				string cSQL;
				SQLQuery oSQL;

				cSQL = "";
				cSQL += "((SELECT id, time, username,last_name ||', '|| first_name || ' (" + Language.GetLang("LANG_FROM_PARENT") + ")' as full_name, note, position, true as readonly FROM article_image ";
				cSQL += "LEFT JOIN users USING (username) WHERE article_id IN (SELECT parent_id FROM article_children WHERE child_id = ?) ORDER BY position, time)";
				cSQL += "UNION ";
				cSQL += "(SELECT id, time, username,last_name ||', '|| first_name as full_name, note, position, false as readonly FROM article_image ";
				cSQL += "LEFT JOIN users USING (username) WHERE article_id=? ORDER BY position, time)) ORDER BY readonly DESC, position, time ";

				oSQL = new SQLQuery(oProject.Connection, cSQL, new __Array(new __Usual[] { nID, nID }), false);

				if (!oSQL.Success)
				{
					oSQL.Close();
				}

				while (!oSQL.EOF)
				{
					ArticlePicture oPicture;
					string dTime = Functions.FormatDateTimeString(oSQL.FieldGetDateTimeByName("time"));
					oPicture = new ArticlePicture(oProject, oSQL.FieldGetIntByName("id"), dTime, oSQL.FieldGetStringByName("full_name"), oSQL.FieldGetStringByName("note"), oSQL.FieldGetIntByName("position"), oSQL.FieldGetBoolByName("readonly"));
					AAdd(aImg, __Usual.op_Implicit(oPicture));
					oSQL.Skip(1);
				}
				oSQL.Close();
				return aImg;
			}
		}

		/// <summary>
		/// Maps lBIP to the localized yes or no text.
		/// </summary>
		public virtual string BIPText
		{
			get
			{
				if (lBIP)
				{
					return Language.GetLang("LANG_YES");
				}
				else
				{
					return Language.GetLang("LANG_ANSWER_NO");
				}
			}
		}

		/// <summary>
		/// Returns three parallel arrays, names, numbers and values, with one entry per structure
		/// level that levels_above_article reports for this article, ordered by level number. For
		/// example, two rows give {{n1,n2},{no1,no2},{v1,v2}}. A successful result is kept in
		/// aPlacement. A failed query returns a new empty array and leaves aPlacement unset.
		/// </summary>
		public virtual __Array Placement
		{
			get
			{
				SQLQuery oSQL;
				__Array aNames, aNos, aValues;
				if ((__Usual)aPlacement == __Usual._NIL && aPlacement == null)
				{
					oSQL = new SQLQuery(oProject.Connection, "SELECT a.name AS name, b.no AS no, b.name AS value FROM article_func_structure_name a, article_func_structure b WHERE article_level_depth(b.level_id) = a.no AND levels_above_article(?, b.level_id) ORDER BY a.no", new __Array(new __Usual[] { nID }));
					if (!oSQL.Success)
					{
						oSQL.Close();
						return new __Array(new __Usual[0]);
					}
					aNames = new __Array(new __Usual[0]);
					aNos = new __Array(new __Usual[0]);
					aValues = new __Array(new __Usual[0]);
					aPlacement = new __Array(new __Usual[0]);
					while (!oSQL.EOF)
					{
						AAdd(aNames, Functions.FromDBToString(oSQL.FieldGetByName("name")));
						AAdd(aNos, Functions.FromDBToString(oSQL.FieldGetByName("no")));
						AAdd(aValues, Functions.FromDBToString(oSQL.FieldGetByName("value")));
						oSQL.Skip(1);
					}
					AAdd(aPlacement, aNames);
					AAdd(aPlacement, aNos);
					AAdd(aPlacement, aValues);
					oSQL.Close();
				}

				return aPlacement;
			}
		}

		/// <summary>
		/// Writes tender_id to the database at once instead of waiting for Save, and updates
		/// nTenderLevelID only after the update succeeds. The same id returns true without any
		/// query, and lHasChanged is not touched.
		/// </summary>
		public virtual bool ChangeTenderGroup(int n)
		{
			SQLQuery oSQL;

			if (n != nTenderLevelID)
			{
				oSQL = new SQLQuery(oProject.Connection, "UPDATE article SET tender_id=? WHERE article_id=?", new __Array(new __Usual[] { n, nID }), false);
				if (oSQL.Success)
				{
					nTenderLevelID = n;
					oSQL.Close();
					return true;
				}
				else
				{
					oSQL.Close();
					return false;
				}
			}
			return true;
		}

		public virtual string BudgetGroup
		{
			get
			{
				return cBudgetGroup;
			}
			set
			{
				if (!Functions.StrEquals(cBudgetGroup, value))
				{
					lHasChanged = true;
					cBudgetGroup = value;
				}
			}
		}

		/// <summary>
		/// A blank picture with id 0, empty texts, position 0 and not read-only; nothing is stored
		/// here.
		/// </summary>
		public override DBItemPicture NewImageObject
		{
			get
			{
				ArticlePicture oPicture;
				oPicture = new ArticlePicture(oProject, 0, "", "", "", 0, false);
				return oPicture;
			}
		}

		/// <summary>
		/// Changing the code empties cNKKNGroup because the cached name belongs to the old code;
		/// the name is only filled again by Load.
		/// </summary>
		public virtual string NKKNGroupID
		{
			get
			{
				return cNKKNGroupID;
			}
			set
			{
				if (cNKKNGroupID != value)
				{
					lHasChanged = true;
					cNKKNGroup = "";
					cNKKNGroupID = value;
				}
			}
		}

		/// <summary>
		/// Values go through the target's setters, so every differing value marks the target as
		/// changed, and Responsibility recomputes the target's Editable. The id, article number and
		/// child number are not copied. Reading ParentArticle here may load the parent from the
		/// database.
		/// </summary>
		public virtual void CopyCoreDataTo(Article oArticle)
		{
			oArticle.ArticleFuncLevel = nArticleFuncLevelID;
			oArticle.BIP = lBIP;
			oArticle.BudgetGroup = cBudgetGroup;
			oArticle.Name = cName;
			oArticle.NKKNGroupID = cNKKNGroupID;
			oArticle.Note = cNote;
			oArticle.NS3420Code = cNS3420Code;
			oArticle.NS3420PostNo = nNS3420PostNo;
			oArticle.NS3420SubText = cNS3420SubText;
			oArticle.NS3420Text = cNS3420Text;
			oArticle.NS3420Version = cNS3420Version;
			oArticle.Price = nPrice;
			oArticle.PriceComment = cPriceComment;
			oArticle.PriceReference = cPriceReference;
			oArticle.Responsibility = cResponsibility;
			oArticle.TenderLevel = nTenderLevelID;
			oArticle.ToBeDrawn = lToBeDrawn;
			oArticle._BimID = _BimID;
			oArticle.ParentArticle = ParentArticle;
		}

		/// <summary>
		/// copy_article_spec is called with the given id as source and this article as target. On
		/// success, GetLastChanged refreshes the change info. The parameter shadows the field,
		/// hence this.nID.
		/// </summary>
		public virtual void CopySpecFrom(int nID)
		{
			SQLQuery oSQL;
			oSQL = new SQLQuery(oProject.Connection, "SELECT copy_article_spec(?,?)", new __Array(new __Usual[] { nID, this.nID }), false);
			if (oSQL.Success)
			{
				this.GetLastChanged();
			}
			oSQL.Close();
		}

		public virtual double Price
		{
			get
			{
				return nPrice;
			}
			set
			{
				if (nPrice != value)
				{
					lHasChanged = true;
					nPrice = value;
				}
			}
		}

		/// <summary>
		/// When no query is passed, Load runs its own query by nID and closes it; otherwise it
		/// reads the caller's current row and leaves that query open. It returns false only when
		/// its own query fails or finds no row.
		/// </summary>
		public override bool Load(SQLQuery oQueryIn)
		{
			bool lCloseQuery = true;
			SQLQuery oSQL;

			if (Empty(__Usual.op_Implicit(oQueryIn)))
			{
				oSQL = new SQLQuery(oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code WHERE article_id=?", new __Array(new __Usual[] { nID }));
				if (!oSQL.Success || oSQL.EOF)
				{
					oSQL.Close();
					return false;
				}
			}
			else
			{
				oSQL = oQueryIn;
				lCloseQuery = false;
			}

			nArticleFuncLevelID = Functions.FromDBToInt(oSQL.FieldGetByName("level_id"));
			cName = Functions.FromDBToString(oSQL.FieldGetByName("name"));
			cCreatedBy = Functions.FromDBToString(oSQL.FieldGetByName("created_by"));
			cCreated = Functions.FormatDateTimeString(oSQL.FieldGetDateTimeByName("created"));
			cArticleNumber = Functions.FromDBToString(oSQL.FieldGetByName("article_func_no"));
			cChildNumber = Functions.FromDBToString(oSQL.FieldGetByName("child_number"));
			nParentId = Functions.FromDBToInt(oSQL.FieldGetByName("parent_id"));
			nTenderLevelID = Functions.FromDBToInt(oSQL.FieldGetByName("tender_id"));
			cNKKNGroupID = Functions.FromDBToString(oSQL.FieldGetByName("nkkn_group"));
			cNKKNGroup = Functions.FromDBToString(oSQL.FieldGetByName("nkkn_name"));
			cNKKNDescription = Functions.FromDBToString(oSQL.FieldGetByName("nkkn_description"));
			// The price is formatted to two decimals within a width of 15, so values read back are
			// rounded before comparison in the Price setter.
			nPrice = (double)FloatFormat(Functions.FromDBToFloat(oSQL.FieldGetByName("price")), 15, 2);
			oPriceDate = oSQL.FieldGetDateTimeByName("price_date");
			cPriceComment = Functions.FromDBToString(oSQL.FieldGetByName("price_comment"));
			cPriceReference = Functions.FromDBToString(oSQL.FieldGetByName("price_reference"));
			cResponsibility = Functions.FromDBToString(oSQL.FieldGetByName("responsibility"));
			lBIP = Functions.FromDBToLogic(oSQL.FieldGetByName("bip"));
			cBudgetGroup = Functions.FromDBToString(oSQL.FieldGetByName("budget_group"));
			cNote = Functions.FromDBToString(oSQL.FieldGetByName("spesification_note"));
			cTenderLevel = Functions.FromDBToString(oSQL.FieldGetByName("tender_level_name"));
			lToBeDrawn = Functions.FromDBToLogic(oSQL.FieldGetByName("to_be_drawn"));
			cBimID = Functions.FromDBToString(oSQL.FieldGetByName("bim_id"));
			lHasDocs = Functions.FromDBToLogic(oSQL.FieldGetByName("has_docs"));
			nImageCount = (int)oSQL.FieldGetByName("image_count");
			cNS3420Code = Functions.FromDBToString(oSQL.FieldGetByName("ns3420_code"));
			cNS3420Text = Functions.FromDBToString(oSQL.FieldGetByName("ns3420_text"));
			cNS3420Version = Functions.FromDBToString(oSQL.FieldGetByName("ns3420_revision"));
			cNS3420SubText = Functions.FromDBToString(oSQL.FieldGetByName("ns3420_sub_text"));
			nNS3420PostNo = Functions.FromDBToInt(oSQL.FieldGetByName("ns3420_runno"));

			// Editing rights follow the article's responsibility at permission level 1.
			this.Editable = oProject.User.HasResponsibilityPermission(cResponsibility, 1);

			if (lCloseQuery)
			{
				oSQL.Close();
			}

			// The change info is cleared here and filled only by GetLastChanged.
			cChanged = "";
			cChangedBy = "";

			return true;
		}

		/// <summary>
		/// Returns an unsaved ArticleFile with id 0, bound to this article and given the project's
		/// FileServiceManager.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override FileRecord NewFile(params __Usual[] a)
		{
			FileServiceManager oFileServiceManager;
			ArticleFile oFile;
			oFileServiceManager = oProject.FileServiceManager;
			oFile = new ArticleFile(0, this, oProject);
			oFile.FileServiceManager = oFileServiceManager;
			return oFile;
		}

		/// <summary>
		/// Same database function as CopySpecFrom with the arguments reversed, so this article is
		/// the source.
		/// </summary>
		public virtual void CopySpecTo(int nID)
		{
			SQLQuery oSQL;
			oSQL = new SQLQuery(oProject.Connection, "SELECT copy_article_spec(?,?)", new __Array(new __Usual[] { this.nID, nID }), false);
			oSQL.Close();
		}

		/// <summary>
		/// Appends one picture per row, adding nCurrentPosition to each stored position and
		/// increasing the counter per row. It returns the counter so a following call can continue
		/// the numbering. For example, starting at 0 with three rows returns 3, and the next call
		/// with 3 shifts its positions by 3. The query is closed here.
		/// </summary>
		public virtual int GetImagesByQuery(SQLQuery oQuery, __Array aImages, int nCurrentPosition, bool lIsInherited)
		{
			if (!oQuery.Success)
			{
				oQuery.Close();
			}

			while (!oQuery.EOF)
			{
				ArticlePicture oPicture;
				string dTime = Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
				oPicture = new ArticlePicture(oProject, oQuery.FieldGetIntByName("id"), dTime, oQuery.FieldGetStringByName("full_name"), oQuery.FieldGetStringByName("note"), oQuery.FieldGetIntByName("position") + nCurrentPosition, lIsInherited);
				AAdd(aImages, __Usual.op_Implicit(oPicture));
				nCurrentPosition += 1;
				oQuery.Skip(1);
			}
			oQuery.Close();
			return nCurrentPosition;
		}

		/// <summary>
		/// copy_subarticle is called with the given id as source and this article as target.
		/// </summary>
		public virtual void CopySubArticleFrom(int nID)
		{
			SQLQuery oSQL;
			oSQL = new SQLQuery(oProject.Connection, "SELECT copy_subarticle(?,?)", new __Array(new __Usual[] { nID, this.nID }), false);
			oSQL.Close();
		}

		/// <summary>
		/// Reverse direction: this article is the source and the given id the target.
		/// </summary>
		public virtual void CopySubArticleTo(int nID)
		{
			SQLQuery oSQL;
			oSQL = new SQLQuery(oProject.Connection, "SELECT copy_subarticle(?,?)", new __Array(new __Usual[] { this.nID, nID }), false);
			oSQL.Close();
		}

		/// <summary>
		/// The returned occurrence is marked new and editable, with quantity calculation on; it is
		/// not stored until saved elsewhere.
		/// </summary>
		public virtual ArticleOccurrence CreateOccurrence(DBItem oItem, Article oOccursIn, Domain.EquipmentListType oListType)
		{
			SubArticleOccurrence oArticleOccurrence;
			oArticleOccurrence = new SubArticleOccurrence(oItem, oOccursIn, oListType, oProject);

			oArticleOccurrence.IsNew = true;
			oArticleOccurrence.Editable = true;
			oArticleOccurrence.QuantityCalculate = true;
			return oArticleOccurrence;
		}

		/// <summary>
		/// Removes only rows whose article_id is this article, so images shown as inherited from
		/// parents stay in place.
		/// </summary>
		public virtual bool DeleteImages()
		{
			SQLQuery oSQL;
			bool lSuccess;
			oSQL = new SQLQuery(oProject.Connection, "DELETE FROM article_image WHERE article_id = ?", new __Array(new __Usual[] { this.ID }), false);
			lSuccess = oSQL.Success;
			oSQL.Close();

			return lSuccess;
		}

		public virtual string NS3420SubText
		{
			get
			{
				return cNS3420SubText;
			}
			set
			{
				if (!Functions.StrEquals(value, cNS3420SubText))
				{
					cNS3420SubText = value;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Reads the user and time of the latest log_article entry, and refreshes oPriceDate. When
		/// no log entry exists, the formatted time is empty, so the creation time and creator stand
		/// in. oChangedDateTime is the baseline that TabWindowUpdatedByOtherUser compares against.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override void GetLastChanged(params __Usual[] a)
		{
			SQLQuery oSQL;

			oSQL = new SQLQuery(oProject.Connection, "SELECT article_id, price_date, " +
												"   (SELECT username FROM log_article WHERE article_id=a.article_id ORDER BY time DESC LIMIT 1) AS username, " +
												"   (SELECT time FROM log_article WHERE article_id=a.article_id ORDER BY time DESC LIMIT 1) AS time" +
												" FROM article a WHERE article_id=?", new __Array(new __Usual[] { nID }), false);
			if (!oSQL.Success || oSQL.EOF)
			{
				oSQL.Close();
			}
			else
			{
				oChangedDateTime = oSQL.FieldGetDateTimeByName("time");
				cChanged = Functions.FormatDateTimeString(oChangedDateTime);
				cChangedBy = Functions.FromDBToString(oSQL.FieldGetByName("username"));
				oPriceDate = oSQL.FieldGetDateTimeByName("price_date");
				oSQL.Close();
				if (Empty(cChanged))
				{
					if (!Empty(cCreated))
					{
						oChangedDateTime = DateTime.Parse(cCreated);
					}
					cChanged = cCreated;
					cChangedBy = cCreatedBy;
				}
			}
		}

		public virtual bool HasIFCData
		{
			get
			{
				return lToBeDrawn;
			}
			set
			{
				lHasIFCData = value;
			}
		}

		public virtual __Array IfcElementTypes
		{
			get
			{
				return aIfcElementTypes;
			}
			set
			{
				aIfcElementTypes = value;
			}
		}

		/// <summary>
		/// Rows come from purchase_occurrence, called with three arguments when a list type is
		/// given and with two otherwise. aParams holds those function arguments followed by nID for
		/// the WHERE clause, for example [tender group, list type id, project number, nID]. Each
		/// row builds a Room and a RoomArticleOccurrence whose list type is looked up by
		/// equipment_list_type_id.
		/// </summary>
		public virtual __Array OccurrencesInRoom(int nTenderGroupID, Domain.EquipmentListType oListType)
		{
			string cSQL;
			SQLQuery oSQL;
			RoomArticleOccurrence oRoomArticle;
			Room oRoom;
			__Array aOccurrences;
			string cCase;
			__Array aParams;

			cCase = "";

			if (oListType != null)
			{
				cCase = "purchase_occurrence('tender-group',?,?,?)";
				aParams = new __Array(new __Usual[] { nTenderGroupID, oListType.Id, oProject.Number, nID });
			}
			else
			{
				cCase = "purchase_occurrence('tender-group',?,?)";
				aParams = new __Array(new __Usual[] { nTenderGroupID, oProject.Number, nID });
			}

			cSQL = "SELECT r.id, r.name, r.room_func_no, r.arcitect_no, r.description, oa.article_id AS oa_id, ps.id as ps_id, ps.*, a.responsibility, sub_parent.article_func_no as sub_parent_article_func_no, tender.locked as tender_lock, swapped_article.article_func_no as swapped_article_func_no, ret.type as equipment_type_code, occ.category_id AS equipment_list_category_id, occ.article_sub_category_id as article_sub_category_id, occ.classification_number as occ_classification_number FROM " + cCase + " ps ";
			cSQL += "JOIN room r ON (r.id = ps.room_id) ";
			cSQL += "LEFT JOIN article a USING (article_id) ";
			cSQL += "LEFT JOIN room_equipment_type ret ON (r.id=ret.room_id AND ps.equipment_list_type_id=ret.equipment_list_type_id) ";
			cSQL += "LEFT JOIN occurrence occ ON (ps.id = occ.occurrence_id) ";
			cSQL += "LEFT JOIN tender ON ps.tender_id=tender.tender_id ";
			cSQL += "LEFT JOIN (SELECT DISTINCT article_id, tender_id FROM offered_article) as oa ON (ps.article_id=oa.article_id AND oa.tender_id=ps.tender_id)  ";
			cSQL += "LEFT JOIN article sub_parent ON (ps.sub_article_parent_id = sub_parent.article_id) ";
			cSQL += "LEFT JOIN article swapped_article ON (ps.original_article_id = swapped_article.article_id) ";
			cSQL += "WHERE ps.article_id = ? ";
			cSQL += "ORDER BY r.room_func_no ";

			oSQL = new SQLQuery(oProject.Connection, cSQL, aParams);
			if (oSQL.Success)
			{
				aOccurrences = new __Array(new __Usual[0]);
				while (!oSQL.EOF)
				{
					oRoom = new Room((int)oSQL.FieldGetByName("id"), oProject, oSQL, false);
					oRoom.Name = Functions.FromDBToString(oSQL.FieldGetByName("name"));
					oRoom.RoomFunctionNumber = Functions.FromDBToString(oSQL.FieldGetByName("room_func_no"));
					oRoom.ArcitectNumber = Functions.FromDBToString(oSQL.FieldGetByName("arcitect_no"));
					oRoom.Description = Functions.FromDBToString(oSQL.FieldGetByName("description"));

					oRoomArticle = new RoomArticleOccurrence(this, oRoom, oProject.RoomPreferencesManager.EquipmentListTypeByID(oSQL.FieldGetIntByName("equipment_list_type_id")), oProject);
					oRoomArticle.Load(oSQL);

					// Status 2 is raised to 3 when offered_article has a row for this article in
					// the occurrence's tender.
					if (oRoomArticle.StatusIndex == 2 && oSQL.FieldGetByName("oa_id") != __Usual._NIL)
					{
						oRoomArticle.StatusIndex = 3;
					}

					// Rows that are still at status 2 and have no quantity_id are left out of the
					// result.
					if (oSQL.FieldGetByName("quantity_id") == __Usual._NIL && oRoomArticle.StatusIndex == 2)
					{
						oSQL.Skip(1);
						continue;
					}

					AAdd(aOccurrences, __Usual.op_Implicit(oRoomArticle));
					oSQL.Skip(1);
				}
				oSQL.Close();
				return aOccurrences;
			}
			else
			{
				oSQL.Close();
				return new __Array(new __Usual[0]);
			}
		}

		/// <summary>
		/// Editable starts true. With lLoad set and a null query, Load runs its own query by id;
		/// with a query, it reads that query's current row.
		/// </summary>
		public Article(int nId, Project oProject, SQLQuery oQuery, bool lLoad)
			: base(nId, oProject)
		{
			this.Editable = true;
			if (lLoad)
			{
				this.Load(oQuery);
			}
		}

		/// <summary>
		/// String fields start as empty strings, so setter comparisons and Save see "" rather than
		/// null before any load.
		/// </summary>
		protected string cArticleNumber = "";
		protected string cChildNumber = "";
		protected string cPriceComment = "";
		protected string cPriceReference = "";
		protected string cResponsibility = "";
		protected string cBudgetGroup = "";
		protected string cNKKNGroup = "";
		protected string cNKKNGroupID = "";
		protected string cTenderLevel = "";
		protected string cNote = "";
		protected string cNKKNDescription = "";
		protected string cBimID = "";
		protected string cNS3420Code = "";
		protected string cNS3420Text = "";
		protected string cNS3420SubText = "";
		protected string cNS3420Version = "";
		protected int nArticleFuncLevelID;
		protected int nTenderLevelID;
		protected int nParentId;
		/// <summary>
		/// Filled lazily by the ParentArticle getter from nParentId.
		/// </summary>
		protected Article oParentArticle;
		protected double nPrice;
		protected bool lBIP;
		protected bool lToBeDrawn;
		protected bool lHasIFCData;
		protected bool lHasDocs;
		protected DateTime oPriceDate;
		/// <summary>
		/// Cache for Placement; it stays null until the first successful placement query.
		/// </summary>
		protected __Array aPlacement;
		protected int nNS3420PostNo;
		protected __Array aIfcElementTypes;
		protected OfferedArticle oOfferedArticle;
		/// <summary>
		/// Time of the last logged change as read by GetLastChanged; used as the baseline for
		/// detecting another user's later edits.
		/// </summary>
		protected DateTime oChangedDateTime;

		/// <summary>
		/// Leaves every field at its default until Load or LoadFromFuncNo is called.
		/// </summary>
		public Article(int nId, Project oProject)
			: base(nId, oProject)
		{
			this.Editable = true;
		}

		public virtual string Note
		{
			get
			{
				return cNote;
			}
			set
			{
				if (!Functions.StrEquals(cNote, value))
				{
					lHasChanged = true;
					cNote = value;
				}
			}
		}

		/// <summary>
		/// The number is trimmed, and an empty number returns false without a query. Exactly one
		/// matching row is required; zero or several rows return false and leave the object as it
		/// was. On success, nID is taken from the row before Load reads the same row, and the
		/// object is then marked clean and not new.
		/// </summary>
		public virtual bool LoadFromFuncNo(string cFuncNo)
		{
			SQLQuery oSQL;

			cFuncNo = AllTrim(cFuncNo);

			if (cFuncNo.Length == 0)
			{
				return false;
			}

			bool lSuccess;

			oSQL = new SQLQuery(oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code WHERE article_func_no=?", new __Array(new __Usual[] { cFuncNo }));

			if (!oSQL.Success)
			{
				oSQL.Close();
				return false;
			}

			if (oSQL.RowCount != 1)
			{
				oSQL.Close();
				return false;
			}

			this.nID = (int)oSQL.FieldGetByName("article_id");
			lSuccess = this.Load(oSQL);
			this.lHasChanged = false;
			this.lNew = false;

			oSQL.Close();

			return lSuccess;
		}

		/// <summary>
		/// Every existing image of this article is moved one position back in the database at once,
		/// and the new picture gets position 1. The shift is written whether or not the returned
		/// picture is saved later.
		/// </summary>
		public virtual DBItemPicture NewImageObjectInFront
		{
			get
			{
				DBItemPicture oPicture;
				oPicture = this.NewImageObject;
				oPicture.Position = 1;

				SQLQuery oSQL;
				oSQL = new SQLQuery(oProject.Connection, "UPDATE article_image SET position = position + 1 WHERE article_id = ?", new __Array(new __Usual[] { this.ID }), false);
				oSQL.Close();

				return oPicture;
			}
		}

		public virtual string NKKNGroup
		{
			get
			{
				return cNKKNGroup;
			}
		}

		public virtual string NS3420Version
		{
			get
			{
				return cNS3420Version;
			}
			set
			{
				if (!Functions.StrEquals(value, cNS3420Version))
				{
					cNS3420Version = value;
					lHasChanged = true;
				}
			}
		}

		public virtual int NS3420PostNo
		{
			get
			{
				return nNS3420PostNo;
			}
			set
			{
				if (nNS3420PostNo != value)
				{
					nNS3420PostNo = value;
					lHasChanged = true;
				}
			}
		}

		public virtual string NS3420Text
		{
			get
			{
				return cNS3420Text;
			}
			set
			{
				if (!Functions.StrEquals(value, cNS3420Text))
				{
					cNS3420Text = value;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Runs a fresh GetOccurrences query without extra columns on each access.
		/// </summary>
		public override __Array Occurrences
		{
			get
			{
				return this.GetOccurrences(null);
			}
		}

		public virtual string PriceComment
		{
			get
			{
				return cPriceComment;
			}
			set
			{
				if (!Functions.StrEquals(cPriceComment, value))
				{
					lHasChanged = true;
					cPriceComment = value;
				}
			}
		}

		public virtual string PriceReference
		{
			get
			{
				return cPriceReference;
			}
			set
			{
				if (!Functions.StrEquals(cPriceReference, value))
				{
					lHasChanged = true;
					cPriceReference = value;
				}
			}
		}

		/// <summary>
		/// Editable is recomputed here because edit rights depend on the responsibility value.
		/// </summary>
		public virtual string Responsibility
		{
			get
			{
				return cResponsibility;
			}
			set
			{
				if (cResponsibility != value)
				{
					lHasChanged = true;
					cResponsibility = value;
					this.Editable = oProject.User.HasResponsibilityPermission(cResponsibility, 1);
				}
			}
		}

		/// <summary>
		/// Only one branch runs: delete when lDeleted, insert when lNew, update when lHasChanged;
		/// with none set, no query is sent. The three flags are reset only on paths that reach the
		/// end, so a failed insert or update keeps its flags for another attempt.
		/// </summary>
		public override bool Save()
		{
			string cSQL = "";
			SQLQuery oSQL;
			bool lSuccess = true;

			__Array aParams, aParamsTypes;
			string cInsertItems, cInsertItemValues;

			// This should remain the same order as the table's order except for the article_id, if CREATING A NEW ARTICLE THERE SHOULD BE NO CHANGES... IN THE FRONTPAGE
			// OR THE 'FULL' ASPECTS OF THE GALTENIX WILL NOT BE UPDATED!!! (the value will be updated in DB, but not in GUI)
			// !! ONLY ADD AT THE TABLE END
			// If another table is used to retrieve the article, they might also be out of sync
			cInsertItems = "(tender_id, name, price, price_comment, price_reference, responsibility, budget_group, bip, nkkn_group, spesification_note, to_be_drawn, ns3420_code, ns3420_text, ns3420_revision, ns3420_sub_text, ns3420_runno, level_id, bim_id, parent_id, child_number)";
			aParams = new __Array(new __Usual[] { nTenderLevelID, cName, Price, PriceComment, PriceReference, Responsibility, cBudgetGroup, lBIP, cNKKNGroupID, cNote, lToBeDrawn, cNS3420Code, cNS3420Text, cNS3420Version, cNS3420SubText, nNS3420PostNo, nArticleFuncLevelID, cBimID, nParentId, cChildNumber });
			aParamsTypes = new __Array(new __Usual[] { true, true, false, true, true, true, true, true, true, true, false, true, true, true, true, true, false, true, true, true }); // FALSE means that NULL is a valid option, TRUE means that NULL is not a valid option and will be translated to a empty string if TRUE

			// Builds one placeholder per entry of aParamsTypes. Twenty entries give nineteen "?, "
			// plus a final "?". cInsertItems, aParams and aParamsTypes must keep the same length
			// and order.
			cInsertItemValues = "(" + string.Concat(Enumerable.Repeat("?, ", (int)ALen(aParamsTypes) - 1)) + "?)";

			if (lDeleted)
			{
				cSQL = "DELETE FROM article WHERE article_id=?";
				oSQL = new SQLQuery(oProject.Connection, cSQL, new __Array(new __Usual[] { nID }));
				lSuccess = oSQL.Success;
				oSQL.Close();

				// A failed delete clears lDeleted so the object is no longer treated as pending
				// deletion.
				if (!lSuccess)
				{
					lDeleted = false;
					return false;
				}
			}
			else if (lNew)
			{
				// The database assigns article_id, article_func_no and child_number, so they are
				// read back from RETURNING.
				cSQL = String.Format("INSERT INTO article {0} VALUES {1} RETURNING article_id, article_func_no, child_number", cInsertItems, cInsertItemValues);
				// Spesification note is ONLY editable when !Editable, thus it is valid to return note, otherwise it will return the old value, REMEMBER to add cNote manually in the insert in no new article
				oSQL = new SQLQuery(oProject.Connection, cSQL, aParams, aParamsTypes);
				if (!oSQL.Success)
				{
					oSQL.Close();
					return false;
				}

				nID = (int)oSQL.FieldGetByName("article_id");
				cArticleNumber = Functions.FromDBToString(oSQL.FieldGetByName("article_func_no"));
				cChildNumber = Functions.FromDBToString(oSQL.FieldGetByName("child_number"));

				oSQL.Close();
				this.GetLastChanged();
			}
			else if (lHasChanged)
			{
				// Without edit rights, the column list, values and types are replaced so that only
				// spesification_note is written.
				if (!this.Editable) // Update spesification note if no write permissions
				{
					cInsertItems = "spesification_note";
					aParams = new __Array(new __Usual[] { cNote });
					aParamsTypes = new __Array(new __Usual[] { true });

					cInsertItemValues = "?";
				}

				// The full update uses the row form SET (a, b, ...) = (?, ..., ?). The article id
				// is appended as the last parameter, with type false.
				cSQL = String.Format("UPDATE article SET {0} = {1} WHERE article_id = ? RETURNING article_func_no, child_number", cInsertItems, cInsertItemValues);
				AAdd(aParams, ID);
				AAdd(aParamsTypes, false);

				oSQL = new SQLQuery(oProject.Connection, cSQL, aParams, aParamsTypes);
				if (!oSQL.Success)
				{
					oSQL.Close();
					return false;
				}

				if (!oSQL.EOF)
				{
					cArticleNumber = Functions.FromDBToString(oSQL.FieldGetByName("article_func_no"));
					cChildNumber = Functions.FromDBToString(oSQL.FieldGetByName("child_number"));
				}

				oSQL.Close();
				this.GetLastChanged();
			}

			lNew = false;
			lHasChanged = false;
			lDeleted = false;
			return true;
		}

		/// <summary>
		/// Returns the user of the latest log_article entry when its time is later than
		/// oChangedDateTime; otherwise it returns an empty string. With no log row, dTime stays at
		/// its default and the result is empty. A failed query also returns empty.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override string TabWindowUpdatedByOtherUser(params __Usual[] a)
		{
			SQLQuery oSQL;
			string cUsername = "";

			oSQL = new SQLQuery(this.Project.Connection, "SELECT username, time FROM log_article WHERE article_id = ? ORDER BY time DESC LIMIT 1", new __Array(new __Usual[] { nID }));
			DateTime dTime = default(DateTime);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return String.Empty;
			}
			else
			{
				cUsername = "";
				if (!oSQL.EOF)
				{
					dTime = oSQL.FieldGetDateTimeByName("time");
					cUsername = Functions.FromDBToString(oSQL.FieldGetByName("username"));
				}
				oSQL.Close();

				if (dTime > this.oChangedDateTime)
				{
					return cUsername;
				}
				else
				{
					return String.Empty;
				}
			}
		}

		public virtual int TenderLevel
		{
			get
			{
				return nTenderLevelID;
			}
			set
			{
				if (nTenderLevelID != value)
				{
					lHasChanged = true;
					nTenderLevelID = value;
				}
			}
		}

		public virtual bool ToBeDrawn
		{
			get
			{
				return lToBeDrawn;
			}
			set
			{
				if (lToBeDrawn != value)
				{
					lHasChanged = true;
					lToBeDrawn = value;
				}
			}
		}

		public virtual string ToBeDrawnText
		{
			get
			{
				if (lToBeDrawn)
				{
					return Language.GetLang("LANG_YES");
				}
				else
				{
					return Language.GetLang("LANG_ANSWER_NO");
				}
			}
		}

		public virtual string ChildNumber
		{
			get
			{
				return cChildNumber;
			}
			set
			{
				if (cChildNumber != value)
				{
					lHasChanged = true;
					cChildNumber = value;
				}
			}
		}

		/// <summary>
		/// Counts article rows whose parent_id is this article, with a new query on every read; a
		/// failed query gives 0.
		/// </summary>
		public virtual int ChildArticlesCount
		{
			get
			{
				SQLQuery oSQL;
				int nChildrenCount = 0;
				oSQL = new SQLQuery(oProject.Connection, "SELECT count(*) AS children_count FROM article WHERE parent_id = ?", new __Array(new __Usual[] { ID }), false);
				if (oSQL.Success)
				{
					nChildrenCount = oSQL.FieldGetIntByName("children_count");
				}
				oSQL.Close();

				return nChildrenCount;
			}
		}

		/// <summary>
		/// The getter returns null when nParentId is 0, and otherwise loads the parent once and
		/// caches it. The setter clears the parent on null, but only marks a change when a parent
		/// existed. Setting a parent with a different id stores it and empties the child number, so
		/// Save sends that empty value and takes whatever child_number the database returns.
		/// </summary>
		public virtual Article ParentArticle
		{
			get
			{
				if (Empty(nParentId))
				{
					return null;
				}
				if (Empty(__Usual.op_Implicit(oParentArticle)))
				{
					oParentArticle = new Article(nParentId, oProject, null, true);
				}
				return oParentArticle;
			}
			set
			{
				if (Empty(__Usual.op_Implicit(value)))
				{
					if (nParentId != 0)
					{
						nParentId = 0;
						oParentArticle = null;
						cChildNumber = string.Empty;
						lHasChanged = true;
					}
				}
				else if (!Empty(__Usual.op_Implicit(value)) && nParentId != value.ID)
				{
					nParentId = value.ID;
					oParentArticle = value;
					cChildNumber = string.Empty;
					lHasChanged = true;
				}
			}
		}
	}
}
