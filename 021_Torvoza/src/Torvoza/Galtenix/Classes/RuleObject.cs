/*
 * Models one rule that ties an RFP field to an article field through an operator, a severity and a
 * count-down flag. The constructor either loads the rule by id from rfp_article_constraint, when
 * no RFP field is passed, or takes every value from its arguments. Evaluate and EvaluateRevert
 * read the same state and build a multi-line localized sentence from the two field types. Save
 * writes the state back through the connection of the project given at construction.
 */
using System;
using Torvoza.Galtenix.Library;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Vo = Vulcan.VO;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Domain.DynGui;
using Infrastructure;
using Languages;

namespace Torvoza.Galtenix.Classes
{
    using Language = Languages.Language;
    /// <summary>
    /// Both field references are FieldCache objects taken from caches owned by the project.
    /// Evaluate, EvaluateRevert and Save all assume these references are set.
    /// </summary>
    public class RuleObject
    {
        /// <summary>
        /// RFP side of the rule. When it is empty, Evaluate and EvaluateRevert return "".
        /// </summary>
        protected FieldCache oRFPField;
        protected FieldCache oArticleField;
        protected string cOperator = "";
        protected int nSeverity;
        protected int nID;
        protected bool lCountDown;
        /// <summary>
        /// Set to false only on the load-by-id path. The argument path leaves it at its default.
        /// </summary>
        protected bool lsIsNew;

        protected Project oProject;

        public virtual FieldCache ArticleField
        {
            get
            {
                return oArticleField;
            }
        }

