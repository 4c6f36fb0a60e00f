/*
 * Holds three helpers of the import and export layer: a record of an action's ids, position, tip
 * text, permission values and hyper label; an abstract logger that collects error, warning and
 * info text tagged with the current row; and an attribute builder listing the columns an item
 * template exposes. The logger's row prefix reads nRowNo at the moment of logging, so callers
 * advance it with NextRow (or set RowNo) before writing the messages for a row. GetWarningMessage
 * then folds everything gathered into one report string. The action's values are stored through
 * New and read afterwards through properties.
 */
using Library;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Bundles the identifiers, position, tip text, permission values and hyper label of one
    /// action; each property returns the protected field filled in by New.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class Action
    {
        public virtual int AID
        {
            get
            {
                return this.nAID;
            }
        }

        public virtual int BID
        {
            get
            {
                return this.nBID;
            }
        }

        public virtual int BPOS
        {
            get
            {
                return this.nBPOS;
            }
        }

        /// <summary>
        /// Clipper-style entry point: arguments are taken by position in the order nAID, nBID,
        /// nBPOS, cTipText, nP, nPG, hyper label. Any trailing ones not supplied stay at the
        /// default __Usual before being converted and handed to New.
        /// </summary>
        [ClipperCallingConvention(new string[] { "nAID", "nBID", "nBPOS", "cTipText", "nP", "nPG", "oHyperLable" })]
        public Action(params __Usual[] args)
        {
            this.cTipText = "";
            __Usual nAID = default(__Usual);
            __Usual nBID = default(__Usual);
            __Usual nBPOS = default(__Usual);
            __Usual cTipText = default(__Usual);
            __Usual nP = default(__Usual);
            __Usual nPG = default(__Usual);
            __Usual oHyperLabel = default(__Usual);
            // The nested checks read only as many slots as were passed, so a call with three
            // arguments fills the two ids and the position and leaves the other four at their
            // defaults.
            if ((args != null) && (args.Length > 0))
            {
                nAID = args[0];
                if (args.Length > 1)
                {
                    nBID = args[1];
                    if (args.Length > 2)
                    {
                        nBPOS = args[2];
                        if (args.Length > 3)
                        {
                            cTipText = args[3];
                            if (args.Length > 4)
                            {
                                nP = args[4];
                                if (args.Length > 5)
                                {
                                    nPG = args[5];
                                    if (args.Length > 6)
                                    {
                                        oHyperLabel = args[6];
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The typed New does the field assignment; its return value, the object wrapped as a
            // __Usual, is not used here.
            this.New((int) nAID, (int) nBID, (int) nBPOS, (string) cTipText, (int) nP, (int) nPG, (HyperLabel) __Usual.ToObject(oHyperLabel));
        }

        /// <summary>
        /// Stores all seven values into the protected fields and returns this object wrapped as a
        /// __Usual.
        /// </summary>
        public virtual __Usual New(int nAID, int nBID, int nBPOS, string cTipText, int nP, int nPG, HyperLabel oHyperLabel)
        {
            this.nAID = nAID;
            this.nBID = nBID;
            this.nBPOS = nBPOS;
            this.nP = nP;
            this.nPG = nPG;
            this.oHyperLabel = oHyperLabel;
            this.cTipText = cTipText;
            return __Usual.op_Implicit(this);
        }

        public virtual HyperLabel HyperLabel
        {
            get
            {
                return this.oHyperLabel;
            }
        }

        public virtual int Permission
        {
            get
            {
                return this.nP;
            }
        }

        public virtual int PermissionGroup
        {
            get
            {
                return this.nPG;
            }
        }

        [ClipperCallingConvention(new string[0])]
        public virtual void WriteToXML(params __Usual[] args)
        {
        }

        public virtual string TipText
        {
            get
            {
                return this.cTipText;
            }
        }

        protected int nAID;
        protected int nBID;
        protected int nBPOS;
        protected HyperLabel oHyperLabel;
        protected int nP;
        protected int nPG;
        protected string cTipText;
    }
}
namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Shared base for row-based loggers: errors and warnings are appended as CRLF-terminated lines
    /// to separate strings and counted, info lines are appended without a count, and subclasses
    /// supply AffectedRows.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public abstract class MsgLoggerBase
    {
        /// <summary>
        /// The message buffers start empty and the row counter at zero, so the first NextRow call
        /// yields row 1.
        /// </summary>
        public MsgLoggerBase()
        {
            this.cFatalMsgs = "";
            this.cErrMsgs = "";
            this.cWarnMsgs = "";
            this.cInfoMsgs = "";
            this.cErrMsgs = "";
            this.cWarnMsgs = "";
            this.cInfoMsgs = "";
            this.nRowNo = 0;
        }

        /// <summary>
        /// Advances the current row and returns the new number; messages logged afterwards with
        /// LogErr or LogWarning carry this number.
        /// </summary>
        [ClipperCallingConvention(new string[0])]
        public virtual int NextRow(params __Usual[] args)
        {
            this.nRowNo++;
            return this.nRowNo;
        }

        /// <summary>
        /// Plain flag for callers; nothing in this class reads or resets it, so it keeps its value
        /// across NextRow calls.
        /// </summary>
        public virtual bool CurrentRowAffected
        {
            get
            {
                return this.lCurrentRowAffected;
            }
            set
            {
                this.lCurrentRowAffected = value;
            }
        }

        /// <summary>
        /// Appends a row-tagged error line and raises the error count. For example, with nRowNo at
        /// 2, LogErr("bad") adds "[" + the LANG_ROW text + " 2] bad" plus CRLF, and NoErrors goes
        /// from 0 to 1.
        /// </summary>
        public virtual void LogErr(string cMsg)
        {
            this.cErrMsgs = this.cErrMsgs + "[" + Languages.Language.GetLang("LANG_ROW") + " " + VulcanRTFuncs.Functions.AsString(this.nRowNo) + "] " + cMsg + "\r\n";
            this.nNoErrors++;
        }

        /// <summary>
        /// Prefixes the message with the localized column label, the attribute's DataCol and its
        /// Name in parentheses, then logs it through LogErr, so the row prefix is added and the
        /// error count rises once.
        /// </summary>
        public virtual void LogErrCol(ImportAttribute oIA, string cMsg)
        {
            this.LogErr(Languages.Language.GetLang("LANG_COL") + ": " + oIA.DataCol + " (" + oIA.Name + "): " + cMsg);
        }

        /// <summary>
        /// Like LogWarning but without the row prefix, for messages not tied to a row; it still
        /// counts toward NoWarnings.
        /// </summary>
        public virtual void LogWarningNoRow(string cMsg)
        {
            this.cWarnMsgs = this.cWarnMsgs + cMsg + "\r\n";
            this.nNoWarnings++;
        }

        public virtual void IncreaseAffectedRows(int nVal)
        {
        }

        /// <summary>
        /// Sends the message with the current row number to debug output only; nothing is stored or
        /// counted, so it never appears in GetWarningMessage.
        /// </summary>
        public virtual void LogDebug(string cMsg)
        {
            global::Library.Functions.DebugOutput(new __Usual[] { "[MSG funcNo: row: " + VulcanRTFuncs.Functions.AsString(this.nRowNo) + "] " + cMsg });
        }

        /// <summary>
        /// Info lines are collected for the report but not counted, so they never affect NoErrors
        /// or NoWarnings.
        /// </summary>
        public virtual void LogInfo(string cMsg)
        {
            this.cInfoMsgs = this.cInfoMsgs + cMsg + "\r\n";
        }

        /// <summary>
        /// Error line without the row prefix; it is still counted in NoErrors.
        /// </summary>
        public virtual void LogErrNoRow(string cMsg)
        {
            this.cErrMsgs = this.cErrMsgs + cMsg + "\r\n";
            this.nNoErrors++;
        }

        public virtual void LogWarning(string cMsg)
        {
            this.cWarnMsgs = this.cWarnMsgs + "[" + Languages.Language.GetLang("LANG_ROW") + " " + VulcanRTFuncs.Functions.AsString(this.nRowNo) + "] " + cMsg + "\r\n";
            this.nNoWarnings++;
        }

        public virtual void LogWarningCol(ImportAttribute oIA, string cMsg)
        {
            this.LogWarning(Languages.Language.GetLang("LANG_COL") + ": " + oIA.DataCol + " (" + oIA.Name + "): " + cMsg);
        }

        public virtual int NoErrors
        {
            get
            {
                return this.nNoErrors;
            }
        }

        public virtual int NoWarnings
        {
            get
            {
                return this.nNoWarnings;
            }
        }

        /// <summary>
        /// The setter lets callers jump to or reset a row number directly instead of stepping with
        /// NextRow.
        /// </summary>
        public virtual int RowNo
        {
            get
            {
                return this.nRowNo;
            }
            set
            {
                this.nRowNo = value;
            }
        }

        public abstract int AffectedRows { get; }

        /// <summary>
        /// Builds the final report: the general message, then an error section headed by the count
        /// and the LANG_ERRORS_FOUND text only when errors were logged, then a warning section
        /// whose heading StringMerge builds from the LANG_NUMBER_OF_WARNINGS_FOUND text and the
        /// count only when warnings were logged, and finally the info lines, each part separated by
        /// a blank line. With no errors and no warnings, the result is the general message, two
        /// CRLFs and the info text, which may be empty.
        /// </summary>
        public virtual string GetWarningMessage(string cGeneralMessage)
        {
            string cFullMessage = "";
            cFullMessage = cGeneralMessage;
            if (this.nNoErrors > 0)
            {
                cFullMessage = cFullMessage + "\r\n\r\n" + VulcanRTFuncs.Functions.AsString(this.NoErrors) + " " + Languages.Language.GetLang("LANG_ERRORS_FOUND") + ":\r\n" + this.cErrMsgs;
            }
            if (this.nNoWarnings > 0)
            {
                cFullMessage = cFullMessage + "\r\n\r\n" + global::Library.Functions.StringMerge(Languages.Language.GetLang("LANG_NUMBER_OF_WARNINGS_FOUND"), VulcanRTFuncs.Functions.AsString(this.NoWarnings)) + ":\r\n" + this.cWarnMsgs;
            }
            cFullMessage = cFullMessage + "\r\n\r\n" + this.cInfoMsgs;
            return cFullMessage;
        }

        protected string cFatalMsgs;
        /// <summary>
        /// Accumulated message text; these three buffers feed GetWarningMessage.
        /// </summary>
        protected string cErrMsgs;
        protected string cWarnMsgs;
        protected string cInfoMsgs;
        /// <summary>
        /// Raised by LogErr/LogErrNoRow and LogWarning/LogWarningNoRow respectively, including the
        /// column variants, which route through them.
        /// </summary>
        protected int nNoErrors;
        protected int nNoWarnings;
        protected int nRowNo;
        protected bool lCurrentRowAffected;
    }
}
namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Supplies the item-template settings that the AttributeBuilder overrides ask for: the search
    /// and column prefix "it", an export prefix and the attribute list.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class ItemTemplateAttributeBuilder : AttributeBuilder
    {
        public ItemTemplateAttributeBuilder(Project oProject) : base(oProject)
        {
        }

        internal override string SearchPrefix
        {
            get
            {
                return "it";
            }
        }

        internal override string ColumnPrefix
        {
            get
            {
                return "it";
            }
        }

        /// <summary>
        /// The export prefix defaults to "template"; any caller may replace it, but reading it is
        /// internal to the assembly.
        /// </summary>
        public override string ExportPrefix
        {
            internal get
            {
                return this.cExportPrefix;
            }
            set
            {
                this.cExportPrefix = value;
            }
        }

        /// <summary>
        /// Builds a fresh array on each call, starting with a search separator entry followed by
        /// the code, name and template type attributes, each with a localized caption and its
        /// column mapping.
        /// </summary>
        internal override __Array _BuildAttribs()
        {
            __Array _Attribs = new __Array(new __Usual[0]);
            VulcanRTFuncs.Functions.AAdd(_Attribs, __Usual.op_Implicit(new AllAttribInfoSearchSeparator(new __Usual[0])));
            AllAttribInfoBasic oInfo = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_CODE"), 1, new __Symbol("ROOMFUNCTIONNUMBER"), 12, "CP", "XX.room_func_no", "room_func_no", 3);
            VulcanRTFuncs.Functions.AAdd(_Attribs, __Usual.op_Implicit(oInfo));
            // Only the code attribute is flagged as importable here; the name and template type
            // entries are not.
            oInfo.CanImportAttribute = true;
            VulcanRTFuncs.Functions.AAdd(_Attribs, __Usual.op_Implicit(new AllAttribInfoBasic(Languages.Language.GetLang("LANG_NAME"), 3, new __Symbol("NAME"), 14, "C", "XX.name", "room_name", 3)));
            VulcanRTFuncs.Functions.AAdd(_Attribs, __Usual.op_Implicit(new AllAttribInfoBasic(Languages.Language.GetLang("LANG_TEMPLATE_TYPE"), 4, new __Symbol("TEMPLATETYPE"), 14, "C", "XX.template_type", "template_type", 3)));
            return _Attribs;
        }

        private string cExportPrefix = "template";
    }
}
