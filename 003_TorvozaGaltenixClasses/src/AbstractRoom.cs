/*
 * Holds the shared state and database actions for a room of a project: planned area, equipment
 * cost, audit stamps, zones and named descriptions. Audit getters fill their cached strings on
 * first read through abstract GetLastChanged... methods that subclasses supply, and copy methods
 * call database functions with this room's id and another one. Zone and description lookups load
 * their arrays first, then scan them with TypeMatchBlock. Descriptions are a name/value array
 * mirrored to the table named in cRoomDescriptionTable, which must be set before LoadDescriptions
 * or SetRoomDescription run. Setters of persisted fields raise lHasChanged only when the value
 * really differs.
 */
using SQLQuery = Vo.Library.SQLQuery;

namespace Torvoza.Galtenix.Classes {
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using static Languages.Language;
using static global::Library.Functions;
using static VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public abstract class AbstractRoom : DBItem
{
    protected __VOFloat nProgrammedSqm;
    protected __VOFloat nProgrammedGrossSqm;
    protected int nRFPType;
    protected int nRoomSurfaceTreatmentType;
/// <summary>
/// Rows of at least two columns, type in column 1 and name in column 2, as read by GetZone; filled
/// by the subclass through LoadZoneInfo.
/// </summary>
public    __Array aZones;
    protected __VOFloat nNetEquipmentCost;
    protected __VOFloat nGrossEquipmentCost;
    /// <summary>
    /// Rows of name and value built by LoadDescriptions, one per field defined for the description
    /// table; SetRoomDescription keeps column 2 in step with the database.
    /// </summary>
    protected __Array aRoomDescriptor;
public AbstractRoom(int nId, Project oProject ) : base(nId, oProject) 
{
}

/// <summary>
/// Called by GetZone before every lookup.
/// </summary>
public abstract void LoadZoneInfo();

protected string cRoomFunctionNumber = "";
/// <summary>
/// Audit strings in this block are caches; an empty one means not yet read, so the lazy getters
/// query again on each read while it stays empty.
/// </summary>
protected string cRFPChanged = "";
protected string cRFPChangedBy = "";
protected string cEquipmentChanged = "";
protected string cEquipmentChangedBy = "";
protected string cRFPCreated = "";
protected string cRFPCreatedBy = "";
protected string cEquipmentCreated = "";
protected string cEquipmentCreatedBy = "";
protected string cRoomSurfaceTreatmentChanged = "";
protected string cRoomSurfaceTreatmentChangedBy = "";
protected string cRoomSurfaceTreatmentCreated = "";
protected string cRoomSurfaceTreatmentCreatedBy = "";
protected string cNote = "";
protected string cZoneTable= "";
protected bool lCostLoaded= false;
public bool lZonesLoaded= false;
/// <summary>
/// Guards LoadDescriptions so the table is read once per instance; the DescriptionsRead setter
/// clears it to force a reload.
/// </summary>
protected bool lDescriptionsRead= false;
protected string cRoomDescriptionTable= "";
    public virtual string RoomSurfaceTreatmentChanged
{
    get
    {
        // An empty cache triggers the subclass loader, which is expected to fill this field.
        if (VulcanRTFuncs.Functions.Empty( cRoomSurfaceTreatmentChanged)) 
            GetLastChangedRoomSurfaceTreatment();
        
        return cRoomSurfaceTreatmentChanged;
    }
    
}
    public virtual bool CopyRoomSurfaceTreatmentFrom(int nID)
    {
        // Copying a room onto itself is refused with a message box before any query runs.
        if (this.nID == nID) 
        {
            ErrorMsgBox(GetLang("LANG_ERROR"), GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
            return false;
        }
        // The other room's id goes first and this room's second, the reverse of
        // CopyRoomSurfaceTreatment, so the two methods copy in opposite directions.
        SQLQuery oQ=new SQLQuery(this.oProject.Connection,"SELECT copy_room_surface_treatment(?,?)", new __Array(nID, this.nID), false);
        var ret=oQ.Success;
        oQ.Close();
        return ret;
    }
    public virtual string Note
{
    get
    {
        return cNote;
    }
    
    set
    {
        // Only a real change of text marks the item dirty, so assigning the same note again leaves
        // lHasChanged untouched.
        if (!global::Library.Functions.StrEquals(cNote, value))
        {
            lHasChanged= true;
            cNote= value;
        }
    }
    
}
    public virtual bool CopyRFP(int nID)
    {
        if (this.nID == nID) 
        {
            ErrorMsgBox(GetLang("LANG_ERROR"), GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
            return false;
        }
        // This room's id goes first, the reverse of CopyRFPFrom.
        SQLQuery oQ=new SQLQuery(this.oProject.Connection,"SELECT copy_rfp(?,?)", new __Array(this.nID,nID), false);
        var ret=oQ.Success;
        oQ.Close();
        return ret;
    }
    public virtual bool CopyEquipment(int nToRoom, Domain.EquipmentListType oListType)
    {
        if (this.nID == nToRoom) 
        {
            ErrorMsgBox(GetLang("LANG_ERROR"), GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
            return false;
        }
        // nID here is this room's field, since the parameter is nToRoom; the list type id picks
        // which equipment list is copied.
        SQLQuery oQ=new SQLQuery(this.oProject.Connection,"SELECT copy_equipment(?,?,?)", new __Array(nID, nToRoom, oListType.Id), false);
        var ret=oQ.Success;
        oQ.Close();
        return ret;
    }
    public virtual bool CopyEquipmentFrom(int nFromRoom, Domain.EquipmentListType oListType)
    {
        if (this.nID == nFromRoom) 
        {
            ErrorMsgBox(GetLang("LANG_ERROR"), GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
            return false;
        }
        // Same database function as CopyEquipment with the two room ids swapped, so this room is
        // the target.
        SQLQuery oQ=new SQLQuery(this.oProject.Connection,"SELECT copy_equipment(?,?,?)", new __Array(nFromRoom, nID, oListType.Id), false);
        var ret=oQ.Success;
        oQ.Close();
        return ret;
    }
    public virtual string RFPCreated
{
    get
    {
        return cRFPCreated;
    }
    
}
    public virtual bool CopyRFPFrom(int nID)
    {
        if (this.nID == nID) 
        {
            ErrorMsgBox(GetLang("LANG_ERROR"), GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
            return false;
        }
        SQLQuery oQ=new SQLQuery(oProject.Connection,"SELECT copy_rfp(?,?)", new __Array(nID, this.nID), false);
        var ret=oQ.Success;
        // After a successful copy the RFP audit fields are refreshed so the getters show the new
        // stamp.
        if (ret) 
            GetLastChangedRFP();
        
        oQ.Close();
        return ret;
    }
    public virtual string EquipmentChangedBy(Domain.EquipmentListType oListType)
{
    // The cache is not keyed by list type: once filled for one list, later calls return it
    // whatever oListType is passed. The same holds for the other three equipment audit getters.
    if (VulcanRTFuncs.Functions.Empty( cEquipmentChangedBy)) 
        GetLastChangedEquipment(oListType);
    
    return cEquipmentChangedBy;
}
    public virtual bool CopyRoomSurfaceTreatment(int nID)
    {
        if (this.nID == nID) 
        {
            ErrorMsgBox(GetLang("LANG_ERROR"), GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
            return false;
        }
        SQLQuery oQ=new SQLQuery(oProject.Connection,"SELECT copy_room_surface_treatment(?,?)", new __Array(this.nID, nID), false);
        var ret=oQ.Success;
        oQ.Close();
        return ret;
    }
    public virtual string EquipmentChanged(Domain.EquipmentListType oListType)
{
    if (VulcanRTFuncs.Functions.Empty( cEquipmentChanged)) 
        GetLastChangedEquipment(oListType);
    
    return cEquipmentChanged;
}
    public virtual string RFPChangedBy
{
    set
    {
        // Assigning a value sets the cache directly, so the getter then skips the database lookup.
        cRFPChangedBy= value;
    }
    
    get
    {
        if (VulcanRTFuncs.Functions.Empty( cRFPChangedBy)) 
            GetLastChangedRFP();
        
        return cRFPChangedBy;
    }
    
}
    public virtual string EquipmentCreated(Domain.EquipmentListType oListType)
{
    if (VulcanRTFuncs.Functions.Empty( cEquipmentCreated)) 
        GetLastChangedEquipment(oListType);
    
    return cEquipmentCreated;
}
    public virtual string EquipmentCreatedBy(Domain.EquipmentListType oListType)
{
    if (VulcanRTFuncs.Functions.Empty( cEquipmentCreatedBy)) 
        GetLastChangedEquipment(oListType);
    
    return cEquipmentCreatedBy;
}
    public virtual string RoomSurfaceTreatmentChangedBy
{
    get
    {
        if (VulcanRTFuncs.Functions.Empty( cRoomSurfaceTreatmentChangedBy)) 
            GetLastChangedRoomSurfaceTreatment();
        
        return cRoomSurfaceTreatmentChangedBy;
    }
    
}
    public abstract ArticleOccurrence CreateOccurrence(DBItem oItem, DBItem oOccursIn, Domain.EquipmentListType oListType);
    public abstract void GetLastChangedEquipment(Domain.EquipmentListType oListType);
    public abstract void GetLastChangedRFP(params __Usual[] _p1);
    public virtual string GetZone(string cType)
{
    LoadZoneInfo();
    // TypeMatchBlock with false compares column 1 with the runtime's non-exact string equality;
    // the code treats a result below 1 as no match and returns an empty string.
    var nRow=(int) AScanExact(aZones, new TypeMatchBlock(cType, false));
    return nRow > 0 ? (string) aZones[nRow, 2] : "";
}
    public abstract string EquipmentTypeTextFor(Domain.EquipmentListType oListType);
    public abstract int EquipmentTypeFor(Domain.EquipmentListType oListType);
    public virtual string GrossEquipmentCost
{
    get
    {
        // Formats with a nine-digit picture with grouping commas, for display only; the numeric
        // value stays in nGrossEquipmentCost.
        return Transform(nGrossEquipmentCost, "999,999,999");
    }
    
}
    public abstract override void GetLastChanged(params __Usual[] _p1);
    public virtual string GetRoomDescription(string cType)
{
    LoadDescriptions();
    // Lookup is non-exact here, while SetRoomDescription matches exactly, so a type can be found
    // for reading yet rejected for writing.
    var nRow=(int) AScanExact(aRoomDescriptor, new TypeMatchBlock(cType, false));
    if (nRow<1) 
    {
        DebugOutput("ERROR: WRONG ROOM DESCRIPTION TYPE ", cType);
        return "";
    }
    return aRoomDescriptor[nRow,2];
}
    public abstract void GetLastChangedRoomSurfaceTreatment(params __Usual[] _p1);
    public virtual void LoadEquipmentCost(Domain.EquipmentListType oListType)
{
    SQLQuery oQ;
    var cQuery ="SELECT sum(gross_quantity*price) AS gross_price, sum(net_quantity*price) AS net_price "+ 
    "FROM purchase_occurrence('room',?,?,?) "+ 
    "JOIN article a USING (article_id)";
    
    // Sums price times quantity over the room's purchase occurrences for the given list type and
    // project number; on failure both cost fields keep their previous values.
    oQ=new SQLQuery(oProject.Connection, cQuery, new __Array(nID, oListType.Id, oProject.Number), false);
    if (oQ.Success) 
    {
        nNetEquipmentCost= oQ.FieldGetByName("net_price").FromDBToFloat();
        nGrossEquipmentCost= oQ.FieldGetByName("gross_price").FromDBToFloat();
    }
    oQ.Close();
}
    public virtual string NetEquipmentCost
{
    get
    {
        return Transform(nNetEquipmentCost, "999,999,999");
    }
    
}
    public virtual __VOFloat ProgrammedSqm
{
    get
    {
        return nProgrammedSqm;
    }
    
    set
    {
        // Only a differing value marks the item dirty.
        if (value != nProgrammedSqm )
        {
            lHasChanged= true;
            nProgrammedSqm= value;
        }
    }
    
}
    public virtual double ProgrammedSqmAsDouble
{
    get
    {
        return ProgrammedSqm.Value;
    }
    
    set
    {
        // Goes through ProgrammedSqm so the dirty flag logic applies; the change notification is
        // raised even when the value was equal.
        ProgrammedSqm= value;
        OnPropertyChanged("ProgrammedSqmAsDouble");
    }
    
}
    public abstract __Array GetArticleOccurrences(bool lWithSubs, FieldQueryParts oQueryParts, Domain.EquipmentListType oListType);
    
    public virtual string RFPChanged
{
    get
    {
        if (VulcanRTFuncs.Functions.Empty( cRFPChanged)) 
            GetLastChangedRFP();
        
        return cRFPChanged;
    }
    
    set
    {
        cRFPChanged= value;
    }
    
}
    public virtual string RFPCreatedBy
{
    get
    {
        return cRFPCreatedBy;
    }
    
}
    public virtual bool SetRoomDescription(string cType, string cVal)
{
    LoadDescriptions();
    // Exact match is required, so a type name must equal a loaded field name to be written.
    var nRow=(int) AScanExact(aRoomDescriptor, new TypeMatchBlock(cType, true));
    if (nRow<1) 
    {
        DebugOutput("ERROR: WRONG ROOM DESCRIPTION TYPE ", cType, cVal);
        return false;
    }
    SQLQuery oQ=null;
    // Chooses one statement by comparing cVal with the cached value: clearing a stored value
    // deletes the row, a value where none was stored inserts one, and a different non-empty value
    // updates it. Equal values, or empty over empty, run no query.
    if ((cVal == "" || cVal == null ) && 
     aRoomDescriptor[nRow,2] != "" && 
     aRoomDescriptor[nRow,2] != __Usual._NIL ) 
    {
        oQ=new SQLQuery(oProject.Connection, $@"DELETE FROM {cRoomDescriptionTable} "+ 
        "WHERE name=? AND room=?", new __Array(cType, nID));
        
    }
    else
    {
        if ((cVal != "" && cVal != null ) && 
         (aRoomDescriptor[nRow,2] == "" || aRoomDescriptor[nRow,2] == __Usual._NIL )) 
        {
            oQ=new SQLQuery(oProject.Connection,$@"INSERT INTO {cRoomDescriptionTable} (value, name, room) "+ 
            "VALUES (?,?,?)", new __Array(cVal, cType, nID));
            
        }
        else
        {
            if ((cVal != "" && cVal != null ) && 
             (aRoomDescriptor[nRow,2] != "" && 
             aRoomDescriptor[nRow,2] != __Usual._NIL ) && 
             !global::Library.Functions.StrEquals(cVal, (string) aRoomDescriptor[nRow,2])) 
            {
                oQ=new SQLQuery(oProject.Connection, $@"UPDATE {cRoomDescriptionTable} SET value=? "+ 
                "WHERE name=? "+ 
                "AND room=?", new __Array(cVal, cType, nID));
                
            }
        }
    }
    var lSuccess=true;
    // With no statement chosen, oQ is null and the method reports success without touching the
    // database.
    if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQ))) 
    {
        if (oQ.Success) 
        {
            // The cache is updated only after the database accepted the change, keeping array and
            // table consistent.
            aRoomDescriptor[nRow,2]= cVal;
        }
        else
        {
            lSuccess= false;
        }
        oQ.Close();
    }
    return lSuccess;
    
}
    public virtual int RFPType
{
    get
    {
        return nRFPType;
    }
    // (VO: the ASSIGN is Room's; C# needs it here to be overridden.)
    set
    {
        nRFPType = value;
    }
}
    public virtual void LoadDescriptions(params __Usual[] _p1)
{
    SQLQuery oQ;
    // Left join over the field table yields one row for every defined name, with the value empty
    // where this room has none, sorted by name.
    var cQuery=$@"SELECT * FROM {cRoomDescriptionTable}_field "+ 
    "NATURAL LEFT OUTER JOIN "+ 
    $@"(SELECT * FROM {cRoomDescriptionTable} WHERE room=?) foo "+ 
    "ORDER BY name";
    
    if (!lDescriptionsRead) 
    {
        // Set before the query, so a failed read is not retried until DescriptionsRead is set back
        // to false; aRoomDescriptor then keeps its earlier content.
        lDescriptionsRead= true;
        oQ=new SQLQuery(oProject.Connection, cQuery, new __Array(AsString(nID)), false);
        if (!oQ.Success) 
        {
            oQ.Close();
            return ;
        }
        // Rebuilt from scratch, so earlier cached values are dropped.
        aRoomDescriptor= new __Array();
        while (!oQ.EOF)
        {
            AAdd(aRoomDescriptor, new __Array(oQ.FieldGetByName("name").FromDBToString(),oQ.FieldGetByName("value").FromDBToString()  ));
            oQ.Skip(1);
        }
        oQ.Close();
    }
}
    public string RoomFunctionNumber
{
    set
    {
        if (!global::Library.Functions.StrEquals(cRoomFunctionNumber, value))
        {
            lHasChanged= true;
            cRoomFunctionNumber= value;
        }
    }
    
    get
    {
        return cRoomFunctionNumber;
    }
    
}
    public virtual string RoomSurfaceTreatmentCreated
{
    get
    {
        return cRoomSurfaceTreatmentCreated;
    }
    
}
    public virtual string RoomSurfaceTreatmentCreatedBy
{
    get
    {
        return cRoomSurfaceTreatmentCreatedBy;
    }
    
}
    public virtual int RoomSurfaceTreatmentType
{
    get
    {
        return nRoomSurfaceTreatmentType;
    }
    // (VO: the ASSIGN is Room's; C# needs it here to be overridden.)
    set
    {
        nRoomSurfaceTreatmentType = value;
    }
}
    public virtual bool SetZone(string cType, string cName)
{
    // The base class accepts no zone changes and always reports failure; a subclass must override
    // to write zones.
    return false;
}
    public virtual bool DescriptionsRead
{
    set
    {
        // Setting false makes the next GetRoomDescription or SetRoomDescription reread the table.
        lDescriptionsRead= value;
    }
    
}

    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    private sealed class TypeMatchBlock : Codeblock
    {
        private readonly string cType;
        private readonly bool lExact;

        internal TypeMatchBlock(string cType, bool lExact) : base(1)
        {
            this.cType= cType;
            this.lExact= lExact;
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            // The argument is a row array; its first element holds the type name.
            __Array aRow=(__Array) _BlockArg(aArgs, 0);
            // Exact mode uses plain equality; otherwise the runtime's non-exact string comparison
            // is used.
            if (lExact) 
                return aRow[1] == (__Usual) cType;
            
            return __Usual.__InexactEquals(aRow[1], cType);
        }
    }
}
}