        /// <summary>
        /// The arguments are positional in the listed order. Any argument beyond the supplied count
        /// becomes an empty __Usual, so a call with only nID and oProject takes the load-by-id
        /// path.
        /// </summary>
        [ClipperCallingConvention(new string[] { "nID", "oProject", "oRFPField", "oArticleField", "cOperator", "nSeverity", "lCountDown" })]
        public RuleObject(params __Usual[] args)
        {
            __Usual uID = (args != null && args.Length > 0 ? args[0] : default(__Usual));
            __Usual uProject = (args != null && args.Length > 1 ? args[1] : default(__Usual));
            __Usual uRFPField = (args != null && args.Length > 2 ? args[2] : default(__Usual));
            __Usual uArticleField = (args != null && args.Length > 3 ? args[3] : default(__Usual));
            __Usual uOperator = (args != null && args.Length > 4 ? args[4] : default(__Usual));
            __Usual uSeverity = (args != null && args.Length > 5 ? args[5] : default(__Usual));
            __Usual uCountDown = (args != null && args.Length > 6 ? args[6] : default(__Usual));

            cOperator = "";
            oProject = (Project)__Usual.ToObject(uProject);

            // An empty RFP field argument selects loading from the database. Any other value means
            // that the caller has supplied all rule values directly.
            if (VulcanRTFuncs.Functions.Empty(uRFPField))
            {
                nID = (int)uID;
                // The %1 and %2 markers are passed to StringMergeArray together with the localized
                // yes and answer-no texts, which become the lang_count_down column. The single ?
                // is bound to uID.
                SQLQuery oQuery = new SQLQuery(oProject.Connection, Functions.StringMergeArray(
                    @"SELECT get_rfp_field_name(rfp_flag_no, rfp_group_no, rfp_group_element_no, rfp_field_no) as rfp_field, get_article_field_name(article_flag_no, article_group_no, article_group_element_no, article_field_no) as article_field, (CASE WHEN count_down=TRUE THEN '%1' ELSE '%2' END) AS lang_count_down, c.*, r.type as rfp_field_type, a.type as article_type FROM rfp_article_constraint c, rfp_field r, article_field a WHERE " +
                    @"r.flag_no=rfp_flag_no AND r.group_no=rfp_group_no AND r.group_element_no=rfp_group_element_no AND r.field_no=rfp_field_no AND " +
                    @"r.flag_no=rfp_flag_no AND r.group_no=rfp_group_no AND r.group_element_no=rfp_group_element_no AND r.field_no=rfp_field_no AND " +
                    @"a.flag_no=article_flag_no AND a.group_no=article_group_no AND a.group_element_no=article_group_element_no AND a.field_no=article_field_no AND " +
                    @"id=?",
                    new __Array(
                    Language.GetLang("LANG_YES"),
                    Language.GetLang("LANG_ANSWER_NO"))
                    ), new __Array(new __Usual[] { uID }), false);

                // On failure the query is closed before throwing, so a rule that fails to load
                // never exists half-built.
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    throw new System.ApplicationException("Error in query - unable to start rule object");
                }

                // The four key columns of each side are read as strings and resolved to cached
                // field objects. RFP fields come from the project's RFPWindowCache, and article
                // fields come from the ArticleTypeWindowCache of the project's app data.
                this.oRFPField = oProject.RFPWindowCache.GetField((string)oQuery.FieldGetByName("rfp_flag_no"), (string)oQuery.FieldGetByName("rfp_group_no"), (string)oQuery.FieldGetByName("rfp_group_element_no"), (string)oQuery.FieldGetByName("rfp_field_no"));
                this.oArticleField = ((BaseAppData)oProject.VOAppData).ArticleTypeWindowCache.GetField((string)oQuery.FieldGetByName("article_flag_no"), (string)oQuery.FieldGetByName("article_group_no"), (string)oQuery.FieldGetByName("article_group_element_no"), (string)oQuery.FieldGetByName("article_field_no"));
                this.cOperator = Functions.FromDBToString(oQuery.FieldGetByName("operator"));
                this.nSeverity = (int)oQuery.FieldGetByName("severity");
                this.lCountDown = Functions.FromDBToLogic(oQuery.FieldGetByName("count_down"));
                this.lsIsNew = false;
                this.oProject = (Project)__Usual.ToObject(uProject);
                oQuery.Close();
            }
            else
                {
                // The casts need the __Usual values to hold the matching types. The cOperator,
                // nSeverity and lCountDown arguments are needed on this path.
                this.oArticleField = (FieldCache)__Usual.ToObject(uArticleField);
                this.oRFPField = (FieldCache)__Usual.ToObject(uRFPField);
                this.cOperator = (string)uOperator;
                this.nSeverity = (int)uSeverity;
                this.lCountDown = (bool)uCountDown;
                this.oProject = (Project)__Usual.ToObject(uProject);
            }
        }

