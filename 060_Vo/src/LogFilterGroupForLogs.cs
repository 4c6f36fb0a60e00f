/*
 * Builds a filter panel for choosing which log to view and narrowing it by action and field, or by
 * a dynamic flag and one of its group elements, then turns those choices into query restrictions
 * and log lists. Draw fills a log-type combo from aLogs and, once a log is known, a restriction
 * combo from an SQL query over that log's action table plus one entry per dynamic flag. Changes in
 * the restriction combo come back through Draw and refill the group-element combo. The LogFilter*
 * properties sort the restriction combo's current value by its type: the "any" string, an action
 * array, or a FlagCache. GetRestriction and GetLogs build on those properties, and GetLogs reads
 * oLogTypeCB, which Draw creates, so Draw must run first.
 */
using System;
using System.Diagnostics;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Library;
using Functions = VulcanRTFuncs.Functions;
/// <summary>
/// The LogFilterGroupForLogs class.
/// </summary>
public class LogFilterGroupForLogs : LogFilterGroup
{
	/// <summary>
	/// Hands all constructor arguments straight to LogFilterGroup.
	/// </summary>
	public LogFilterGroupForLogs(params Vulcan.__Usual[] args) : base(args) { }
    //! The array of logs.
    protected __Array aLogs = null;
    //! A combo box with the logs.
    protected GUIElementComboBox oLogTypeCB = null;
    //! The subtype of the log view.
    protected string cLogViewSubType = "";
    //! The combo box with restrictions.
    protected GUIElementComboBox oLogFieldRestrictionCB = null;
    //! The combo box to get dynamic elements.
    protected GUIElementComboBox oDynGroupElemsCB = null;
    //! The array of flags to limit on.
    protected __Array aDynFlagsToLimitTo = null;
    //! The array with all field restrictions.
    protected __Array aLogFieldRestrictions = null;
    /// <summary>
    /// Returns false and creates nothing when the cache is empty. Otherwise it builds flag rows
    /// {name, FlagCache} behind an {any, null} row, plus a group-element combo that holds only
    /// "any" until a flag is chosen.
    /// </summary>
    public virtual bool _BuildCacheFields(WindowCache oCache, DynamicGUIDrawer oDrawer)
    {
        if (!Functions.Empty(oCache))
        {
            __Array aFlagElements = new __Array(new __Usual[] {new __Array(new __Usual[] {Language.GetLang("LANG_ANY"), __Usual.op_Implicit((object)null)})});
            __Array aFlags = oCache.Flags;
            // The loop counter runs from 1 while __GetElement is 0-based, hence the nI - 1.
            for (uint nI = 1; nI <= Functions.ALen(aFlags); nI ++)
            {
                FlagCache oFlag = (FlagCache)__Usual.ToObject(aFlags.__GetElement((int)nI - 1));
                Functions.AAdd(aFlagElements, new __Array(new __Usual[] {oFlag.Name, oFlag}));
            }
            oLogFieldRestrictionCB = new GUIElementComboBox(new __Usual[] {aFlagElements, 4, __Usual._NIL, __Usual._NIL, false});
            oLogFieldRestrictionCB.DefaultVal = Language.GetLang("LANG_ANY");
            oDynGroupElemsCB = new GUIElementComboBox(new __Usual[] {new __Array(new __Usual[] {new __Array(new __Usual[] {Language.GetLang("LANG_ANY"), __Usual.op_Implicit((object)null)})}), 4, __Usual._NIL, __Usual._NIL, false});
            oDynGroupElemsCB.DefaultVal = Language.GetLang("LANG_ANY");
            oDrawer.Add(oLogFieldRestrictionCB);
            oDrawer.Add(oDynGroupElemsCB);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Adds the flag condition and, only when a group element is also chosen, a second AND
    /// condition on group and element numbers. The element condition is labelled with the combo's
    /// visible text.
    /// </summary>
    public virtual void _GetDynRestriction(SearchViewWindowResult oRestriction)
    {
        if (Functions.IsInstanceOfUsual(oLogFieldRestrictionCB.Value, "FLAGCACHE"))
        {
            FlagCache oFlag = (FlagCache)__Usual.ToObject(oLogFieldRestrictionCB.Value);
            oRestriction.AddWhereCondition("AND", "log.flag_no = ?", new __Array(new __Usual[] {oFlag.FlagNo}), Language.GetLang("LANG_DYN_FLAG"), Functions.Lower(Language.GetLang("LANG_SEARCH_EQUALS")), Functions.AsString(oFlag.Name));
            // The "any" row carries null, so choosing it fails this type check and only the flag
            // condition is applied.
            if (Functions.IsInstanceOfUsual(oDynGroupElemsCB.Value, "GROUPELEMENTCACHE"))
            {
                GroupElementCache oElem = (GroupElementCache)__Usual.ToObject(oDynGroupElemsCB.Value);
                oRestriction.AddWhereCondition("AND", "log.group_no = ? AND log.group_element_no = ?", new __Array(new __Usual[] {oElem.Group.GroupNo, oElem.GroupElementNo}), Language.GetLang("LANG_FIELD"), Functions.Lower(Language.GetLang("LANG_SEARCH_EQUALS")), Functions.AsString(oDynGroupElemsCB.Control.TextValue));
            }
        }
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void _HandleFlagSelectionChanged(params __Usual[] _p)
    {
        // Filled per element; an element whose group and element labels are both empty gives an
        // empty label and is left out.
        string cLabel = "";
        if (Functions.IsInstanceOfUsual(oLogFieldRestrictionCB.Value, "FLAGCACHE"))
        {
            FlagCache oFlag = (FlagCache)__Usual.ToObject(oLogFieldRestrictionCB.Value);
            __Array aComboBoxElements = new __Array(new __Usual[] {new __Array(new __Usual[] {Language.GetLang("LANG_ANY"), __Usual.op_Implicit((object)null)})});
            __Array groups = (__Array)oFlag.Groups;
            for (uint nI = 1; nI <= Functions.ALen(groups); nI ++)
            {
                GroupCache oGroup = (GroupCache)__Usual.ToObject(groups.__GetElement((int)nI - 1));
                __Array elements = oGroup.Elements;
                for (uint nI2 = 1; nI2 <= Functions.ALen(elements); nI2 ++)
                {
                    GroupElementCache oElem = (GroupElementCache)__Usual.ToObject(elements.__GetElement((int)nI2 - 1));
                    // Joins the labels with " - " only when both are present: group "Size" and
                    // element "Large" give "Size - Large", while an empty group label gives just
                    // "Large".
                    cLabel = oGroup.Label + (!Functions.Empty(oGroup.Label) && !Functions.Empty(oElem.Label) ? " - " : "") + oElem.Label;
                    if (!Functions.Empty(cLabel))
                    {
                        Functions.AAdd(aComboBoxElements, new __Array(new __Usual[] {cLabel, oElem}));
                    }
                }
            }
            // Replaces the whole item list, then resets the text to "any" so no element from the
            // previous flag stays selected.
            ComboBox oComboBox = (ComboBox)oDynGroupElemsCB.Control;
            oComboBox.FillUsing(new __Usual[] {aComboBoxElements});
            oComboBox.TextValue = Language.GetLang("LANG_ANY");
            oDynGroupElemsCB.Enable();
        }
        else
        {
            // The group-element combo exists only when the log has dynamic flags, so it is checked
            // before being reset and disabled.
            if (!Functions.Empty(oDynGroupElemsCB))
            {
                oDynGroupElemsCB.Control.TextValue = Language.GetLang("LANG_ANY");
                oDynGroupElemsCB.Disable();
            }
        }
    }
    /// <summary>
    /// Works in two modes. An event from the restriction combo only refreshes the group elements.
    /// Any other call rebuilds the panel from scratch at nX, nY.
    /// </summary>
    public override void Draw(int nX, int nY, ComboBox oCB, Vulcan.VO.Window oWin)
    {
        LogRecordManager oLog = null;
        DynamicGUIDrawer oDrawer;
        SQLQuery oQry;
        string cTableName = "";
        string cAction = "";
        string cField = "";
        // The restriction combo is checked first so that picking a flag does not tear down and
        // redraw the panel.
        if (!Functions.Empty(oCB) && !Functions.Empty(oLogFieldRestrictionCB) && oCB == oLogFieldRestrictionCB.Control)
        {
            _HandleFlagSelectionChanged();
        }
        else
        {
            if (!Functions.Empty(oBorder))
            {
                // The old restriction combo is dropped because a new one is made only when a log
                // is selected; otherwise LogFilterSet would keep reading a stale choice.
                Hide();
                oLogFieldRestrictionCB = null;
            }
            oDrawerProperties.BorderLabel = Language.GetLang("LANG_LOGS") + " / " + Language.GetLang("LANG_ACTIONS");
            oDrawer = new DynamicGUIDrawer(new __Usual[] {__Usual.op_Implicit(oDrawerProperties)});
            //Log type
            oWin.Pointer = new global::Vulcan.VO.Pointer(new __Usual[] {5});
            __Array aLogNames = new __Array(new __Usual[] { });
            // An "any" row is offered only when there are several logs. Its value is the "any"
            // string, which makes GetLogs gather all logs.
            if (Functions.ALen(aLogs) > 1)
            {
                Functions.AAdd(aLogNames, new __Array(new __Usual[] {Language.GetLang("LANG_ANY"), Language.GetLang("LANG_ANY")}));
            }
            for (uint nI = 1; nI <= Functions.ALen(aLogs); nI ++)
            {
                LogRecordManager aLog = (LogRecordManager)__Usual.ToObject(aLogs.__GetElement((int)nI - 1));
                Functions.AAdd(aLogNames, new __Array(new __Usual[] {aLog.LogName, __Usual.op_Implicit(aLog)}));
            }
            oLogTypeCB = new GUIElementComboBox(new __Usual[] {aLogNames, 4, __Usual._NIL, __Usual._NIL, false});
            oDrawer.Add(oLogTypeCB);
            // Chooses the log in priority order: the value of the combo that raised the event,
            // then the only log in aLogs, then a match on cLogViewSubType.
            if (!Functions.Empty(oCB) && Functions.IsInstanceOfUsual(oCB.Value, "LOGRECORDMANAGER"))
            {
                oLog = (LogRecordManager)__Usual.ToObject(oCB.Value);
            }
            else if (Functions.ALen(aLogs) == 1)
            {
                oLog = (LogRecordManager)__Usual.ToObject(aLogs.__GetElement(0));
            }
            else
            {
                if (!Functions.Empty(cLogViewSubType))
                {
                    for (uint nI = 1; nI <= Functions.ALen(aLogs); nI ++)
                    {
                        LogRecordManager aLog = (LogRecordManager)__Usual.ToObject(aLogs.__GetElement((int)nI - 1));
                        if (aLog.LogViewSubType == cLogViewSubType)
                        {
                            oLog = aLog;
                            break;
                        }
                    }
                    cLogViewSubType = "";
                }
            }
            if (Functions.Empty(__Usual.op_Implicit(oLog)))
            {
                oLogTypeCB.DefaultVal = Language.GetLang("LANG_ANY");
            }
            else
            {
                oLogTypeCB.DefaultVal = oLog;
            }
            //FILTER STUFF
            oWin.Pointer = new global::Vulcan.VO.Pointer(new __Usual[] {5});
            if (!Functions.Empty(__Usual.op_Implicit(oLog)))
            {
                // Restrictions are offered only for a selected log; with "any" as the log, no
                // restriction combo is drawn.
                aLogFieldRestrictions = new __Array(new __Usual[] {Language.GetLang("LANG_ANY")});
                if (oLog.LogHasActionAttribute)
                {
                    if (oLog.LogHasFieldAttribute)
                    {
                        // Groups by the selected columns so each action, or action and field pair,
                        // appears once in sorted order.
                        cTableName = "SELECT action, field FROM " + oLog.LogTableToGetActionsFrom + " GROUP BY 1,2 ORDER BY 1,2";
                    }
                    else
                    {
                        cTableName = "SELECT action FROM " + oLog.LogTableToGetActionsFrom + " GROUP BY 1 ORDER BY 1";
                    }
                    oQry = new SQLQuery(new __Usual[] {__Usual.op_Implicit(oProject.Connection), cTableName, new __Array(new __Usual[] { }), oProject.Debug, false});
                    if (oQry.Success)
                    {
                        while (!oQry.EOF)
                        {
                            cAction = Library.Functions.FromDBToString(oQry.FieldGetByName("action"));
                            if (oLog.LogHasFieldAttribute)
                            {
                                cField = Library.Functions.FromDBToString(oQry.FieldGetByName("field"));
                                // For example, action "UPDATE" with field "price" becomes label
                                // "UPDATE - price" with value {"UPDATE", "price"}; an empty field
                                // leaves the label as just the action.
                                Functions.AAdd(aLogFieldRestrictions, new __Array(new __Usual[] {cAction + (!Functions.Empty(cField) ? " - " + cField : ""), new __Array(new __Usual[] {cAction, cField})}));
                            }
                            else
                            {
                                // Action-only rows hold a one-element array, so
                                // LogFilterOnFieldSet is false for them.
                                Functions.AAdd(aLogFieldRestrictions, new __Array(new __Usual[] {cAction, new __Array(new __Usual[] {cAction})}));
                            }
                            oQry.Skip(1);
                        }
                    }
                    // The query is closed whether or not it succeeded.
                    oQry.Close();
                }
                //Dyn flag limitation
                __Array aDynFlags = oLog.DynFlagsForLog;
                for (uint nI = 1; nI <= Functions.ALen(aDynFlags); nI ++)
                {
                    FlagCache oFlag = (FlagCache)__Usual.ToObject(aDynFlags.__GetElement((int)nI - 1));
                    // These rows carry the FlagCache itself, which is what
                    // LogFilterOnDynamicFlagSet and _HandleFlagSelectionChanged test for.
                    Functions.AAdd(aLogFieldRestrictions, new __Array(new __Usual[] {Language.GetLang("LANG_CHANGE_IN") + " - " + oFlag.Name, oFlag}));
                }
                oLogFieldRestrictionCB = new GUIElementComboBox(new __Usual[] {aLogFieldRestrictions, 4, __Usual._NIL, __Usual._NIL, false});
                oLogFieldRestrictionCB.DefaultVal = Language.GetLang("LANG_ANY");
                oDrawer.Add(oLogFieldRestrictionCB);
                // The group-element combo is added only when the log has at least one dynamic
                // flag.
                if (Functions.ALen(aDynFlags) > 0)
                {
                    oDynGroupElemsCB = new GUIElementComboBox(new __Usual[] {new __Array(new __Usual[] {new __Array(new __Usual[] {Language.GetLang("LANG_ANY"), __Usual.op_Implicit((object)null)})}), 4, __Usual._NIL, __Usual._NIL, false});
                    oDynGroupElemsCB.DefaultVal = Language.GetLang("LANG_ANY");
                    oDrawer.Add(oDynGroupElemsCB);
                }
            }
            oWin.Pointer = new global::Vulcan.VO.Pointer(new __Usual[] {6});
            oDrawer.Draw(new __Usual[] {oWin, new global::Vulcan.VO.Point(new __Usual[] {nX, nY})});
            if (!Functions.Empty(oDynGroupElemsCB))
            {
                // Stays disabled until a flag is picked and _HandleFlagSelectionChanged fills and
                // enables it.
                oDynGroupElemsCB.Disable();
            }
            // Lists the combo controls whose events this group takes; the restriction combo is
            // included only when it was built.
            aCBControlsToGetEventsFrom = new __Array(new __Usual[] {oLogTypeCB.Control});
            if (!Functions.Empty(oLogFieldRestrictionCB))
            {
                Functions.AAdd((__Array)aCBControlsToGetEventsFrom, oLogFieldRestrictionCB.Control);
            }
            // Keeps the border and elements so a later rebuild can hide them first.
            oBorder = oDrawer.GroupBorder;
            aElements = oDrawer.GUIElements;
        }
    }
	public virtual bool LogFilterSet
	{
		get
		{
			// True only when the restriction combo exists and its value is neither empty nor the
			// "any" string; any array or object value counts as set.
			bool a = !Functions.Empty(oLogFieldRestrictionCB) && (!Functions.Empty(oLogFieldRestrictionCB.Value) && (!Functions.IsString(oLogFieldRestrictionCB.Value) || oLogFieldRestrictionCB.Value != Language.GetLang("LANG_ANY")));
			return a;
		}
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override __Array GetLogs(params __Usual[] _p)
    {
        __Array aList = new __Array(new __Usual[] { });
        if (Functions.IsInstanceOfUsual(oLogTypeCB.Value, "LOGRECORDMANAGER"))
        {
            LogRecordManager oLog = (LogRecordManager)__Usual.ToObject(oLogTypeCB.Value);
            oLog.AppendLog(true, LogFilterOnActionSet, LogFilterOnFieldSet, LogFilterOnDynamicFlagSet, aList);
        }
        else
        {
            for (uint nI = 1; nI <= Functions.ALen(aLogs); nI ++)
            {
                LogRecordManager aLog = (LogRecordManager)__Usual.ToObject(aLogs.__GetElement((int)nI - 1));
                aLog.AppendLog(false, LogFilterOnActionSet, LogFilterOnFieldSet, LogFilterOnDynamicFlagSet, aList);
            }
        }
        return aList;
    }
	public virtual bool LogFilterOnActionSet
	{
		get
		{
			// Action rows are the only rows whose value is an array, so an array value means an
			// action was picked.
			bool a = LogFilterSet && Functions.IsArray(oLogFieldRestrictionCB.Value);
			return a;
		}
    }
    public override void GetRestriction(SearchViewWindowResult oRestriction)
    {
        // The checks run in this order: no filter, then action, then dynamic flag; each row value
        // type matches only one branch.
        string cCond = "";
        //If no log type/action filter selected, we dont do anything. Shows ALL logs
        if (!LogFilterSet)
        {
            
        }
        else if (LogFilterOnActionSet)
        {
            // Action and field values are passed as bound parameters for the "?" placeholders, in
            // the same order as they appear in cCond.
            __Array aEvent = new __Array(new __Usual[] {((__Array)oLogFieldRestrictionCB.Value).__GetElement(0)});
            cCond = "action = ?";
            if (LogFilterOnFieldSet)
            {
                cCond += " AND field = ?";
                Functions.AAdd(aEvent, ((__Array)oLogFieldRestrictionCB.Value).__GetElement(1));
            }
            oRestriction.AddWhereCondition("AND", cCond, aEvent, Language.GetLang("LANG_ACTION"), Language.GetLang("LANG_SEARCH_EQUALS"), Functions.AsString(oLogFieldRestrictionCB.Control.TextValue));
        }
        else if (LogFilterOnDynamicFlagSet)
        {
            _GetDynRestriction(oRestriction);
        }
        else
        {
            // Reached only if the value is set but is neither an array nor a FlagCache.
            Library.Functions.DebugOutput(new Vulcan.__Usual[] {"ERROR -unknown type not doing restriction", oLogFieldRestrictionCB.Value});
        }
    }
	public virtual bool LogFilterOnFieldSet
	{
		get
		{
			// Needs a second, non-empty element: {"UPDATE", "price"} filters on the field, while
			// {"UPDATE", ""} filters on the action alone.
			bool a = LogFilterOnActionSet && Functions.ALen((__Array)oLogFieldRestrictionCB.Value) > 1 && !Functions.Empty(((__Array)oLogFieldRestrictionCB.Value).__GetElement(1));
			return a;
		}
    }
    /// <summary>
    /// Selects the first restriction row whose value is a two-element array and whose second
    /// element, the field, equals the argument. Returns false when the combo is missing, the
    /// argument is empty or nothing matches. Action-only rows, flag rows and the "any" entry are
    /// never selected.
    /// </summary>
    public virtual bool SetLogFieldRestriction(string cFieldRestriction)
    {
        if (Functions.Empty(oLogFieldRestrictionCB) || Functions.Empty(cFieldRestriction))
        {
            return false;
        }
        for (uint nI = 1; nI <= Functions.ALen(aLogFieldRestrictions); nI ++)
        {
            if (!Functions.Empty(aLogFieldRestrictions.__GetElement((int)nI - 1)) && Functions.IsArray(aLogFieldRestrictions.__GetElement((int)nI - 1)))
            {
                __Array aRow = (__Array)aLogFieldRestrictions.__GetElement((int)nI - 1);
                if (Functions.ALen(aRow) == 2 && Functions.IsArray(aRow.__GetElement(1)) && Functions.ALen((__Array)aRow.__GetElement(1)) == 2 && aRow.__GetElement(new int[] {1, 1}) == cFieldRestriction)
                {
                    oLogFieldRestrictionCB.Value = aRow.__GetElement(1);
                    return true;
                }
            }
        }
        return false;
    }
	public virtual bool LogFilterOnDynamicFlagSet
	{
		get
		{
			// FlagCache values come only from the dynamic-flag rows, so this is true exactly when
			// a flag is chosen.
			bool a = LogFilterSet && Functions.IsInstanceOfUsual(oLogFieldRestrictionCB.Value, "FLAGCACHE");
			return a;
		}
    }
}
