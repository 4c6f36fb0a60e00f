/*
 * Builds one integrity rule that links a chosen RFP field to a chosen article field, previews it
 * and saves it. A field is stored only when a tree's double click yields a FieldCache, and once
 * both sides are set BothFieldChoosen resets the controls and enables only those that the pair of
 * field types allows. The operator list and the countdown box each rebuild oRule as a preview,
 * filling the two read-only texts from Evaluate and EvaluateRevert. Picking a severity enables OK,
 * which builds the rule from the controls, saves it and notifies the opener. oRFPField,
 * oArticleField and oRule are shared by all handlers, and Clear resets them. The second class
 * checks that the project has level names before it opens the article Excel updater dialog.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.VO.Helpers;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;
using Vo.Library;
using Desktop.Common.Dialogs.Legacy;
using Languages;
using Infrastructure;
using static VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class IntegretyRuleEditWindow : DataWindow {
	/// <summary>
	/// (owner, project), as IntegrityRuleListWindow.Add opens it; the project is the one the rules are saved in. VO's
	/// designer Init: the RFP and article field trees in their group boxes (a double click chooses the field:
	/// RFPFieldChoosen, ArticleFieldChoosen), the chosen fields' names, the operator box, countdown tick box and
	/// severity box (1 to 3, PB_Ok takes its number), the rule texts both ways, and Clear, Cancel and OK; PostInit
	/// labels them and disables what the chosen fields don't yet allow. The owner is told RULECHANGED after a save
	/// where it has that method.
	/// </summary>
	public IntegretyRuleEditWindow(params Vulcan.__Usual[] args) : base(args) {
		// The project is read only when a second argument is given; otherwise oProject stays null
		// and the field trees below are built with that null project.
		if (args != null && args.Length > 1) {
			oProject = (Project)__Usual.ToObject(args[1]);
		}
		// The first argument is kept as the target that PB_Ok sends RULECHANGED to after a save.
		oNotifyWin = args[0];
		Size = new Dimension(620, 520);
		oDCGB_RFP = new GroupBox(this, 100, new Vulcan.VO.Point(10, 10), new Dimension(290, 260), "");
		// oProject is set above before this point, so both trees receive the project.
		oRFPTreeWindow = new RFPFieldTreeWindowBoolAndNumAndRadio(this, oProject, new Vulcan.VO.Point(20, 30), new Dimension(270, 230));
		oDCGB_ARTICLE = new GroupBox(this, 101, new Vulcan.VO.Point(310, 10), new Dimension(290, 260), "");
		oAritcleTreeWindow = new ArticleFieldTreeWindowBoolAndNumAndRadio(this, oProject, new Vulcan.VO.Point(320, 30), new Dimension(270, 230));
		oDCL_rfp_field = new FixedText(this, 102, new Vulcan.VO.Point(10, 280), new Dimension(100, 20), "");
		oDCF_rfp_field = new SingleLineEdit(this, 103, new Vulcan.VO.Point(110, 280), new Dimension(190, 20));
		oDCF_rfp_field.HyperLabel = new HyperLabel(__Symbol.Get("F_RFP_FIELD"), "", "", "");
		oDCF_rfp_field.ReadOnly = true;
		oDCL_article_field = new FixedText(this, 104, new Vulcan.VO.Point(310, 280), new Dimension(100, 20), "");
		oDCF_article_field = new SingleLineEdit(this, 105, new Vulcan.VO.Point(410, 280), new Dimension(190, 20));
		oDCF_article_field.HyperLabel = new HyperLabel(__Symbol.Get("F_ARTICLE_FIELD"), "", "", "");
		oDCF_article_field.ReadOnly = true;
		oDCL_operator = new FixedText(this, 106, new Vulcan.VO.Point(10, 310), new Dimension(100, 20), "");
		oDCF_operator = new ComboBox(this, 107, new Vulcan.VO.Point(110, 310), new Dimension(80, 120));
		oDCF_operator.HyperLabel = new HyperLabel(__Symbol.Get("F_OPERATOR"), "", "", "");
		// These six strings are the only operator choices; ListBoxSelect passes the selected
		// control Value to RuleObject as the operator.
		oDCF_operator.FillUsing(new __Array(new __Usual[] { "=", "<>", "<", ">", "<=", ">=" }));
		oDCCB_countdown = new CheckBox(this, 108, new Vulcan.VO.Point(200, 310), new Dimension(100, 20), "");
		oDCL_severity = new FixedText(this, 109, new Vulcan.VO.Point(310, 310), new Dimension(100, 20), "");
		oDCCB_severity = new ComboBoxEx(this, 110, new Vulcan.VO.Point(410, 310), new Dimension(80, 100));
		oDCCB_severity.HyperLabel = new HyperLabel(__Symbol.Get("CB_SEVERITY"), "", "", "");
		// Severity is stored as text, and PB_Ok turns it into a number with Val, so "2" becomes 2.
		oDCCB_severity.FillUsing(new __Array(new __Usual[] { "1", "2", "3" }));
		oDCL_text = new FixedText(this, 111, new Vulcan.VO.Point(10, 340), new Dimension(290, 20), "");
		oDCML_text = new MultiLineEdit(this, 112, new Vulcan.VO.Point(10, 360), new Dimension(290, 80));
		oDCML_text.HyperLabel = new HyperLabel(__Symbol.Get("ML_TEXT"), "", "", "");
		// Both rule texts are read-only; they are written only from a preview rule's Evaluate and
		// EvaluateRevert, or cleared to "".
		oDCML_text.ReadOnly = true;
		oDCL_text_reverse = new FixedText(this, 113, new Vulcan.VO.Point(310, 340), new Dimension(290, 20), "");
		oDCML_text_revert = new MultiLineEdit(this, 114, new Vulcan.VO.Point(310, 360), new Dimension(290, 80));
		oDCML_text_revert.HyperLabel = new HyperLabel(__Symbol.Get("ML_TEXT_REVERT"), "", "", "");
		oDCML_text_revert.ReadOnly = true;
		oCCPB_CLEAR = new PushButton(this, 115, new Vulcan.VO.Point(10, 455), new Dimension(80, 24));
		oCCPB_CLEAR.HyperLabel = new HyperLabel(__Symbol.Get("PB_CLEAR"), "", "", "");
		oCCPB_CANCEL = new PushButton(this, 116, new Vulcan.VO.Point(430, 455), new Dimension(80, 24));
		oCCPB_CANCEL.HyperLabel = new HyperLabel(__Symbol.Get("PB_CANCEL"), "", "", "");
		oCCPB_OK = new PushButton(this, 117, new Vulcan.VO.Point(520, 455), new Dimension(80, 24));
		oCCPB_OK.HyperLabel = new HyperLabel(__Symbol.Get("PB_OK"), "", "", "");
		// PostInit runs only after every control exists, because it sets their labels and calls
		// DisableControls on them.
		PostInit(args);
	}


    protected GroupBox oDCGB_RFP;

    protected GroupBox oDCGB_ARTICLE;

    protected SingleLineEdit oDCF_rfp_field;

    protected SingleLineEdit oDCF_article_field;

    protected CheckBox oDCCB_countdown;

    protected FixedText oDCL_operator;

    protected FixedText oDCL_rfp_field;

    protected FixedText oDCL_article_field;

    protected MultiLineEdit oDCML_text;

    protected PushButton oCCPB_CLEAR;

    protected PushButton oCCPB_CANCEL;

    protected PushButton oCCPB_OK;

    protected FixedText oDCL_text;

    protected FixedText oDCL_severity;

    protected ComboBoxEx oDCCB_severity;

    protected ComboBox oDCF_operator;

    protected MultiLineEdit oDCML_text_revert;

    protected FixedText oDCL_text_reverse;

    protected TreeWindow oRFPTreeWindow;

    protected TreeWindow oAritcleTreeWindow;

    protected Project oProject;

    /// <summary>
    /// Set only by RFPFieldChoosen and nulled by PB_Clear; BothFieldChoosen and the handlers read
    /// its Type, so they rely on it having been chosen.
    /// </summary>
    protected FieldCache oRFPField;

    protected FieldCache oArticleField;

    /// <summary>
    /// Rebuilt as a preview on each type pair, operator or countdown change, then replaced by PB_Ok
    /// with the rule that is actually saved.
    /// </summary>
    protected RuleObject oRule;

    protected __Usual oNotifyWin;

    /// <summary>
    /// Reads and writes the window field named by the checkbox's HyperLabel symbol, CB_COUNTDOWN;
    /// the other properties follow the same pattern with their own symbols.
    /// </summary>
    public virtual __Usual CB_countdown { 
		get {
            return FIELDGET(__Symbol.Get("CB_COUNTDOWN"));
		} 
		set {
            FIELDPUT(__Symbol.Get("CB_COUNTDOWN"), value);
		} 
	}

    public virtual __Usual F_article_field { 
		get {
            return FIELDGET(__Symbol.Get("F_ARTICLE_FIELD"));
		} 
		set {
            FIELDPUT(__Symbol.Get("F_ARTICLE_FIELD"), value);
		} 
	}

        [ClipperCallingConvention(new string[] { })]
public virtual void PB_Ok(params __Usual[] args) {
            // The saved rule is built from the current controls and not from the preview: operator
            // text, severity via Val (e.g. "3" to 3) and the checkbox Value. OK is enabled only
            // after a severity selection, so a severity has been picked since the last reset.
            oRule = new RuleObject(__Usual._NIL, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oRFPField), __Usual.op_Implicit(oArticleField), oDCF_operator.TextValue, Val(oDCCB_severity.TextValue), oDCCB_countdown.Value);
            oRule.Save();
            // The owner is sent RULECHANGED only when IsMethod finds that method on it; other
            // owners are skipped.
            if (IsMethod(__Usual.ToObject(oNotifyWin), "RULECHANGED")) {
                Send(oNotifyWin, __Symbol.Get("RULECHANGED"));
            }
            EndWindow();
        }

    public virtual __Usual F_operator { 
		get {
            return FIELDGET(__Symbol.Get("F_OPERATOR"));
		} 
		set {
            FIELDPUT(__Symbol.Get("F_OPERATOR"), value);
		} 
	}

        [ClipperCallingConvention(new string[] { "oWindow", "iCtlID", "oServer", "uExtra" })]
public override __Usual PostInit(params __Usual[] args) {
            Icon = new ICONROFUS();
            EnableBorder(2);
            oCCPB_OK.TextValue = Language.GetLang("LANG_OK");
            oCCPB_CANCEL.TextValue = Language.GetLang("LANG_CANCEL");
            oCCPB_CLEAR.TextValue = Language.GetLang("LANG_CLEAR");
            oDCCB_countdown.HyperLabel = new HyperLabel(__Symbol.Get("CB_COUNTDOWN"), Language.GetLang("LANG_COUNTDOWN"), "", "");
            oDCGB_ARTICLE.TextValue = Library.Functions.EscapeAmpersand(Language.GetLang("LANG_ARTICLE_FIELD"));
            oDCGB_RFP.TextValue = Language.GetLang("LANG_RFP_FIELD");
            oDCL_article_field.TextValue = Library.Functions.EscapeAmpersand(Language.GetLang("LANG_ARTICLE_FIELD"));
            oDCL_operator.TextValue = Language.GetLang("LANG_OPERATOR");
            oDCL_rfp_field.TextValue = Language.GetLang("LANG_RFP_FIELD");
            oDCL_severity.TextValue = Language.GetLang("LANG_SEVERITY");
            // The two text labels share the rule word, followed by the under- or over-programmed
            // word in lower case, so each label names the direction of its preview.
            oDCL_text.TextValue = Language.GetLang("LANG_RULE") + " " + VulcanRTFuncs.Functions.Lower(Language.GetLang("LANG_UNDERPROGRAMMED"));
            oDCL_text_reverse.TextValue = Language.GetLang("LANG_RULE") + " " + VulcanRTFuncs.Functions.Lower(Language.GetLang("LANG_OVERPROGRAMMED"));
            // Starts with all rule controls off and empty, because nothing can be chosen until
            // both fields are set.
            DisableControls();
            return this;
        }

    public virtual __Usual F_rfp_field { 
		get {
            return FIELDGET(__Symbol.Get("F_RFP_FIELD"));
		} 
		set {
            FIELDPUT(__Symbol.Get("F_RFP_FIELD"), value);
		} 
	}

    public virtual __Usual ML_text { 
		get {
            return FIELDGET(__Symbol.Get("ML_TEXT"));
		} 
		set {
            FIELDPUT(__Symbol.Get("ML_TEXT"), value);
		} 
	}

    public virtual __Usual ML_text_revert { 
		get {
            return FIELDGET(__Symbol.Get("ML_TEXT_REVERT"));
		} 
		set {
            FIELDPUT(__Symbol.Get("ML_TEXT_REVERT"), value);
		} 
	}


        [ClipperCallingConvention(new string[] { })]
public virtual void ArticleFieldChoosen(params __Usual[] args) {
            __Usual xValue;
            // Whatever the tree has selected is checked before use; an empty or non-object value
            // leaves the window unchanged.
            xValue = oAritcleTreeWindow.GetSelectedValue();
            if (!(Empty(xValue)) && IsObject(xValue)) {
                // Only a FieldCache replaces the stored field; any other object keeps the previous
                // choice.
                if (IsInstanceOf(__Usual.ToObject(xValue), "FIELDCACHE")) {
                    oArticleField = (FieldCache) __Usual.ToObject(xValue);
                }
                // Stops here when no article field has ever been chosen, so the name box and
                // BothFieldChoosen are never reached with null.
                if (oArticleField == null) {
                    return;
                }
                oDCF_article_field.TextValue = oArticleField.FieldGroupName;
                // The type pair is checked only once the RFP side is also set; otherwise only the
                // name is shown.
                if (!(Empty(oRFPField))) {
                    BothFieldChoosen();
                }
            }
        }

        public virtual void BothFieldChoosen() {
            // Every choice begins from the reset state, so controls enabled by a previous pair do
            // not stay on.
            DisableControls();
            oDCML_text.TextValue = "";
            oDCML_text_revert.TextValue = "";
            // Type matrix: Logic/Logic enables countdown and operator with no preview; Logic with
            // Date, either way round, checks countdown and previews a countdown rule; Date/Date
            // previews a non-countdown rule; Numeric/Numeric enables operator and severity. Any
            // other pair leaves everything disabled.
            if (oArticleField.Type == FieldDataType.Logic) {
                if (oRFPField.Type == FieldDataType.Logic) {
                    oDCCB_countdown.Enable();
                    oDCF_operator.Enable();
                } else if (oRFPField.Type == FieldDataType.Date) {
                    oDCCB_countdown.Enable();
                    oDCCB_countdown.Checked = true;
                    // The preview uses an empty operator and severity 3; severity is chosen later
                    // and read by PB_Ok from the box.
                    oRule = new RuleObject(__Usual._NIL, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oRFPField), __Usual.op_Implicit(oArticleField), "", 3, true);
                    oDCML_text.TextValue = oRule.Evaluate();
                    oDCML_text_revert.TextValue = oRule.EvaluateRevert();
                    oDCCB_severity.Enable();
                }
            } else if (oArticleField.Type == FieldDataType.Date) {
                if (oRFPField.Type == FieldDataType.Logic) {
                    oDCCB_countdown.Enable();
                    oDCCB_countdown.Checked = true;
                    oDCCB_severity.Enable();
                    oRule = new RuleObject(__Usual._NIL, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oRFPField), __Usual.op_Implicit(oArticleField), "", 3, true);
                    oDCML_text.TextValue = oRule.Evaluate();
                    oDCML_text_revert.TextValue = oRule.EvaluateRevert();
                } else if (oRFPField.Type == FieldDataType.Date) {
                    // Countdown stays disabled for Date/Date, and the preview is built with
                    // countdown false.
                    oRule = new RuleObject(__Usual._NIL, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oRFPField), __Usual.op_Implicit(oArticleField), "", 3, false);
                    oDCML_text.TextValue = oRule.Evaluate();
                    oDCML_text_revert.TextValue = oRule.EvaluateRevert();
                    oDCCB_severity.Enable();
                }
            } else if (oArticleField.Type == FieldDataType.Numeric) {
                if (oRFPField.Type == FieldDataType.Numeric) {
                    // No preview is built yet for numbers; it appears once ListBoxSelect receives
                    // an operator.
                    oDCF_operator.Enable();
                    oDCCB_severity.Enable();
                }
            }
        }

        [ClipperCallingConvention(new string[] { "oCE" })]
public override __Usual ButtonClick(params __Usual[] args) {
            __Usual xCE = default;
            if (args != null && args.Length > 0) {
                xCE = args[0];
            }
            // The base handler runs first; the rest reacts only when the clicked control is the
            // countdown box.
            base.ButtonClick(xCE);
            if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xCE), "NameSym") == __Symbol.Get("CB_COUNTDOWN")) {
                // Checked: the operator no longer applies, so it is disabled and the preview
                // becomes a countdown rule with an empty operator.
                if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xCE), "Control")), "Value") == true) {
                    oDCF_operator.Disable();
                    oRule = new RuleObject(__Usual._NIL, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oRFPField), __Usual.op_Implicit(oArticleField), "", 3, true);
                    oDCML_text.TextValue = oRule.Evaluate();
                    oDCML_text_revert.TextValue = oRule.EvaluateRevert();
                    oDCCB_severity.Enable();
                } else if (oArticleField.Type == FieldDataType.Logic) {
                    oDCF_operator.Enable();
                    oDCML_text.TextValue = "";
                    oDCML_text_revert.TextValue = "";
                    oDCCB_severity.Disable();
                    oDCCB_severity.Value = "";
                    oCCPB_OK.Disable();
                } else {
                    oRule = new RuleObject(__Usual._NIL, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oRFPField), __Usual.op_Implicit(oArticleField), "", 3, false);
                    oDCML_text.TextValue = oRule.Evaluate();
                    oDCML_text_revert.TextValue = oRule.EvaluateRevert();
                    oDCCB_severity.Enable();
                }
            }
            return __Usual._NIL;
        }
    [ClipperCallingConvention(new string[] { })]
    public virtual void DisableControls(params __Usual[] args) {
            // Values are reset as well as disabled, so PB_Ok cannot pick up a countdown, severity
            // or operator left over from a previous field pair.
            oDCCB_countdown.Disable();
            oDCCB_countdown.Value = false;
            oDCCB_severity.Disable();
            oDCCB_severity.Value = "";
            oDCF_operator.Disable();
            oDCF_operator.Value = "";
            oCCPB_OK.Disable();
            oDCML_text.TextValue = "";
            oDCML_text_revert.TextValue = "";
        }

        [ClipperCallingConvention(new string[] { "oCE" })]
public override __Usual ListBoxSelect(params __Usual[] args) {
            __Usual xCE = default;
            if (args != null && args.Length > 0) {
                xCE = args[0];
            }
            base.ListBoxSelect(xCE);
            // Choosing an operator switches off countdown and previews a non-countdown rule that
            // uses the selected operator.
            if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xCE), "NameSym") == __Symbol.Get("F_OPERATOR")) {
                oDCCB_countdown.Disable();
                oRule = new RuleObject(__Usual._NIL, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oRFPField), __Usual.op_Implicit(oArticleField), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xCE), "Control")), "Value"), 3, false);
                oDCML_text.TextValue = oRule.Evaluate();
                oDCML_text_revert.TextValue = oRule.EvaluateRevert();
                oDCCB_severity.Enable();
            }
            // Selecting a severity is the only step in this code that enables OK.
            if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xCE), "NameSym") == __Symbol.Get("CB_SEVERITY")) {
                oCCPB_OK.Enable();
            }
            return __Usual._NIL;
        }
    [ClipperCallingConvention(new string[] { })]
    public virtual void PB_Cancel(params __Usual[] args) {
        EndWindow();
    }

        [ClipperCallingConvention(new string[] { })]
public virtual void PB_Clear(params __Usual[] args) {
            // Controls are reset before the fields are nulled, so both fields must be chosen again
            // before any rule control reopens.
            DisableControls();
            oRFPField = null;
            oArticleField = null;
            oDCF_article_field.TextValue = "";
            oDCF_rfp_field.TextValue = "";
            // Dropping the preview leaves oRule null until the next type pair, operator or
            // countdown change rebuilds it.
            oRule = null;
        }

        [ClipperCallingConvention(new string[] { })]
public virtual void RFPFieldChoosen(params __Usual[] args) {
            __Usual xValue;
            // Mirrors ArticleFieldChoosen for the RFP tree: it ignores empty or non-FieldCache
            // values and waits for the article side before checking the type pair.
            xValue = oRFPTreeWindow.GetSelectedValue();
            if (!(Empty(xValue)) && IsObject(xValue)) {
                if (IsInstanceOf(__Usual.ToObject(xValue), "FIELDCACHE")) {
                    oRFPField = (FieldCache) __Usual.ToObject(xValue);
                }
                if (oRFPField == null) {
                    return;
                }
                oDCF_rfp_field.TextValue = oRFPField.FieldGroupName;
                // The type pair is checked only when an article field is already set.
                if (!(Empty(oArticleField))) {
                    BothFieldChoosen();
                }
            }
        }

}

/// <summary>
/// Opens the article Excel updater dialog for a project, but only when that project has level
/// names.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ArticleExcelUpdaterDialogStarter  {

    /// <summary>
    /// Set by Start before ShowDialog, so BuildWindow passes the project it was started with.
    /// </summary>
    protected Project oProject;

    /// <summary>
    /// Used as the builder callback for ShowDialog; the dialog parameters are not used, and the
    /// dialog receives the parent pointer and the stored project.
    /// </summary>
    public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams) {
        IVulcanDialog oWindow;
        oWindow = new ArticleExcelUpdaterDialog(oParentPointer, oProject);
        return oWindow;
    }

    public ArticleExcelUpdaterDialogStarter() {
    }

    public virtual void Start(Project oProject) {
        this.oProject = oProject;
        // LevelNames is read from the room manager by name; when it is empty the user gets an
        // information box and no dialog is opened.
        if (Empty(VulcanRTFuncs.Functions.IVarGet(oProject.RoomManager, "LevelNames"))) {
            Library.Functions.InformationBox(Language.GetLang("LANG_NO_LEVELS_DEFINED"), Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), null);
        } else {
            VulcanDialogService.ShowDialog(BuildWindow);
        }
    }
}