        /// <summary>
        /// Returns "" when either field is empty and also for any type pair not handled below. For
        /// example, an article Date field never produces text.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual string Evaluate(params __Usual[] args)
        {
            string cReturn = "";

            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oRFPField)) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oArticleField)))
            {
                return "";
            }

            // The outer branch picks by article field type and the inner branch by RFP field type.
            // A Char article with a Char RFP field further splits on lCountDown: counting down
            // uses texts 1, 4 and 2, and otherwise the operator is printed.
            if (this.oArticleField.Type == FieldDataType.Char)
            {
                if (this.oRFPField.Type == FieldDataType.Char)
                {
                    if (this.lCountDown)
                    {
                        cReturn = Language.GetLang("LANG_RULE_EVALUATE1")+"\r\n"+ this.oArticleField.FieldGroupName+"\r\n" +
                            Language.GetLang("LANG_RULE_EVALUATE4")+
                            Language.GetLang("LANG_RULE_EVALUATE2")+"\r\n"+ this.oRFPField.FieldGroupName;
                    }
                    else
                    {
                        // Example: with operator ">=" the result is EVALUATE3 text, newline,
                        // article group name, newline, EVALUATE6 text, a space, ">=", newline, RFP
                        // group name.
                        cReturn = Language.GetLang("LANG_RULE_EVALUATE3")+"\r\n"+ this.oArticleField.FieldGroupName+"\r\n" +
                            Language.GetLang("LANG_RULE_EVALUATE6")+" "+ this.cOperator+"\r\n"+ this.oRFPField.FieldGroupName;
                    }
                }
                else if (this.oRFPField.Type == FieldDataType.Logic)
                {
                    cReturn = Language.GetLang("LANG_RULE_EVALUATE5")+"\r\n"+ this.oArticleField.FieldGroupName+
                        Language.GetLang("LANG_RULE_EVALUATE10")+"\r\n" +
                        Language.GetLang("LANG_RULE_EVALUATE9")+"\r\n"+ this.oRFPField.FieldGroupName+": "+Language.GetLang("LANG_YES");
                }
            }
            else if (this.oArticleField.Type == FieldDataType.Logic)
            {
                // For a Logic article with a Char RFP field, text is only produced when lCountDown
                // is set. Otherwise the result stays "".
                if (this.oRFPField.Type == FieldDataType.Char)
                {
                    if (this.lCountDown)
                    {
                        cReturn = Language.GetLang("LANG_RULE_EVALUATE1")+"\r\n"+ this.oArticleField.FieldGroupName+":"+Language.GetLang("LANG_YES")+"\r\n" +
                            Language.GetLang("LANG_RULE_EVALUATE2")+"\r\n"+ this.oRFPField.FieldGroupName;
                    }
                }
                else if (this.oRFPField.Type == FieldDataType.Logic)
                {
                    cReturn = Language.GetLang("LANG_RULE_EVALUATE5")+"\r\n"+ this.oArticleField.FieldGroupName+":"+Language.GetLang("LANG_YES") +"\r\n" +
                        Language.GetLang("LANG_RULE_EVALUATE9")+"\r\n"+ this.oRFPField.FieldGroupName+": "+Language.GetLang("LANG_YES");
                }
            }
            else if (this.oArticleField.Type == FieldDataType.Numeric)
            {
                // Numeric fields only pair with Numeric fields, and the text uses the same
                // operator layout as the Char/Char non-count-down case.
                if (this.oRFPField.Type == FieldDataType.Numeric)
                {
                    cReturn = Language.GetLang("LANG_RULE_EVALUATE3")+"\r\n"+ this.oArticleField.FieldGroupName+"\r\n" +
                        Language.GetLang("LANG_RULE_EVALUATE6")+" "+ this.cOperator+"\r\n"+ this.oRFPField.FieldGroupName;

                }
            }

            return cReturn;
        }

        /// <summary>
        /// Mirrors Evaluate branch for branch and returns "" in the same cases. It differs in the
        /// keys it uses: 21 replaces 2, 22 replaces 6, and 23 replaces 3 and 5 in the Char/Logic
        /// and Logic/Logic cases. Where the RFP field is Logic, the closing value is LANG_ANSWER_NO
        /// instead of LANG_YES.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual string EvaluateRevert(params __Usual[] args)
        {
            string cReturn = "";

            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oRFPField)) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oArticleField)))
            {
                return "";
            }

            if (this.oArticleField.Type == FieldDataType.Char)
            {
                if (this.oRFPField.Type == FieldDataType.Char)
                {
                    if (this.lCountDown)
                    {
                        cReturn = Language.GetLang("LANG_RULE_EVALUATE1")+"\r\n"+ this.oArticleField.FieldGroupName+"\r\n" +
                            Language.GetLang("LANG_RULE_EVALUATE4")+
                            Language.GetLang("LANG_RULE_EVALUATE21")+"\r\n"+ this.oRFPField.FieldGroupName;
                    }
                    else
                    {
                        cReturn = Language.GetLang("LANG_RULE_EVALUATE3")+"\r\n"+ this.oArticleField.FieldGroupName+"\r\n" +
                            Language.GetLang("LANG_RULE_EVALUATE22")+" "+ this.cOperator+"\r\n"+ this.oRFPField.FieldGroupName;
                    }
                }
                else if (this.oRFPField.Type == FieldDataType.Logic)
                {
                    cReturn = Language.GetLang("LANG_RULE_EVALUATE23")+"\r\n"+ this.oArticleField.FieldGroupName+
                        Language.GetLang("LANG_RULE_EVALUATE10")+"\r\n" +
                        Language.GetLang("LANG_RULE_EVALUATE9")+"\r\n"+ this.oRFPField.FieldGroupName+": "+Language.GetLang("LANG_ANSWER_NO");
                }
            }
            else if (this.oArticleField.Type == FieldDataType.Logic)
            {
                if (this.oRFPField.Type == FieldDataType.Char)
                {
                    if (this.lCountDown)
                    {
                        cReturn = Language.GetLang("LANG_RULE_EVALUATE1")+"\r\n"+ this.oArticleField.FieldGroupName+Language.GetLang("LANG_YES")+"\r\n" +
                            Language.GetLang("LANG_RULE_EVALUATE21")+"\r\n"+ this.oRFPField.FieldGroupName;
                    }
                }
                else if (this.oRFPField.Type == FieldDataType.Logic)
                {
                    cReturn = Language.GetLang("LANG_RULE_EVALUATE23")+"\r\n"+ this.oArticleField.FieldGroupName+Language.GetLang("LANG_YES") +"\r\n" +
                        Language.GetLang("LANG_RULE_EVALUATE9")+"\r\n"+ this.oRFPField.FieldGroupName+": "+Language.GetLang("LANG_ANSWER_NO");
                }
            }
            else if (this.oArticleField.Type == FieldDataType.Numeric)
            {
                if (this.oRFPField.Type == FieldDataType.Numeric)
                {
                    cReturn = Language.GetLang("LANG_RULE_EVALUATE3")+"\r\n"+ this.oArticleField.FieldGroupName+"\r\n" +
                        Language.GetLang("LANG_RULE_EVALUATE22")+" "+ this.cOperator+"\r\n"+ this.oRFPField.FieldGroupName;

                }
            }

            return cReturn;
        }

        public virtual FieldCache RFPField
        {
            get
            {
                return oRFPField;
            }
        }
        
        /// <summary>
        /// Inserts a new row and never updates one, so the constraint id is not included. The field
        /// key chain GroupElement.Group.Flag must be reachable on both fields.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Save(params __Usual[] args)
        {
            // The eleven values follow the column order of the INSERT. The second array holds one
            // flag per parameter, and only the tenth flag, which belongs to cOperator, is true.
            SQLQuery oQuery = new SQLQuery(oProject.Connection, "INSERT INTO rfp_article_constraint (rfp_flag_no, rfp_group_no, rfp_group_element_no, rfp_field_no, article_flag_no, article_group_no, article_group_element_no, article_field_no, count_down, operator, severity) VALUES (?,?,?,?,?,?,?,?,?,?,?) ",
                new __Array(
                this.oRFPField.GroupElement.Group.Flag.FlagNo, 
                this.oRFPField.GroupElement.Group.GroupNo, 
                this.oRFPField.GroupElement.GroupElementNo, 
                this.oRFPField.FieldNo, 
                this.oArticleField.GroupElement.Group.Flag.FlagNo, 
                this.oArticleField.GroupElement.Group.GroupNo, 
                this.oArticleField.GroupElement.GroupElementNo, 
                this.oArticleField.FieldNo, 
                this.lCountDown,
                this.cOperator,
                this.nSeverity),
                new __Array(false, false, false, false, false, false, false, false, false, true, false));
            // As in the constructor, the query is closed on failure and an ApplicationException is
            // thrown. On success it is closed before returning.
            if (!oQuery.Success)
            {
                oQuery.Close();
                throw new System.ApplicationException("Error in query - unable to save rule object");
            }

            oQuery.Close();
        }
    }
}
