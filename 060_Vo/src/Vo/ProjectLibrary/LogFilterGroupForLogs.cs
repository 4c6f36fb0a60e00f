/*
 * Builds a log filter panel with up to three combo boxes: one choosing which log manager to read,
 * one listing the chosen log's actions (optionally action and field pairs) plus "change in"
 * entries for its dynamic flags, and one listing the group elements of a chosen flag. Draw builds
 * the controls on a normal call, and when called with the restriction control as oCB it only
 * refreshes the group element list through _HandleFlagSelectionChanged. GetLogs and GetRestriction
 * then read the selections. They go through the LogFilter*Set properties, which all inspect the
 * restriction combo's current value, so they depend on Draw having built that combo.
 */
using System.Runtime.InteropServices;
using Domain.DynGui;
using Languages;
using Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.Library;
using VulcanRTFuncs;
using static Languages.Language;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
using Functions = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary

{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class LogFilterGroupForLogs : LogFilterGroup
    {
    	/// <summary>VO's Init(oProject, aLogs, cLogViewSubType): the log managers to filter on and the
    	/// sub type to preselect.</summary>
    	public LogFilterGroupForLogs(params Vulcan.__Usual[] args) : base(args)
    	{
    		// The base class receives the whole argument list. A missing or non-array second
    		// argument gives an empty log list, and a missing or non-string third argument gives
    		// an empty sub type, which skips preselection by sub type in Draw.
    		this.aLogs = args.Length > 1 && IsArray(args[1]) ? (Vulcan.__Array)args[1] : new Vulcan.__Array();
    		this.cLogViewSubType = args.Length > 2 && IsString(args[2]) ? (string)args[2] : "";
    	}
        /// <summary>
        /// Each element is cast to LogRecordManager in Draw and GetLogs, so only log managers may
        /// be stored here.
        /// </summary>
        protected Vulcan.__Array aLogs;

        /// <summary>
        /// Rows pair a log name with its LogRecordManager. When more than one log is given, a
        /// leading "any" row carries the "any" string as its value.
        /// </summary>
        protected GUIElementComboBox oLogTypeCB;

        /// <summary>
        /// Used once by Draw to preselect the log with the matching LogViewSubType, then cleared.
        /// </summary>
        protected string cLogViewSubType;

        /// <summary>
        /// Its value is the "any" string, a one-element {action} array, a two-element {action,
        /// field} array, or a FlagCache. The LogFilter*Set properties tell these cases apart.
        /// </summary>
        protected GUIElementComboBox oLogFieldRestrictionCB;

        /// <summary>
        /// Only built when there are dynamic flags. It stays disabled until a flag is chosen in the
        /// restriction combo.
        /// </summary>
        protected GUIElementComboBox oDynGroupElemsCB;

        protected Vulcan.__Array aDynFlagsToLimitTo;

        /// <summary>
        /// The rows last given to the restriction combo. SetLogFieldRestriction searches them to
        /// select a row by field name.
        /// </summary>
        protected Vulcan.__Array aLogFieldRestrictions;

        /// <summary>
        /// With a non-empty cache, this adds a restriction combo listing every flag of the cache
        /// after a leading "any" row with a NIL value, plus a group element combo holding only
        /// "any", and returns true. With an empty cache it adds nothing to the drawer and returns
        /// false.
        /// </summary>
        public virtual bool _BuildCacheFields( WindowCache oCache , DynamicGUIDrawer oDrawer )
        {
            if (!Empty(Vulcan.__Usual.op_Implicit((object)oCache)))
            {
                var aVals = new Vulcan.__Array(new Vulcan.__Usual[]
                {
                    new Vulcan.__Array(new Vulcan.__Usual[]
                    {
                        Language.GetLang("LANG_ANY"),
                        Vulcan.__Usual._NIL
                    })
                });

                foreach (var oFlagCache in oCache.Flags)
                {
                    AAdd(aVals, new Vulcan.__Array(new Vulcan.__Usual[] { oFlagCache.Name, Vulcan.__Usual.op_Implicit(oFlagCache) }));
                }

                oLogFieldRestrictionCB = new GUIElementComboBox(aVals, 4, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, false);
                oLogFieldRestrictionCB.DefaultVal = Language.GetLang("LANG_ANY");

                oDynGroupElemsCB = new GUIElementComboBox(
                    new Vulcan.__Array(new Vulcan.__Usual[] {
                    new Vulcan.__Array(new Vulcan.__Usual[] {
                    Language.GetLang("LANG_ANY"), Vulcan.__Usual._NIL})
                    }),
                    4, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, false
                );
                oDynGroupElemsCB.DefaultVal = Language.GetLang("LANG_ANY");

                oDrawer.Add(Vulcan.__Usual.op_Implicit(oLogFieldRestrictionCB));
                oDrawer.Add(Vulcan.__Usual.op_Implicit(oDynGroupElemsCB));

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Adds the flag_no condition only when a flag is selected. The group and element condition
        /// is added only inside that branch, so choosing a group element without a flag adds
        /// nothing. The readable text uses the flag name and the element combo's displayed text.
        /// </summary>
        public virtual void _GetDynRestriction( SearchViewWindowResult oRestriction )
        {
            FlagCache oDynFlag;
            GroupElementCache oDynField;

            if (IsInstanceOfUsual(oLogFieldRestrictionCB.Value, "FLAGCACHE"))
            {
                oDynFlag = (FlagCache)Vulcan.__Usual.ToObject(oLogFieldRestrictionCB.Value);
                oRestriction.AddWhereCondition("AND", "log.flag_no = ?", new Vulcan.__Array(new Vulcan.__Usual[]
                {
                    oDynFlag.FlagNo
                }), Language.GetLang("LANG_DYN_FLAG"), Lower(Language.GetLang("LANG_SEARCH_EQUALS")), AsString(oDynFlag.Name));

                if (IsInstanceOfUsual(oDynGroupElemsCB.Value, "GROUPELEMENTCACHE"))
                {
                    oDynField = (GroupElementCache)Vulcan.__Usual.ToObject(oDynGroupElemsCB.Value);
                    oRestriction.AddWhereCondition("AND", "log.group_no = ? AND log.group_element_no = ?", new Vulcan.__Array(new Vulcan.__Usual[]
                    {
                        oDynField.Group.GroupNo,
                        oDynField.GroupElementNo
                    }), Language.GetLang("LANG_FIELD"), Lower(Language.GetLang("LANG_SEARCH_EQUALS")), AsString(oDynGroupElemsCB.Control.TextValue));
                }
            }
        }

        public override void Draw( int nX , int nY , Vulcan.VO.ComboBox oCB , Vulcan.VO.Window oWin )
        {
            LogRecordManager oLogRecord = null;
            LogRecordManager oLog;
            DynamicGUIDrawer oDrawer;
            SQLQuery oSQL;
            string cSQL = "";
            string cAction = "";
            string cField = "";
            uint i;
            uint n;
            uint nDynFlags;

            // Updating combo box on field scope for actions
            if (!Empty(Vulcan.__Usual.op_Implicit((object)oCB)) && !Empty(Vulcan.__Usual.op_Implicit((object)oLogFieldRestrictionCB)) && (object)oCB == (object)oLogFieldRestrictionCB.Control)
            {
                // Only the group element list depends on the chosen restriction, so the rest of
                // the panel is not rebuilt here.
                _HandleFlagSelectionChanged();
            }
            else
            {
                // Initial draw
                if (!Empty(Vulcan.__Usual.op_Implicit((object)oBorder)))
                {
                    // Removes the controls of a previous draw before building new ones. The
                    // restriction combo is cleared because it is only rebuilt below when a log is
                    // preselected. Otherwise it stays null and LogFilterSet reports no filter.
                    Hide();
                    oLogFieldRestrictionCB = null;
                }

                oDrawerProperties.BorderLabel = Language.GetLang("LANG_LOGS") + " / " + Language.GetLang("LANG_ACTIONS");
                oDrawer = new DynamicGUIDrawer(Vulcan.__Usual.op_Implicit(oDrawerProperties));

                ShowWaitCursor();

                var aVals = new Vulcan.__Array(new Vulcan.__Usual[0]);

                n = ALen(aLogs);
                // For example, three logs give four rows with "any" first, while a single log
                // gives just that log's row and no "any" choice.
                if (n > 1)
                {
                    AAdd(aVals, new Vulcan.__Array(new Vulcan.__Usual[] { Language.GetLang("LANG_ANY"), Language.GetLang("LANG_ANY") }));
                }

                for (i = 1; i <= n; i++)
                {
                    oLog = (LogRecordManager)Vulcan.__Usual.ToObject(aLogs.__GetElement((int)i - 1));
                    AAdd(aVals, new Vulcan.__Array(new Vulcan.__Usual[] { oLog.LogName, Vulcan.__Usual.op_Implicit(oLog) }));
                }

                oLogTypeCB = new GUIElementComboBox(aVals, 4, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, false);

                oDrawer.Add(Vulcan.__Usual.op_Implicit(oLogTypeCB));

                // Preselection is tried in this order: a LogRecordManager value of the sender
                // combo, then the only log when exactly one is given, then the first log whose
                // LogViewSubType matches cLogViewSubType.
                if (!Empty(Vulcan.__Usual.op_Implicit((object)oCB)) && IsInstanceOfUsual(oCB.Value, "LOGRECORDMANAGER"))
                {
                    oLogRecord = (LogRecordManager)Vulcan.__Usual.ToObject(oCB.Value);
                }
                else if (ALen(aLogs) == 1)
                {
                    oLogRecord = (LogRecordManager)Vulcan.__Usual.ToObject(aLogs.__GetElement(0));
                }
                else if (!Empty(cLogViewSubType))
                {
                    n = ALen(aLogs);
                    for (i = 1; i <= n; i++)
                    {
                        oLog = (LogRecordManager)Vulcan.__Usual.ToObject(aLogs.__GetElement((int)i - 1));
                        if (oLog.LogViewSubType == cLogViewSubType)
                        {
                            oLogRecord = oLog;
                            break;
                        }
                    }

                    // Cleared even when nothing matched, so later redraws never reapply the sub
                    // type.
                    cLogViewSubType = "";
                }

                if (Empty(Vulcan.__Usual.op_Implicit((object)oLogRecord)))
                {
                    oLogTypeCB.DefaultVal = Language.GetLang("LANG_ANY");
                }
                else
                {
                    oLogTypeCB.DefaultVal = Vulcan.__Usual.op_Implicit(oLogRecord);
                }

                ShowWaitCursor();

                if (!Empty(Vulcan.__Usual.op_Implicit((object)oLogRecord)))
                {
                    // The first row is a bare "any" string, not a text and value pair.
                    // LogFilterSet treats that value as no filter, and SetLogFieldRestriction
                    // skips it because it is not an array.
                    aLogFieldRestrictions = new Vulcan.__Array(new Vulcan.__Usual[] { Language.GetLang("LANG_ANY") });

                    if (oLogRecord.LogHasActionAttribute)
                    {
                        if (oLogRecord.LogHasFieldAttribute)
                        {
                            // GROUP BY returns each distinct action, or each distinct action and
                            // field pair, once, sorted by action and then by field.
                            cSQL = "SELECT action, field FROM " + oLogRecord.LogTableToGetActionsFrom + " GROUP BY 1,2 ORDER BY 1,2";
                        }
                        else
                        {
                            cSQL = "SELECT action FROM " + oLogRecord.LogTableToGetActionsFrom + " GROUP BY 1 ORDER BY 1";
                        }

                        oSQL = new SQLQuery(oProject.Connection, cSQL, new Vulcan.__Array(new Vulcan.__Usual[0]), false);

                        if (oSQL.Success)
                        {
                            while (!oSQL.EOF)
                            {
                                cAction = global::Library.Functions.FromDBToString(oSQL.FieldGetByName("action"));

                                // Example: action "update" with field "name" gives the row text
                                // "update - name" and the value {"update","name"}. With an empty
                                // field the text is just "update", and the value {"update",""}
                                // makes LogFilterOnFieldSet false.
                                if (oLogRecord.LogHasFieldAttribute)
                                {
                                    cField = global::Library.Functions.FromDBToString(oSQL.FieldGetByName("field"));
                                    AAdd(aLogFieldRestrictions, new Vulcan.__Array(new Vulcan.__Usual[]
                                    {
                                        cAction + (!Empty(cField) ? " - " + cField : ""),
                                        new Vulcan.__Array(new Vulcan.__Usual[]
                                        {
                                            cAction,
                                            cField
                                        })
                                    }));
                                }
                                else
                                {
                                    // Logs without a field attribute get a one-element value
                                    // array, so SetLogFieldRestriction, which needs two elements,
                                    // never matches these rows.
                                    AAdd(aLogFieldRestrictions, new Vulcan.__Array(new Vulcan.__Usual[]
                                    {
                                        cAction,
                                        new Vulcan.__Array(new Vulcan.__Usual[]
                                        {
                                            cAction
                                        })
                                    }));
                                }

                                oSQL.Skip(1);
                            }
                        }

                        // Closed whether or not the query succeeded.
                        oSQL.Close();
                    }

                    // Adding dynamic fields into the source listview
                    var aDynFlags = oLogRecord.DynFlagsForLog;
                    nDynFlags = ALen(aDynFlags);
                    for (i = 1; i <= nDynFlags; i++)
                    {
                        // These rows carry a FlagCache as value. Selecting one makes
                        // LogFilterOnDynamicFlagSet true instead of LogFilterOnActionSet.
                        var oDynFlag = (FlagCache)Vulcan.__Usual.ToObject(aDynFlags.__GetElement((int)i - 1));
                        AAdd(aLogFieldRestrictions, new Vulcan.__Array(new Vulcan.__Usual[]
                        {
                            Language.GetLang("LANG_CHANGE_IN") + " - " + oDynFlag.Name,
                            Vulcan.__Usual.op_Implicit(oDynFlag)
                        }));
                    }

                    oLogFieldRestrictionCB = new GUIElementComboBox(aLogFieldRestrictions, 4, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, false);
                    oLogFieldRestrictionCB.DefaultVal = Language.GetLang("LANG_ANY");
                    oDrawer.Add(Vulcan.__Usual.op_Implicit(oLogFieldRestrictionCB));

                    // Adding the combo box that will control which groups and
                    // dynamic fields to show into the listview below
                    if (nDynFlags > 0u)
                    {
                        // Starts with only the "any" row. _HandleFlagSelectionChanged fills it
                        // once a flag is picked.
                        oDynGroupElemsCB = new GUIElementComboBox(
                            new Vulcan.__Array(new Vulcan.__Usual[] {
                            new Vulcan.__Array(new Vulcan.__Usual[] {
                            Language.GetLang("LANG_ANY"), Vulcan.__Usual._NIL})
                            }),
                            4, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, false
                        );
                        oDynGroupElemsCB.DefaultVal = Language.GetLang("LANG_ANY");

                        oDrawer.Add(Vulcan.__Usual.op_Implicit(oDynGroupElemsCB));
                    }
                }

                ShowNormalCursor();

                oDrawer.Draw(oWin, new Vulcan.VO.Point(nX, nY));

                if (!Empty(Vulcan.__Usual.op_Implicit((object)oDynGroupElemsCB)))
                {
                    // Disabled after drawing, since it has no meaning until a flag is selected.
                    oDynGroupElemsCB.Disable();
                }

                // Lists the log type control and, when present, the restriction control. Draw's
                // first branch handles the case where oCB is the restriction control.
                aCBControlsToGetEventsFrom = new Vulcan.__Array(new Vulcan.__Usual[] { oLogTypeCB.Control });

                if (!Empty(Vulcan.__Usual.op_Implicit((object)oLogFieldRestrictionCB)))
                {
                    AAdd((Vulcan.__Array)aCBControlsToGetEventsFrom, oLogFieldRestrictionCB.Control);
                }

                // Kept so that the next full Draw can detect and hide this panel before rebuilding
                // it.
                oBorder = oDrawer.GroupBorder;
                aElements = oDrawer.GUIElements;
            }
        }

        public virtual bool LogFilterOnActionSet
        {
            get
            {
                // Both action rows and action and field rows hold array values, so any array
                // counts as an action filter.
                var result = LogFilterSet && IsArray(oLogFieldRestrictionCB.Value);

                return result;
            }
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void _HandleFlagSelectionChanged( params Vulcan.__Usual[] args )
        {
            FlagCache oFlag;
            Vulcan.__Array aVals;
            Vulcan.VO.ComboBox oGroupElementCB;

            string cAddText = "";

            if (IsInstanceOfUsual(oLogFieldRestrictionCB.Value, "FLAGCACHE"))
            {
                oFlag = (FlagCache)Vulcan.__Usual.ToObject(oLogFieldRestrictionCB.Value);

                aVals = new Vulcan.__Array(new Vulcan.__Usual[]
                {
                    new Vulcan.__Array(new Vulcan.__Usual[]
                    {
                        Language.GetLang("LANG_ANY"),
                        Vulcan.__Usual._NIL
                    })
                });

                foreach (GroupCache oGroup in oFlag.Groups)
                {
                    foreach (object oElement in oGroup.GroupElements)
                    {
                        // The separator is added only when both labels are non-empty. For example,
                        // "Address" and "City" give "Address - City", while "" and "City" give
                        // "City". When both labels are empty the element is skipped below.
                        cAddText = (string)((Vulcan.__Usual)(oGroup.Label + (!Empty(oGroup.Label) && !Empty(IVarGet(oElement, "Label")) ? " - " : "")) + IVarGet(oElement, "Label"));
                        if (!Empty(cAddText))
                        {
                            AAdd(aVals, new Vulcan.__Array(new Vulcan.__Usual[]
                            {
                                cAddText,
                                Vulcan.__Usual.op_Implicit(oElement)
                            }));
                        }
                    }
                }
                oGroupElementCB = (Vulcan.VO.ComboBox)(oDynGroupElemsCB.Control);
                oGroupElementCB.FillUsing(aVals);
                // Resets the display to "any" so that no element of a previously selected flag
                // stays chosen.
                oGroupElementCB.TextValue = Language.GetLang("LANG_ANY");
                oDynGroupElemsCB.Enable();
            }
            else
            {
                // Checked because the element combo exists only for logs that have dynamic flags.
                if (!Empty(Vulcan.__Usual.op_Implicit((object)oDynGroupElemsCB)))
                {
                    oDynGroupElemsCB.Control.TextValue = Language.GetLang("LANG_ANY");
                    oDynGroupElemsCB.Disable();
                }
            }
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual string BuildRestrictionText( params Vulcan.__Usual[] _args )
        {
            string cRet;

            string cLogFieldRestriction;
            cLogFieldRestriction = (string)((Vulcan.__Array)oLogFieldRestrictionCB.Value).__GetElement(0);

            if (ALen((Vulcan.__Array)oLogFieldRestrictionCB.Value) > 1 && Vulcan.__Usual.__InexactNotEquals(((Vulcan.__Array)oLogFieldRestrictionCB.Value).__GetElement(1), ""))
            {
                cLogFieldRestriction = (string)((Vulcan.__Usual)cLogFieldRestriction + ((Vulcan.__Usual)" - " + ((Vulcan.__Array)oLogFieldRestrictionCB.Value).__GetElement(1)));
            }

            cRet = cLogFieldRestriction;

            return cRet;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override Vulcan.__Array GetLogs( params Vulcan.__Usual[] args )
        {
            Vulcan.__Array ret;
            uint i;
            uint n;
            LogRecordManager oLogRecord;

            var aLogs = new Vulcan.__Array(new Vulcan.__Usual[0]);

            if (IsInstanceOfUsual(oLogTypeCB.Value, "LOGRECORDMANAGER"))
            {
                oLogRecord = (LogRecordManager)Vulcan.__Usual.ToObject(oLogTypeCB.Value);
                oLogRecord.AppendLog(true, LogFilterOnActionSet, LogFilterOnFieldSet, LogFilterOnDynamicFlagSet, aLogs);
            }
            else
            {
                n = ALen(this.aLogs);
                for (i = 1; i <= n; i++)
                {
                    oLogRecord = (LogRecordManager)Vulcan.__Usual.ToObject(this.aLogs.__GetElement((int)i - 1));
                    oLogRecord.AppendLog(false, LogFilterOnActionSet, LogFilterOnFieldSet, LogFilterOnDynamicFlagSet, aLogs);
                }
            }

            ret = aLogs;
            return ret;
        }

        /// <summary>
        /// Adds at most one kind of condition. Action filters take precedence over dynamic flag
        /// filters, and an unfiltered state adds nothing.
        /// </summary>
        public override void GetRestriction( SearchViewWindowResult oRestriction )
        {
            string cCondition = "";

            if (!LogFilterSet) // No filter
            {
                return;
            }
            // Action level filter
            else if (LogFilterOnActionSet)
            {
                // The first parameter is the action. For example, {"update","name"} yields "action
                // = ? AND field = ?" with the parameters "update" and "name".
                var aParameters = new Vulcan.__Array(new Vulcan.__Usual[] { ((Vulcan.__Array)oLogFieldRestrictionCB.Value).__GetElement(0) });
                cCondition = "action = ?";

                // Field level filter
                if (LogFilterOnFieldSet)
                {
                    cCondition += " AND field = ?";
                    AAdd(aParameters, ((Vulcan.__Array)oLogFieldRestrictionCB.Value).__GetElement(1));
                }
                oRestriction.AddWhereCondition("AND", cCondition, aParameters, Language.GetLang("LANG_ACTION"), Language.GetLang("LANG_SEARCH_EQUALS"), AsString(BuildRestrictionText()));
            }
            else if (LogFilterOnDynamicFlagSet)
            {
                _GetDynRestriction(oRestriction);
            }
            else
            {
                // Reached when the value is neither "any", an array nor a FlagCache, for example a
                // non-"any" string. No condition is added.
                DebugOutput("ERROR -unknown type not doing restriction", oLogFieldRestrictionCB.Value);
            }
        }

        public virtual bool LogFilterSet
        {
            get
            {
                // No filter applies when the restriction combo was never built, its value is
                // empty, or its value is the "any" string.
                var result = !(Empty(Vulcan.__Usual.op_Implicit((object)oLogFieldRestrictionCB)) ||
                    Empty(oLogFieldRestrictionCB.Value) ||
                    IsString(oLogFieldRestrictionCB.Value) && oLogFieldRestrictionCB.Value == Language.GetLang("LANG_ANY"));
                return result;
            }
        }

        public virtual bool LogFilterOnFieldSet
        {
            get
            {
                // Needs an action value with a second, non-empty element, so {"update",""} filters
                // on the action alone.
                var result = LogFilterOnActionSet
                    && ALen((Vulcan.__Array)oLogFieldRestrictionCB.Value) > 1
                    && !Empty(((Vulcan.__Array)oLogFieldRestrictionCB.Value).__GetElement(1))
                    ? true : false;

                return result;
            }
        }

        public virtual bool LogFilterOnDynamicFlagSet
        {
            get
            {
                // True only for the "change in" rows, whose values are FlagCache objects.
                var result = LogFilterSet && IsInstanceOfUsual(oLogFieldRestrictionCB.Value, "FLAGCACHE");

                return result;
            }
        }

        /// <summary>
        /// Returns false without changes when the restriction combo is missing or the name is
        /// empty. Otherwise it selects the first row whose value is a two-element array with a
        /// field equal to cFieldRestriction, so rows are tried in action order. For example, "name"
        /// matches the row valued {"update","name"} and sets the value to that array.
        /// </summary>
        public virtual bool SetLogFieldRestriction( string cFieldRestriction )
        {
            if (Empty(Vulcan.__Usual.op_Implicit((object)oLogFieldRestrictionCB)) || Empty(cFieldRestriction))
            {
                return false;
            }

            uint i;
            uint n;
            Vulcan.__Array oLogFieldRestriction;

            n = ALen(aLogFieldRestrictions);
            for (i = 1; i <= n; i++)
            {
                if (!Empty(aLogFieldRestrictions.__GetElement((int)i - 1)) && IsArray(aLogFieldRestrictions.__GetElement((int)i - 1)))
                {
                    oLogFieldRestriction = (Vulcan.__Array)aLogFieldRestrictions.__GetElement((int)i - 1);
                    // The index {1,1} reads the row's value and then its second element, which is
                    // the field, not the action.
                    if (ALen(oLogFieldRestriction) == 2 &&
                        IsArray(oLogFieldRestriction.__GetElement(1)) &&
                        ALen((Vulcan.__Array)oLogFieldRestriction.__GetElement(1)) == 2 &&
                        oLogFieldRestriction.__GetElement(new int[] { 1, 1 }) == cFieldRestriction)
                    {
                        oLogFieldRestrictionCB.Value = oLogFieldRestriction.__GetElement(1);

                        return true;
                    }
                }
            }

            return false;
        }

    }
}
