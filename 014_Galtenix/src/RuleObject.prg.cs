/*
 * Holds one rule that links an RFP field to an article field through an operator, a severity and a
 * count-down flag, and renders that rule as localized text. The constructor either loads an
 * existing rule from rfp_article_constraint by ID, when no RFP field is passed, or takes every
 * value from its arguments. Evaluate and EvaluateRevert choose language keys by the pair of field
 * types and join the lines with CRLF. Save writes the rule as a new row. Field objects come from
 * the project's RFP window cache and from the application's article type window cache.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ServiceModel.Description;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Vo.Library;
using Infrastructure;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RuleObject {
	/// <summary>
	/// Together with oArticleField, the Type of this field chooses the text branch in Evaluate and
	/// EvaluateRevert.
	/// </summary>
	protected Domain.DynGui.FieldCache oRFPField;
	protected Domain.DynGui.FieldCache oArticleField;
	/// <summary>
	/// The operator appears in the text only for bool pairs without count-down and for number
	/// pairs.
	/// </summary>
	protected string cOperator;
	protected int nSeverity;
	/// <summary>
	/// Assigned only on the database path of the constructor, and Save does not include it in its
	/// INSERT.
	/// </summary>
	protected int nID;
	/// <summary>
	/// For a bool RFP field, this flag picks between the EVALUATE1 and EVALUATE3 texts, or it
	/// decides whether any text is produced at all.
	/// </summary>
	protected bool lCountDown;
	/// <summary>
	/// Assigned false only on the database path, so on the argument path it keeps its default of
	/// false.
	/// </summary>
	protected bool lsIsNew;

	// Resharper disable once InconsistentNaming
	protected Project oProject;

	public virtual Domain.DynGui.FieldCache ArticleField
{
	get
{
	var result = oArticleField;
	return result;
}
}

	/// <summary>
	/// Arguments are positional in the attribute's order, and missing trailing ones become NIL. An
	/// empty oRFPField selects the database path, which uses only nID and oProject from the
	/// arguments.
	/// </summary>
	[ClipperCallingConvention(new string[] { "nID", "oProject", "oRFPField", "oArticleField", "cOperator", "nSeverity", "lCountDown" })]
	public RuleObject(params __Usual[] args)
{
	var nID = args.Length > 0 ? args[0] : __Usual._NIL;
	var oProject = args.Length > 1 ? args[1] : __Usual._NIL;
	var oRFPField = args.Length > 2 ? args[2] : __Usual._NIL;
	var oArticleField = args.Length > 3 ? args[3] : __Usual._NIL;
	var cOperator = args.Length > 4 ? args[4] : __Usual._NIL;
	var nSeverity = args.Length > 5 ? args[5] : __Usual._NIL;
	var lCountDown = args.Length > 6 ? args[6] : __Usual._NIL;

	var oSQLlQuery = (SQLQuery) null;

	this.cOperator = "";
	this.oProject = (Project)__Usual.ToObject(oProject);
	if (VulcanRTFuncs.Functions.Empty(oRFPField))
	{

		//  We now have a constraint ID to be retrieved and in VO format we will
		//  continue with it this way for now

		this.nID = (int)nID;
		// The CASE has %1 and %2 filled with the localized yes and no texts, so lang_count_down
		// comes back as display text. The ID is bound to the single ? placeholder.
		oSQLlQuery = new SQLQuery(((ProjectBase)this.oProject).Connection,
			          Library.Functions.StringMergeArray("SELECT get_rfp_field_name(rfp_flag_no, rfp_group_no, rfp_group_element_no, rfp_field_no) as rfp_field, get_article_field_name(article_flag_no, article_group_no, article_group_element_no, article_field_no) as article_field, (CASE WHEN count_down=TRUE THEN '%1' ELSE '%2' END) AS lang_count_down, c.*, r.type as rfp_field_type, a.type as article_type FROM rfp_article_constraint c, rfp_field r, article_field a WHERE r.flag_no=rfp_flag_no AND r.group_no=rfp_group_no AND r.group_element_no=rfp_group_element_no AND r.field_no=rfp_field_no AND r.flag_no=rfp_flag_no AND r.group_no=rfp_group_no AND r.group_element_no=rfp_group_element_no AND r.field_no=rfp_field_no AND a.flag_no=article_flag_no AND a.group_no=article_group_no AND a.group_element_no=article_group_element_no AND a.field_no=article_field_no AND id=?",
				          new __Array(Torvoza.Galtenix.Language.Language.GetLang("LANG_YES"),
					          Torvoza.Galtenix.Language.Language.GetLang("LANG_ANSWER_NO"))), new __Array(nID),
			          false);
		// The query is closed before throwing, so a failed lookup leaves no open query and no
		// object is returned.
		if (!oSQLlQuery.Success)
		{
			oSQLlQuery.Close();
			throw new ApplicationException("Error in query - unable to start rule object");
		}

		// Each cache is looked up by the four key columns of its side of the rule, with each
		// column cast to string.
		this.oRFPField = this.oProject.RFPWindowCache.GetField((string)oSQLlQuery.FieldGetByName("rfp_flag_no"),
			(string)oSQLlQuery.FieldGetByName("rfp_group_no"), (string)oSQLlQuery.FieldGetByName("rfp_group_element_no"),
			(string)oSQLlQuery.FieldGetByName("rfp_field_no"));
		this.oArticleField = ((BaseAppData)this.oProject.VOAppData).ArticleTypeWindowCache.GetField(
			(string)oSQLlQuery.FieldGetByName("article_flag_no"), (string)oSQLlQuery.FieldGetByName("article_group_no"),
			(string)oSQLlQuery.FieldGetByName("article_group_element_no"), (string)oSQLlQuery.FieldGetByName("article_field_no"));
		this.cOperator = Library.Functions.FromDBToString(oSQLlQuery.FieldGetByName("operator"));
		// Severity is cast straight to int, while operator and count_down go through the FromDB
		// conversion helpers.
		this.nSeverity = (int)oSQLlQuery.FieldGetByName("severity");
		this.lCountDown = Library.Functions.FromDBToLogic(oSQLlQuery.FieldGetByName("count_down"));
		this.lsIsNew = false;
		this.oProject = (Project)__Usual.ToObject(oProject);
		oSQLlQuery.Close();
		return;

	}

	// On this path each value is cast from its __Usual as passed, and nID is not stored, so it
	// keeps 0.
	this.oArticleField = (Domain.DynGui.FieldCache)__Usual.ToObject(oArticleField);
	this.oRFPField = (Domain.DynGui.FieldCache)__Usual.ToObject(oRFPField);
	this.cOperator = (string)cOperator;
	this.nSeverity = (int)nSeverity;
	this.lCountDown = (bool)lCountDown;
	this.oProject = (Project)__Usual.ToObject(oProject);
	return;
}

	/// <summary>
	/// Builds a multi-line localized description, choosing keys first by the article field type and
	/// then by the RFP field type. Any combination not handled, such as a number article field with
	/// a bool RFP field, returns an empty string. The arguments are ignored.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual string Evaluate(params __Usual[] args)
{
	string result;
	var cText = "";

	// e.g. pstd/drafting/size must be = 30

	// if RFP field or article field is empty - return empty string
	if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oRFPField)) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oArticleField)))
	{
		result = "";
		return result;
	}

	// For example, a bool article field with a bool RFP field and lCountDown true gives EVALUATE1,
	// the article group name, EVALUATE4 and EVALUATE2 run together on one line, and then the RFP
	// group name.
	if (this.oArticleField.Type == FieldDataType.Bool)
	{
		if (this.oRFPField.Type == FieldDataType.Bool)
		{
			if (this.lCountDown)
			{
				cText = Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE1") + "\r\n" + this.oArticleField.FieldGroupName +
				        "\r\n" +
				        Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE4") + Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE2") + "\r\n" +
				        this.oRFPField.FieldGroupName;
			}
			else
			{
				cText = Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE3") + "\r\n" + this.oArticleField.FieldGroupName + "\r\n" +
				        Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE6") + " " +
				        this.cOperator + "\r\n" + this.oRFPField.FieldGroupName;
			}
		}
		else if (this.oRFPField.Type == FieldDataType.Radio)
		{
			// Here the article group name and EVALUATE10 share one line with no separator, and the
			// RFP line ends with ": " and the yes text.
			cText = Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE5") + "\r\n" + this.oArticleField.FieldGroupName + "" +
			        Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE10") + "\r\n" +
			        Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE9") + "\r\n" +
			        this.oRFPField.FieldGroupName + ": " + Torvoza.Galtenix.Language.Language.GetLang("LANG_YES");
		}
	}
	else if (this.oArticleField.Type == FieldDataType.Radio)
	{
		if (this.oRFPField.Type == FieldDataType.Bool)
		{
			// Only the count-down case produces text, so without it the result stays empty.
			if (this.lCountDown)
				cText = Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE1") + "\r\n" + this.oArticleField.FieldGroupName + ":" +
				        Torvoza.Galtenix.Language.Language.GetLang("LANG_YES") +
				        "\r\n" + Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE2") + "\r\n" + this.oRFPField.FieldGroupName;
		}
		else if (this.oRFPField.Type == FieldDataType.Radio)
		{
			cText = Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE5") + "\r\n" + this.oArticleField.FieldGroupName + ":" +
			        Torvoza.Galtenix.Language.Language.GetLang("LANG_YES") + "\r\n" +
			        Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE9") + "\r\n" + this.oRFPField.FieldGroupName + ": " +
			        Torvoza.Galtenix.Language.Language.GetLang("LANG_YES");
		}
	}
	else if (this.oArticleField.Type == FieldDataType.Number)
	{
		// A number pair uses the same layout as a bool pair without count-down: EVALUATE3, then
		// EVALUATE6, a space and the operator.
		if (this.oRFPField.Type == FieldDataType.Number)
		{
			cText = Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE3") + "\r\n" + this.oArticleField.FieldGroupName + "\r\n" +
			        Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE6") + " " +
			        this.cOperator + "\r\n" + this.oRFPField.FieldGroupName;
		}
	}
	result = cText;

	return result;
}

	/// <summary>
	/// Uses the same branching and empty-result rules as Evaluate, with swapped texts: EVALUATE21
	/// in place of 2, EVALUATE22 in place of 6, EVALUATE23 in place of 5, and the no text in place
	/// of yes after RFP names.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual string EvaluateRevert(params __Usual[] args)
{
	string result;
	var cText = "";

	// e.g. pstd/drafting/size must be = 30

	// if RFP field or article field is empty - return empty string
	if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oRFPField)) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oArticleField)))
	{
		result = "";
		return result;
	}

	if (this.oArticleField.Type == FieldDataType.Bool)
	{
		if (this.oRFPField.Type == FieldDataType.Bool)
		{
			if (this.lCountDown)
			{
				cText = Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE1") + "\r\n" + this.oArticleField.FieldGroupName +
				        "\r\n" +
				        Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE4") + Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE21") + "\r\n" +
				        this.oRFPField.FieldGroupName;
			}
			else
			{
				cText = Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE3") + "\r\n" + this.oArticleField.FieldGroupName + "\r\n" +
				        Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE22") + " " +
				        this.cOperator + "\r\n" + this.oRFPField.FieldGroupName;
			}
		}
		else if (this.oRFPField.Type == FieldDataType.Radio)
		{
			cText = Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE23") + "\r\n" + this.oArticleField.FieldGroupName + "" +
			        Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE10") + "\r\n" +
			        Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE9") + "\r\n" +
			        this.oRFPField.FieldGroupName + ": " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ANSWER_NO");
		}
	}
	else if (this.oArticleField.Type == FieldDataType.Radio)
	{
		if (this.oRFPField.Type == FieldDataType.Bool)
		{
			if (this.lCountDown)
				cText = Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE1") + "\r\n" + this.oArticleField.FieldGroupName +
				        Torvoza.Galtenix.Language.Language.GetLang("LANG_YES") +
				        "\r\n" + Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE21") + "\r\n" + this.oRFPField.FieldGroupName;
		}
		else if (this.oRFPField.Type == FieldDataType.Radio)
		{
			// The article group name and the yes text are also joined without a colon here, while
			// the RFP line ends with ": " and the no text.
			cText = Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE23") + "\r\n" + this.oArticleField.FieldGroupName +
			        Torvoza.Galtenix.Language.Language.GetLang("LANG_YES") + "\r\n" +
			        Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE9") + "\r\n" + this.oRFPField.FieldGroupName + ": " +
			        Torvoza.Galtenix.Language.Language.GetLang("LANG_ANSWER_NO");
		}
	}
	else if (this.oArticleField.Type == FieldDataType.Number)
	{
		if (this.oRFPField.Type == FieldDataType.Number)
		{
			cText = Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE3") + "\r\n" + this.oArticleField.FieldGroupName + "\r\n" +
			        Torvoza.Galtenix.Language.Language.GetLang("LANG_RULE_EVALUATE22") + " " +
			        this.cOperator + "\r\n" + this.oRFPField.FieldGroupName;
		}
	}
	result = cText;

	return result;
}

	public virtual Domain.DynGui.FieldCache RFPField
{
	get
{
	var result = this.oRFPField;
	return result;
}
}

	/// <summary>
	/// Each call inserts a new row. The keys come from each field's flag, group, group element and
	/// field numbers, and the eleven values follow the column list in order.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void Save(params __Usual[] args)
{
	var oSQLlQuery = (SQLQuery) null;

	// The second array holds one flag per value, and only the tenth, the operator, is set true.
	oSQLlQuery = new SQLQuery(((ProjectBase)this.oProject).Connection,
		"INSERT INTO rfp_article_constraint (rfp_flag_no, rfp_group_no, rfp_group_element_no, rfp_field_no, article_flag_no, article_group_no, article_group_element_no, article_field_no, count_down, operator, severity) VALUES (?,?,?,?,?,?,?,?,?,?,?) ",
		new __Array(this.oRFPField.GroupElement.Group.Flag.FlagNo, this.oRFPField.GroupElement.Group.GroupNo,
			this.oRFPField.GroupElement.GroupElementNo, this.oRFPField.FieldNo,
			this.oArticleField.GroupElement.Group.Flag.FlagNo, this.oArticleField.GroupElement.Group.GroupNo,
			this.oArticleField.GroupElement.GroupElementNo, this.oArticleField.FieldNo, this.lCountDown, this.cOperator,
			this.nSeverity), new __Array(false, false, false, false, false, false, false, false, false, true, false));
	// On failure the query is closed before the exception is thrown.
	if (!oSQLlQuery.Success)
	{
		oSQLlQuery.Close();
		throw new ApplicationException("Error in query - unable to save rule object");
	}
	oSQLlQuery.Close();
	return;


}


}
