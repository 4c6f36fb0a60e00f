/*
 * Keeps four tables that bind properties of GUI objects to a DBRecord, either to a record property
 * or to a get/set method pair, and copies values both ways. The bind methods append rows, and the
 * read-only variants also lock the object. Setting Item or calling Load pushes record values into
 * each bound control, or empty strings when there is no record. _SaveBindings copies control
 * values back into the record from the two writable tables only, and Save then persists the
 * record.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

using global::Torvoza.Galtenix.Classes;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GUIElementDBItemContainer
{
    /// <summary>
    /// Current record. It may be empty, and Load and _SaveBindings each test for that before
    /// reading it.
    /// </summary>
    protected DBRecord oItem;

    [ClipperCallingConvention(new string[] { })]
    public virtual bool _SaveBindings(params __Usual[] a)
    {
        int i, n;

        // With no record nothing is written and false is returned, which makes Save skip
        // oItem.Save.
        if (VulcanRTFuncs.Functions.Empty(new __Usual((object)self_Item())))
        {
            Library.Functions.DebugOutput((__Usual)"ERROR: Empty Self:Item. Returning without saving");
            return (false);
        }

        // Rows are 1-based here, and Element converts them to 0-based indexes.
        n = (int)VulcanRTFuncs.Functions.ALen(aBindings);
        for (i = 1; i <= n; i++)
        {
            // IsReadOnly is read from the column-1 object itself, not from its Control, and such
            // rows are skipped.
            if ((bool)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(Element(aBindings, i, 1)), "IsReadOnly"))
            {
                continue;
            }

            // A row {obj, "Text", "Name"} sets oItem:Name to obj:Control:Text.
            VulcanRTFuncs.Functions.IVarPut(oItem, (string)Element(aBindings, i, 3), VulcanRTFuncs.Functions.IVarGet(Control(aBindings, i), (string)Element(aBindings, i, 2)));
        }

        // Method rows call "set" plus the base with uParam first and the control value second, so
        // base "Price" with uParam 2 becomes oItem:setPrice(2, value). aOnlyReadBindings and
        // aMethodReadOnlyBindings are never written back.
        n = (int)VulcanRTFuncs.Functions.ALen(aMethodBindings);
        for (i = 1; i <= n; i++)
        {
            VulcanRTFuncs.Functions.Send(new __Usual[] {
                new __Usual((object)oItem),
                (__Usual)VulcanRTFuncs.Functions.String2Symbol((string)((__Usual)"set" + Element(aMethodBindings, i, 3))),
                Element(aMethodBindings, i, 4),
                VulcanRTFuncs.Functions.IVarGet(Control(aMethodBindings, i), (string)Element(aMethodBindings, i, 2)) });
        }

        return (true);
    }

    /// <summary>
    /// Arguments that are not passed stay NIL in the stored row. The object passed in is returned
    /// unchanged.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oControl", "sControlProperty", "cItemMethodBase", "uParam" })]
    public virtual __Usual bindMethod(params __Usual[] a)
    {
        __Usual oControl = default(__Usual);
        __Usual sControlProperty = default(__Usual);
        __Usual cItemMethodBase = default(__Usual);
        __Usual uParam = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oControl = a[0];
            if (a.Length > 1)
            {
                sControlProperty = a[1];
                if (a.Length > 2)
                {
                    cItemMethodBase = a[2];
                    if (a.Length > 3)
                    {
                        uParam = a[3];
                    }
                }
            }
        }

        // There is no duplicate check, so binding the same object twice adds two rows and both are
        // processed.
        VulcanRTFuncs.Functions.AAdd(aMethodBindings, (__Usual)new __Array(new __Usual[] { oControl, sControlProperty, cItemMethodBase, uParam }));

        return (oControl);
    }

    /// <summary>
    /// Appends a three-column row {control owner, control property name, item property name}, and
    /// missing arguments stay NIL.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oControl", "sControlProperty", "sItemProperty" })]
    public virtual __Usual bind(params __Usual[] a)
    {
        __Usual oControl = default(__Usual);
        __Usual sControlProperty = default(__Usual);
        __Usual sItemProperty = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oControl = a[0];
            if (a.Length > 1)
            {
                sControlProperty = a[1];
                if (a.Length > 2)
                {
                    sItemProperty = a[2];
                }
            }
        }

        VulcanRTFuncs.Functions.AAdd(aBindings, (__Usual)new __Array(new __Usual[] { oControl, sControlProperty, sItemProperty }));

        return oControl;
    }

    public virtual DBRecord Item
    {
        get { return this.oItem; }
        // Assigning a record immediately refreshes every bound control through Load.
        set
        {
            oItem = value;
            this.Load();
        }
    }

    /// <summary>
    /// Refreshes controls bound to one record property from the current record.
    /// </summary>
    public virtual void ReLoadProperty(__Symbol sItemProperty)
    {
        this.ReLoadPropertyFromItem(new __Usual((object)this.oItem), (__Usual)sItemProperty);
    }

    [ClipperCallingConvention(new string[] { "oItem", "sItemProperty" })]
    public virtual void ReLoadPropertyFromItem(params __Usual[] a)
    {
        __Usual oItem = default(__Usual);
        __Usual sItemProperty = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oItem = a[0];
            if (a.Length > 1)
            {
                sItemProperty = a[1];
            }
        }

        // With an empty record the controls are left as they are, unlike Load, which blanks them.
        if (VulcanRTFuncs.Functions.Empty(oItem))
        {
            return;
        }

        int count = (int)VulcanRTFuncs.Functions.ALen(this.aBindings);
        for (int x = 1; x <= count; x++)
        {
            // Only the first matching row is refreshed before returning. The read-only table is
            // searched only when no writable row matches, and method bindings are never searched.
            if (Element(aBindings, x, 3) == sItemProperty)
            {
                VulcanRTFuncs.Functions.IVarPut(Control(this.aBindings, x), (string)Element(aBindings, x, 2), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oItem), (string)Element(aBindings, x, 3)));
                return;
            }
        }

        count = (int)VulcanRTFuncs.Functions.ALen(this.aOnlyReadBindings);
        for (int x = 1; x <= count; x++)
        {
            if (Element(aOnlyReadBindings, x, 3) == sItemProperty)
            {
                VulcanRTFuncs.Functions.IVarPut(Control(this.aOnlyReadBindings, x), (string)Element(aOnlyReadBindings, x, 2), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oItem), (string)Element(aOnlyReadBindings, x, 3)));
                return;
            }
        }
    }

    [ClipperCallingConvention(new string[] { "oControl", "sControlProperty", "cItemMethodBase", "uParam" })]
    public virtual __Usual bindMethodReadOnly(params __Usual[] a)
    {
        __Usual oControl = default(__Usual);
        __Usual sControlProperty = default(__Usual);
        __Usual cItemMethodBase = default(__Usual);
        __Usual uParam = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oControl = a[0];
            if (a.Length > 1)
            {
                sControlProperty = a[1];
                if (a.Length > 2)
                {
                    cItemMethodBase = a[2];
                    if (a.Length > 3)
                    {
                        uParam = a[3];
                    }
                }
            }
        }

        VulcanRTFuncs.Functions.AAdd(aMethodReadOnlyBindings, (__Usual)new __Array(new __Usual[] { oControl, sControlProperty, cItemMethodBase, uParam }));

        // The object is locked after its row is added, so the binding is stored even if it offers
        // no read-only method.
        SetControlReadOnly(oControl);

        return (oControl);
    }

    [ClipperCallingConvention(new string[] { "oControl", "sControlProperty", "sItemProperty" })]
    public virtual __Usual bindOnlyRead(params __Usual[] a)
    {
        __Usual oControl = default(__Usual);
        __Usual sControlProperty = default(__Usual);
        __Usual sItemProperty = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oControl = a[0];
            if (a.Length > 1)
            {
                sControlProperty = a[1];
                if (a.Length > 2)
                {
                    sItemProperty = a[2];
                }
            }
        }

        VulcanRTFuncs.Functions.AAdd(aOnlyReadBindings, (__Usual)new __Array(new __Usual[] { oControl, sControlProperty, sItemProperty }));

        SetControlReadOnly(oControl);

        return oControl;
    }

    /// <summary>
    /// Replaces the record without calling Load, so controls keep showing the previous record's
    /// values.
    /// </summary>
    public virtual DBRecord ItemNoLoad
    {
        set { oItem = value; }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Load(params __Usual[] a)
    {
        int i, n;

        // Loads the tables in order: plain, read-only plain, method, and read-only method.
        n = (int)VulcanRTFuncs.Functions.ALen(this.aBindings);
        for (i = 1; i <= n; i++)
        {
            // The empty-record test is repeated for each row. Every control is then set to an
            // empty string, whatever its type.
            if (VulcanRTFuncs.Functions.Empty(new __Usual((object)this.oItem)))
            {
                VulcanRTFuncs.Functions.IVarPut(Control(this.aBindings, i), (string)Element(aBindings, i, 2), (__Usual)"");
            }
            else
            {
                VulcanRTFuncs.Functions.IVarPut(Control(this.aBindings, i), (string)Element(aBindings, i, 2), VulcanRTFuncs.Functions.IVarGet(this.oItem, (string)Element(aBindings, i, 3)));
            }
        }

        n = (int)VulcanRTFuncs.Functions.ALen(this.aOnlyReadBindings);
        for (i = 1; i <= n; i++)
        {
            if (VulcanRTFuncs.Functions.Empty(new __Usual((object)this.oItem)))
            {
                VulcanRTFuncs.Functions.IVarPut(Control(this.aOnlyReadBindings, i), (string)Element(aOnlyReadBindings, i, 2), (__Usual)"");
            }
            else
            {
                VulcanRTFuncs.Functions.IVarPut(Control(this.aOnlyReadBindings, i), (string)Element(aOnlyReadBindings, i, 2), VulcanRTFuncs.Functions.IVarGet(this.oItem, (string)Element(aOnlyReadBindings, i, 3)));
            }
        }

        n = (int)VulcanRTFuncs.Functions.ALen(aMethodBindings);
        for (i = 1; i <= n; i++)
        {
            if (VulcanRTFuncs.Functions.Empty(new __Usual((object)this.oItem)))
            {
                VulcanRTFuncs.Functions.IVarPut(Control(this.aMethodBindings, i), (string)Element(aMethodBindings, i, 2), (__Usual)"");
            }
            else
            {
                // The getter receives uParam as its only argument, so base "Price" with uParam 2
                // becomes oItem:getPrice(2).
                VulcanRTFuncs.Functions.IVarPut(Control(this.aMethodBindings, i), (string)Element(aMethodBindings, i, 2), VulcanRTFuncs.Functions.Send(new __Usual[] {
                    new __Usual((object)this.oItem),
                    (__Usual)VulcanRTFuncs.Functions.String2Symbol((string)((__Usual)"get" + Element(this.aMethodBindings, i, 3))),
                    Element(this.aMethodBindings, i, 4) }));
            }
        }

        n = (int)VulcanRTFuncs.Functions.ALen(aMethodReadOnlyBindings);
        for (i = 1; i <= n; i++)
        {
            if (VulcanRTFuncs.Functions.Empty(new __Usual((object)this.oItem)))
            {
                VulcanRTFuncs.Functions.IVarPut(Control(this.aMethodReadOnlyBindings, i), (string)Element(aMethodReadOnlyBindings, i, 2), (__Usual)"");
            }
            else
            {
                VulcanRTFuncs.Functions.IVarPut(Control(this.aMethodReadOnlyBindings, i), (string)Element(aMethodReadOnlyBindings, i, 2), VulcanRTFuncs.Functions.Send(new __Usual[] {
                    new __Usual((object)this.oItem),
                    (__Usual)VulcanRTFuncs.Functions.String2Symbol((string)((__Usual)"get" + Element(this.aMethodReadOnlyBindings, i, 3))),
                    Element(this.aMethodReadOnlyBindings, i, 4) }));
            }
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual bool Save(params __Usual[] a)
    {
        // The record is saved only when the bindings were written, which means the record was not
        // empty. The result is the record's own Save result.
        if (this._SaveBindings())
        {
            return (oItem.Save());
        }
        return (false);
    }

    public virtual void SaveToItem(DBRecord oItem)
    {
        // Replaces the record and writes the control values into it. It does not reload controls,
        // does not persist the record, and ignores the result of _SaveBindings.
        this.oItem = oItem;
        this._SaveBindings();
    }

    private DBRecord self_Item()
    {
        return this.oItem;
    }

    /// <summary>
    /// Converts 1-based row and column numbers to the 0-based indexes __GetElement takes, so row 1,
    /// column 3 reads index [0, 2].
    /// </summary>
    private static __Usual Element(__Array list, int row, int column)
    {
        return list.__GetElement(new int[] { row - 1, column - 1 });
    }

    private static object Control(__Array list, int row)
    {
        // Column 1 holds an object whose Control property is the actual target of IVarGet and
        // IVarPut.
        return __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(Element(list, row, 1)), "Control"));
    }

    private static void SetControlReadOnly(__Usual oControl)
    {
        // SETALWAYSREADONLY is preferred, and SETREADONLY is used only when it is absent. If the
        // object has neither, nothing happens.
        if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(oControl), "SETALWAYSREADONLY"))
        {
            VulcanRTFuncs.Functions.Send(new __Usual[] { oControl, (__Usual)new __Symbol("SETALWAYSREADONLY"), (__Usual)true });
        }
        else if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(oControl), "SETREADONLY"))
        {
            VulcanRTFuncs.Functions.Send(new __Usual[] { oControl, (__Usual)new __Symbol("SETREADONLY"), (__Usual)true });
        }
    }

    /// <summary>
    /// Rows are {object, control property, item property}, and aOnlyReadBindings uses the same
    /// layout.
    /// </summary>
    protected __Array aBindings = new __Array(new __Usual[0]);
    protected __Array aOnlyReadBindings = new __Array(new __Usual[0]);
    /// <summary>
    /// Rows are {object, control property, item method base, uParam}, and aMethodReadOnlyBindings
    /// uses the same layout.
    /// </summary>
    protected __Array aMethodBindings = new __Array(new __Usual[0]);
    protected __Array aMethodReadOnlyBindings = new __Array(new __Usual[0]);
}
