/*
 * Maps unsigned integer keys to values by appending each pair to parallel key and value arrays,
 * with a HashTable that turns a key into its 1-based slot in them. Put appends, and once the slot
 * count reaches the table's capacity it rebuilds a larger table, dropping slots cleared by Remove.
 * Remove clears a slot in place and rebuilds the table at the same capacity, so the other slots
 * keep their positions.
 */
using System;
using Vulcan;

public class HashMap
{
    protected uint nInitialHashSize;
    protected uint nExpandSize;
    /// <summary>
    /// Count of live pairs; unlike ALen(aValues), it leaves out slots cleared by Remove.
    /// </summary>
    protected uint nSize;
    protected HashTable oHashTable;
    protected Vulcan.__Array aValues;
    protected Vulcan.__Array aKeys;

    [Vulcan.Internal.ClipperCallingConventionAttribute(new System.String[] {})]
    public virtual void Clear(params Vulcan.__Usual[] args)
    {
        // Replacing the table and both arrays drops every pair. The new table is sized from
        // nInitialHashSize, so the constructor must set that field first.
        oHashTable = new HashTable();
        oHashTable.Setup(nInitialHashSize, 1);
        aValues = new Vulcan.__Array(new Vulcan.__Usual[] { });
        aKeys = new Vulcan.__Array(new Vulcan.__Usual[] { });
        nSize = 0;
        return;
    }
    public virtual uint Size
    {
        get
        {
            var RetValue = (nSize);
            return (RetValue);
        }
    }
    /// <summary>
    /// Returns the live array, which keeps NIL keys from Remove until a Put that rebuilds the table
    /// drops them.
    /// </summary>
    public virtual Vulcan.__Array KeySet
    {
        get
        {
            var RetValue = (aKeys);
            return (RetValue);
        }
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new System.String[] { "nInitialHashSize", "nExpandSize" })]
    public HashMap(params Vulcan.__Usual[] args)
    {
        var nInitialHashSize = Vulcan.__Usual._NIL;
        var nExpandSize = Vulcan.__Usual._NIL;     
        if (args != null && args.Length > 0)
        {
            nInitialHashSize = args[0];
            if (args.Length > 1)
            {
                nExpandSize = args[1];
            }
        }
        this.nInitialHashSize = 100;
        this.nExpandSize = 100;
        // Default replaces a NIL argument with the preset 100, so HashMap() gets 100 and 100, and
        // HashMap(50) gets 50 and 100.
        VulcanRTFuncs.Functions.Default(ref nInitialHashSize, (Vulcan.__Usual)(this.nInitialHashSize));
        VulcanRTFuncs.Functions.Default(ref nExpandSize, (Vulcan.__Usual)(this.nExpandSize));
        this.nInitialHashSize = (uint)(nInitialHashSize);
        this.nExpandSize = (uint)(nExpandSize);
        Clear();
    }
    public virtual bool ContainsKey(uint dwKey)
    {
        var RetValue = (bool)((oHashTable.FindValue(dwKey) != 0));
        return (RetValue);
    }
    public virtual bool ContainsValue(Vulcan.__Usual uValue)
    {
        bool RetValue;
        _CbParam1 _CbParamObj = new _CbParam1();
        _CbParamObj.uValue = uValue;
        // AScan returns the 1-based position of the first element for which the codeblock yields
        // true, or 0, so any match gives true.
        RetValue = (VulcanRTFuncs.Functions.AScan((Vulcan.__Usual)(aValues), (Codeblock)(new Codeblocks.ValueMatchCodeblock(_CbParamObj))) != 0);
        return (RetValue);
    }
    public virtual Vulcan.__Usual Get(uint dwKey)
    {
        Vulcan.__Usual RetValue;
        var dwValue = oHashTable.FindValue(dwKey);
        if (dwValue != 0)
        {
            // The table stores 1-based positions, so 1 is subtracted for the zero-based element
            // access.
            RetValue = (aValues.__GetElement((int)(dwValue) - 1));
        }
        else
        {
            RetValue = ((Vulcan.__Usual)((object)null));
        }
        return (RetValue);
    }
    [Vulcan.Internal.ClipperCallingConventionAttribute(new System.String[] {})]
    public virtual bool IsEmpty(params Vulcan.__Usual[] args)
    {
        var RetValue = (bool)(Size == 0);
        return (RetValue);
    }
    public virtual void Put(uint dwKey, Vulcan.__Usual oValue)
    {

        // ALen counts every slot, including cleared ones, so both the growth check and the new
        // position are based on slots rather than nSize.
        var nOriginalSize = VulcanRTFuncs.Functions.ALen(aValues);
        uint nNewPos;

        // Example: with the default sizes, the Put that finds 100 slots rebuilds with capacity
        // 200. If 10 of those slots were removed, the 90 survivors take positions 1 to 90 and the
        // new pair goes to 91.
        if (nOriginalSize >= oHashTable.Size)
        {
            uint nI;
            uint nCnt;
            oHashTable = new HashTable();
            oHashTable.Setup(nOriginalSize + nExpandSize, 1);    
            var aOldValues = new __Array(new Vulcan.__Usual[] {}); 
            var aOldKeys = new __Array(new Vulcan.__Usual[] {});                                                                  
            nCnt = 0;                                     
            // First eliminate all empty elements
            for (nI = 1;nI <= nOriginalSize; nI++)
            {                          
                // A slot counts as removed only when both its value and its key are empty, which
                // is what Remove writes.
                if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(aValues.__GetElement((int)(nI) - 1))) && VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(aKeys.__GetElement((int)(nI) - 1))))
                {
                    continue;
                }
                nCnt = nCnt + 1;
                VulcanRTFuncs.Functions.AAdd((Vulcan.__Usual)(aOldValues), (Vulcan.__Usual)(aValues.__GetElement((int)(nI) - 1)));
                VulcanRTFuncs.Functions.AAdd((Vulcan.__Usual)(aOldKeys), (Vulcan.__Usual)(aKeys.__GetElement((int)(nI) - 1)));
                oHashTable.AddKeyValuePair((uint)(aKeys.__GetElement((int)(nI) - 1)), nCnt);
            }            
            aValues = aOldValues;
            aKeys = aOldKeys;
            nNewPos = VulcanRTFuncs.Functions.ALen((Vulcan.__Usual)aValues) + 1;
        }
        else
        {
            nNewPos = nOriginalSize + 1;                              
        }
        // No lookup for an existing key is made, so putting a key twice appends a second slot and
        // counts it twice.
        nSize = nSize + 1;    
        oHashTable.AddKeyValuePair(dwKey, nNewPos);          
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Usual)(aValues), (Vulcan.__Usual)(oValue));                
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Usual)(aKeys), (Vulcan.__Usual)(dwKey));
    }
    public virtual void Remove(uint dwKey)
    {
        var dwIndex = oHashTable.FindValue(dwKey);
        if (dwIndex == 0)
        {
            return;
        }
        // A null value and a NIL key mark the slot removed. The arrays are not shortened, so the
        // other positions stay valid.
        aValues.__SetElement(Vulcan.__Usual.op_Implicit((object)null), (int)(dwIndex) - 1);
        aKeys.__SetElement(Vulcan.__Usual._NIL, (int)(dwIndex) - 1);
        // The index is set up again from the remaining slots, with the same capacity, so the
        // removed key is no longer found.
        var oNewHashTable = new HashTable();
        oNewHashTable.Setup((uint)(oHashTable.Size), 1);
        uint nI;
        for (nI = 1; nI <= VulcanRTFuncs.Functions.ALen(aKeys); nI++)
        {
            if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(aValues.__GetElement((int)(nI) - 1))) && VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(aKeys.__GetElement((int)(nI) - 1))))
            {
                continue;
            }
            oNewHashTable.AddKeyValuePair((uint)(aKeys.__GetElement((int)(nI) - 1)), nI);
        }
        oHashTable = oNewHashTable;
        nSize = nSize - 1;
    }
    public virtual Vulcan.__Array Values
    {
        get
        {
            var RetValue = (aValues);
            return (RetValue);
        }
    }
}
namespace Codeblocks
{
    /// <summary>
    /// AScan calls this once for each element. It reads the value to match from the shared
    /// _CbParam1 object.
    /// </summary>
    public class ValueMatchCodeblock : CodeblockImplementation
    {
        private _CbParam1 _OuterCodeblock;

        public ValueMatchCodeblock(_CbParam1 _outerObject)
        {
            _OuterCodeblock = _outerObject;
        }

        public override Vulcan.__Usual Eval(params Vulcan.__Usual[] _parameters)
        {
            var uElement = (_parameters != null && _parameters.Length > 0) ? _parameters[0] : Vulcan.__Usual._NIL;
            var _cb = _OuterCodeblock;
            return (Vulcan.__Usual)(uElement == _cb.uValue);
        }
    }
}
/// <summary>
/// Holds the value ContainsValue searches for, shared with the codeblock it creates.
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public sealed class _CbParam1
{
    public __Usual uValue;
}
