/*
 * Builds XML parameter documents in an ISO 10303-28 layout (a root element, then a "ex:uos"
 * element, then positionally numbered wrapper elements) from VO arrays, SQL result sets and
 * session data, and runs queries through the held RemoteQuery. The usual path is
 * ExecuteQuerySimple or ExecuteQuerySimpleWithSession, then _ExecuteQuery, BuildXMLParamsSimple
 * and _AddParams, which hands each value to _AddParam or _AddParamByName; _AddSession can then
 * append user, configuration and option data. Query must be set before any query runs or any
 * builder that reads oQuery.Schema. Errors that _ExecuteQuery classes as connection loss go to the
 * exception handler when one is set; other errors throw. A separate set of members tracks the
 * viewer model file status and notifies subscribed callbacks when it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using System.Xml;
using System.Windows.Forms;

using static VulcanRTFuncs.Functions;

using Torvoza.Galtenix;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;

using soltaDex;
using soltaDex.edmiCOM;
using SQLQuery = Vo.Library.SQLQuery;

public class EDMIConnection
{
    /// <summary>
    /// Flag bits passed to RemoteQuery.ExecuteQuery. The three values are distinct single bits, so
    /// OR-ing them keeps each one readable.
    /// </summary>
    private const long EDMS_WRITE_ACCESS = 1024L;
    private const long EDMS_IN_PARAMETERS_FROM_XML = 256L;
    private const long EDMS_IN_PARAMETERS_FROM_XML_FILE = 4096L;
    /// <summary>
    /// Type tag passed with every string argument given to SetQueryArgumentString.
    /// </summary>
    private const tagSdaiPrimitiveType SDAI_STRING = (tagSdaiPrimitiveType)4;

    /// <summary>
    /// Codes compared against UsualType in _AddParam to choose the wrapper element for a value.
    /// </summary>
    private const uint UT_LONG = 1u;
    private const uint UT_FLOAT = 3u;
    private const uint UT_STRING = 7u;
    private const uint UT_LOGIC = 8u;

    /// <summary>
    /// Backing store for RemotePassword.
    /// </summary>
    private string bf;

    /// <summary>
    /// Every execute path needs this query. BuildXMLParams, BuildXMLParamsFromSQLQuery and
    /// _AddSession also prefix element names with its Schema.
    /// </summary>
    protected RemoteQuery oQuery = null;
    /// <summary>
    /// Selects the ConnectionString format. With NONE that property returns an empty string.
    /// </summary>
    protected Torvoza.Galtenix.Library.EDMConnectionType nConnectionType = Torvoza.Galtenix.Library.EDMConnectionType.NONE;

    protected EDMIQueryExecInfo oEDMIQueryExecInfo = null;
    
    protected IfcConfiguration oConfig = null;

    /// <summary>
    /// In this class it only selects the " (RO)" or " (RW)" label in ConnectionString. Write access
    /// is chosen per call by the lOpenWithWriteAccess arguments.
    /// </summary>
    protected bool lReadOnly = false;
    
    protected string cLocalPath = "";

    protected string cViewerModelFile = "";
    
    /// <summary>
    /// Multicast callback invoked by NotifyViewerModelStatus. SubscribeViewerModelStatus keeps the
    /// same delegate from being added twice.
    /// </summary>
    protected ViewerModelFileGenerationCallback oDelegatesToNotify;

    
    
    /// <summary>
    /// When set, _ExecuteQuery reports connection-loss codes to it and returns the result instead
    /// of throwing.
    /// </summary>
    protected IEdmExceptionHandler oExceptionHandler = null;

    /// <summary>
    /// Appends a {key, value} pair that _AddSession writes into the "options" block, with the key
    /// lowercased. Keys are not merged: adding "Mode" twice emits two option elements. Passing true
    /// for the last argument drops all earlier options first.
    /// </summary>
    public virtual void AddSessionOption(string cKey, string cValue, bool lClearExistingSessionOptions)
    {
        if( lClearExistingSessionOptions )
        {
            ClearSessionOptions();
        }
        AAdd(this.oSessionOptions, (new __Array(new Vulcan.__Usual[] {cKey, cValue})));
    }

    public virtual void ClearSessionOptions()
    {
        // Assigns a new empty array rather than emptying the old one, so _AddSession then emits an
        // empty "options" element.
        this.oSessionOptions = (new __Array(new Vulcan.__Usual[] {}));
    }

    public virtual string RemotePassword
    {
        get
        {
            string ret = bf;
            return ret;
        }
        set
        {
            bf = value;
        }
    }

    /// <summary>
    /// Runs with the session block appended. _ExecuteQuery only builds XML when aParams is not
    /// empty, so an empty aParams sends no session data either.
    /// </summary>
    public virtual QueryResult ExecuteQuerySimpleWithSession(string cSchema, string cFunction, __Array aParams, bool lOpenWithWriteAccess)
    {
        QueryResult ret = _ExecuteQuery(cSchema, cFunction, aParams, lOpenWithWriteAccess, true);
        return ret;
    }

    /// <summary>
    /// Stores the status before invoking the callbacks, so a callback that reads
    /// ViewerModelFileGenerationStatus already sees the new value. An exception from a callback
    /// propagates to the caller.
    /// </summary>
    public virtual void NotifyViewerModelStatus(ViewerModelFileGenerationStatus nStatus)
    {
        nViewerModelFileGenerationStatus = nStatus;

        if( oDelegatesToNotify != null )
        {
            oDelegatesToNotify(nStatus);
        }
    }

    /// <summary>
    /// Starts with an empty session option array so AddSessionOption has something to append to.
    /// oQuery stays null until Query is assigned, and _ExecuteQuery throws until then.
    /// </summary>
    public EDMIConnection(EDMIQueryExecInfo oEDMIQueryExecInfo)
    {
        this.oEDMIQueryExecInfo = oEDMIQueryExecInfo;

        oSessionOptions = (new __Array(new Vulcan.__Usual[] {}));
    }

    /// <summary>
    /// Last status passed to NotifyViewerModelStatus. CanModifyGeometryInModel reads it through
    /// ViewerModelFileGenerationStatus.
    /// </summary>
    protected ViewerModelFileGenerationStatus nViewerModelFileGenerationStatus;

    /// <summary>
    /// List of {key, value} pairs, emitted by _AddSession in insertion order with positions
    /// starting at 1.
    /// </summary>
    private __Array oSessionOptions;

    /// <summary>
    /// Non-null while a local viewer file generation is claimed. CanStartLocalFileGeneration sets
    /// it and GetAndClearLocalFileGenerationInfo resets it.
    /// </summary>
    private GenerateLocalViewerModelInfo oGenerateLocalViewerModelInfo = null;

    /// <summary>
    /// Builds the flags and, for non-empty aParams, the XML argument. It then executes and
    /// classifies any error. Example: write access with two params gives flags 1024 | 256 = 1280,
    /// and the XML holds the params at positions 1 and 2 (plus the session at 3 when lAddSession is
    /// true).
    /// </summary>
    public virtual QueryResult _ExecuteQuery(string cSchema, string cFunction, __Array aParams, bool lOpenWithWriteAccess, bool lAddSession)
    {
        QueryResult ret = null;
        long nFlags = 0 ;
        string cParams = "";

        // Throws before anything is built, and puts the connection type in the message to show
        // which setup left the query unset.
        if( Empty(this.oQuery) )
        {
            throw new ApplicationException("oQuery can not be null. Connection type is: " + AsString(this.nConnectionType));
        }

        if( lOpenWithWriteAccess )
        {
            nFlags = EDMS_WRITE_ACCESS;
        }

        // With an empty array no argument is set and the XML-parameter flag stays clear, so
        // lAddSession has no effect in that case.
        if( !Empty(aParams) )
        {
            nFlags = nFlags | EDMS_IN_PARAMETERS_FROM_XML;
            cParams = this.BuildXMLParamsSimple(aParams,lAddSession);
            // The XML always goes in as argument 1, as a string.
            this.oQuery.SetQueryArgumentString(1,cParams, SDAI_STRING);
        }

        // Schema and function name come from the caller. The empty strings and zeros fill
        // ExecuteQuery's remaining arguments.
        QueryResult oRes = this.oQuery.ExecuteQuery(cSchema, cFunction, "", nFlags, "", 0L, 0L);

        // Any non-zero last error after execution is handled here. Only the listed codes with a
        // handler present avoid the throw, and in that case the possibly incomplete oRes is still
        // returned.
        if( !(this.oQuery.GetLastError == 0) )
        {
            // The format puts the numeric code in placeholder {5}, which is the last argument,
            // although the code appears first in the text.
            string cErrMsg = String.Format("Error executing EDM query. Error: '{5}', ErrorText: '{0}', Query Schema: '{1}', Query Function: '{2}'. Workspace: '{3}', Model: '{4}'",this.oQuery.GetLastErrorText, cSchema, cFunction, this.oQuery.Repository, this.oQuery.Model, this.oQuery.GetLastError);

            /* Errors telling that the connection with the server is lost. */
            if( (this.oQuery.GetLastError == 3155781 ||
                this.oQuery.GetLastError == 3155782 ||
                this.oQuery.GetLastError == 3155788 ||
                this.oQuery.GetLastError == 11544387 ||
                this.oQuery.GetLastError == 11020 ||
                this.oQuery.GetLastError == 9447237 ||
                this.oQuery.GetLastError == 9447238 ||
                this.oQuery.GetLastError == 11544401) &&
                this.oExceptionHandler != null
            )
            {
                /* Tell the handler that the connection is down. */
                this.oExceptionHandler.OnEdmConnectionDown("Connection with the IFC server has been lost. Please ask a support team to reboot the server if you are not able to reconnect.");
            }
            else
            {
                /* Unrecoverable error. */
                throw new EdmException(this.Query, cErrMsg );
            }


        }

        
        ret = oRes;
        
        return ret;

    }



    /// <summary>
    /// User identity that _AddSession copies into every session element.
    /// </summary>
    public virtual EDMIQueryExecInfo QueryExecInfo
    {
        get 
        {
            return this.oEDMIQueryExecInfo;
        }
    }

    /// <summary>
    /// Writes one positional value as a typed wrapper element. The checks run in order: logic,
    /// float, decimal (by runtime type), string, long, then a string fallback. Example: true at
    /// nPos 2 becomes &lt;boolean-wrapper ex:pos="2"&gt;TRUE&lt;/boolean-wrapper&gt;.
    /// </summary>
    public virtual void _AddParam(Vulcan.__Usual uParam, uint nPos, XmlDocument oDoc, XmlElement oParent)
    {
        string cVal = "";
        string cType = "";

        if (UsualType(uParam) == UT_LOGIC)
        {
            if (uParam)
            {
                cVal = "TRUE";                
            }
            else
            {
                cVal = "FALSE";                
            }

            cType = "boolean-wrapper";
        }
        else if (UsualType(uParam) == UT_FLOAT)
        {
            cType = "double-wrapper";
            // XmlConvert formats numbers with the invariant culture, so 1.5 is written as "1.5"
            // whatever the locale.
            cVal = XmlConvert.ToString((double)(Vulcan.__VOFloat)uParam);
            
        }
        else if(!Empty(uParam) && __InternalSend(uParam, "GetType", new Vulcan.__Usual[0]) == typeof(decimal))
        {
            cType = "double-wrapper";
            cVal = XmlConvert.ToString((decimal)Vulcan.__Usual.ToObject(uParam));
        }
        else if (UsualType(uParam) == UT_STRING)
        {
            cType = "string-wrapper";
            cVal = Library.Functions.FromDBToString(uParam);
        }
        else if(UsualType(uParam) == UT_LONG || __InternalSend(uParam, "GetType", new Vulcan.__Usual[0]) == typeof(long))
        {
            cType = "integer-wrapper";
            cVal = Library.Functions.FromDBToString(uParam);
        }
        else
        {
            // Unrecognised types are logged and still sent as string-wrapper, so building
            // continues.
            Library.Functions.DebugOutput("ERROR: unknown type. Using string: ", UsualType(uParam), AsString(uParam));
            cType = "string-wrapper";
            cVal = Library.Functions.FromDBToString(uParam);            
        }


        XmlElement oItem = oDoc.CreateElement(cType);

        // The ex:pos attribute carries the caller's position number, which starts at 1 for the
        // first value.
        oItem.SetAttribute("ex:pos", AsString(nPos));
        oItem.InnerText = cVal;
        oParent.AppendChild(oItem);


    }

    /// <summary>
    /// Writes a value as an element named cName, without a position attribute. Null or DBNull gives
    /// an empty element, but the element is still appended. string[] and __Array values become
    /// positional wrapper children numbered from 1, with strings trimmed. Example: {" a ", "b"}
    /// gives two string-wrapper children at ex:pos 1 and 2 holding "a" and "b".
    /// </summary>
    public virtual void _AddParamByName(string cName, object oValue, XmlDocument oDoc, XmlElement oParent)
    {
        XmlElement oItem = oDoc.CreateElement(cName);


        if( oValue != null &&
            oValue != System.DBNull.Value )
        {
            // The runtime type is fetched through a late-bound GetType call and compared against
            // typeof values below.
            Vulcan.__Usual uType = __InternalSend(oValue, "GetType", new Vulcan.__Usual[0]);

            if( uType == typeof(bool) )
            {
                if((bool)oValue)
                {
                    oItem.InnerText = "TRUE";
                }
                else
                {
                    oItem.InnerText = "FALSE";
                }
            }
            else if( uType == typeof(decimal) )
            {
                oItem.InnerText = XmlConvert.ToString((decimal)oValue);
            }
            else if( uType == typeof(int) )
            {
                oItem.InnerText = XmlConvert.ToString((int)oValue);
            }
            else if( uType == typeof(Vulcan.__VOFloat) )
            {
                oItem.InnerText = XmlConvert.ToString((double)(Vulcan.__VOFloat)oValue);
            }
            else if( uType == typeof(string[]) )
            {
                string[] aValues = (string[])oValue;

                // Positions are 1-based, so the array index is lx - 1.
                for(uint lx = 1; lx <= aValues.Length; lx++)
                {
                    this._AddParam(aValues[lx - 1].Trim(),lx, oDoc, oItem);
                }

            }
            else if( uType == typeof(__Array) )
            {
                __Array aVOValues = (__Array)oValue;

                for(uint lx = 1; lx <= aVOValues.Length; lx++)
                {
                    this._AddParam(aVOValues.__GetElement((int)lx - 1),lx, oDoc, oItem);
                }

            }
            else
            {
                // Anything else, such as a string or a long, is converted through FromDBToString.
                oItem.InnerText = Library.Functions.FromDBToString(oValue);
            }
        }
        else
        {
            oItem.InnerText = string.Empty;
        }

        oParent.AppendChild(oItem);


    }

    /// <summary>
    /// Numbers each top-level entry as nLastAttrib + its 1-based index. A sub-array whose first
    /// element is "LIST" becomes an aggregate-wrapper whose contents are numbered from 1 again. Any
    /// other sub-array is a {name, value} pair, written without ex:pos but still using up a number.
    /// Example: {5, {"LIST", {"a","b"}}, {"x",1}} with nLastAttrib 0 gives 5 at pos 1, a wrapper at
    /// pos 2 holding a and b at 1 and 2, then element x, and returns 3.
    /// </summary>
    public virtual uint _AddParams(__Array aParams, XmlDocument oDoc, XmlElement oParent, uint nLastAttrib)
    {
        uint ret = 0;

        uint lx;
        uint nAttrib = nLastAttrib;

        for(lx = 1; lx <= ALen(aParams); lx++)
        {
            // Derived from nLastAttrib on every pass rather than incremented, so the value after
            // the loop is nLastAttrib + ALen. An empty array returns nLastAttrib unchanged.
            nAttrib = nLastAttrib + lx;

            if( IsArray(aParams.__GetElement((int)lx - 1)) )
            {
                if( aParams.__GetElement(new int[] {(int)lx - 1, 0}) == "LIST")
                {
                    /* A list */
                    __Array oSubList = (__Array) aParams.__GetElement(new int[] {(int)lx - 1, 1});

                    XmlElement oSub = oDoc.CreateElement("aggregate-wrapper");
                    oSub.SetAttribute("ex:pos",AsString(nAttrib));
                    oParent.AppendChild(oSub);

                    // The recursive call's return value is ignored because nested numbering does
                    // not affect the outer sequence.
                    this._AddParams(oSubList, oDoc, oSub, 0);

                }
                else
                {
                    /* An array with named value. */

                    this._AddParamByName((string) aParams.__GetElement(new int[] {(int)lx - 1, 0}), Vulcan.__Usual.ToObject(aParams.__GetElement(new int[] {(int)lx - 1, 1})), oDoc, oParent);
                }



            }
            else
            {
                this._AddParam(aParams.__GetElement((int)lx - 1), nAttrib, oDoc, oParent);
            }
        }

        ret = nAttrib;

        return ret;

    }

    /// <summary>
    /// Wraps all params in one schema-qualified view entity element at position 1 and always
    /// appends the session under "ex:uos". _AddSession turns the index 1 into position 2 for the
    /// session element. Both steps read oQuery.Schema, so Query must be set.
    /// </summary>
    public virtual string BuildXMLParams(string cViewEntityName, __Array aParams)
    {
        string ret = "";
        /* Create a new DOM representation */

        XmlDocument oDoc = new XmlDocument();

        // The declaration names iso-8859-1, and OuterXml returns the document text including that
        // declaration. The other builders use the same skeleton.
        oDoc.AppendChild(oDoc.CreateXmlDeclaration("1.0","iso-8859-1",""));

        XmlElement oRoot = oDoc.CreateElement("ex:iso_10303_28");
        
        oDoc.AppendChild(oRoot);

        XmlElement oBase = oDoc.CreateElement("ex:uos");

        oRoot.AppendChild(oBase);

        cViewEntityName = oQuery.Schema + "." + cViewEntityName;

        XmlElement oViewEntity = oDoc.CreateElement(cViewEntityName);
        oViewEntity.SetAttribute("ex:pos", "1");

        oBase.AppendChild(oViewEntity);

        /* Do some magic to create params */
        
        this._AddParams(aParams, oDoc, oViewEntity,0);

        this._AddSession(oDoc, oBase, 1);

        /* Done: Return string. */
        ret = oDoc.OuterXml;

        return ret;
    }

    /// <summary>
    /// Writes the rows of an SQL result into one aggregate-wrapper at position 1, with each row as
    /// a child numbered 1..n, and returns n. Example: three rows give children at ex:pos 1, 2 and 3
    /// and return 3. A null query still adds an empty wrapper and returns 0. A failed query adds
    /// nothing and returns 0.
    /// </summary>
    public virtual uint _AddParamsFromSQLQuery(SQLQuery oQuery, XmlDocument oDoc, XmlElement oAddToParent, int nAttribIndex, string cViewEntityName)
    {
        uint ret = 0;

        uint nItem;
        uint nLastAttrib = (uint)1;

        uint nFieldCount;

        XmlElement oParent;

        if( Empty(oQuery) )
        {
            oParent = oDoc.CreateElement("aggregate-wrapper");
            oParent.SetAttribute("ex:pos", "1");
            oAddToParent.AppendChild(oParent);

            return ret;
        }

        if( !oQuery.Success )
        {
            ret = 0;
            return ret;
        }

        nLastAttrib = 1;
        // Field indexes used below run from 1 to FCount.
        nFieldCount = (uint)oQuery.FCount;

        /* If it is empty -> we are using unnamed parameters (= the correct way) */
        bool lUseNamedParameters = !Empty(cViewEntityName);

        XmlElement oItem;

        oParent = oDoc.CreateElement("aggregate-wrapper");
        oParent.SetAttribute("ex:pos","1");
        oAddToParent.AppendChild(oParent);

        /* Loop through the result set. */
        while(oQuery.EOF == false)
        {
            // In named mode each row element uses the view entity name and fields use their field
            // names. Otherwise rows and fields are positional wrappers.
            if(lUseNamedParameters)
            {
                oItem = oDoc.CreateElement(cViewEntityName);
            }
            else
            {
                oItem = oDoc.CreateElement("aggregate-wrapper");
            }
            
            oItem.SetAttribute("ex:pos", AsString(nLastAttrib));
            oParent.AppendChild(oItem);

            for(nItem = 1; nItem <= nFieldCount; nItem++)
            {
                /* Build the fields. */
                if(lUseNamedParameters )
                {
                    // Named mode reads raw field objects so _AddParamByName can switch on the .NET
                    // type. Positional mode reads usuals for _AddParam.
                    this._AddParamByName(oQuery.FieldName((int)nItem), oQuery.FieldGetObject((int)nItem), oDoc, oItem);
                }
                else
                {
                    this._AddParam(oQuery.FieldGet((int)nItem), nItem, oDoc, oItem);
                }
                
            }

            /* Next in sql-set */
            oQuery.Skip(1);
            nLastAttrib = nLastAttrib + 1;

        }

        // nLastAttrib ends one past the last row written, so subtracting 1 gives the row count.
        ret = (nLastAttrib - 1);

        return ret;


    }

    /// <summary>
    /// Appends the session element at position nLastAttribIndex + 1 and returns that position. The
    /// element holds user fields, the library version, an entity_configuration list and an options
    /// list. Example: called with 3, the session goes at ex:pos 4 and 4 is returned.
    /// </summary>
    public virtual uint _AddSession(XmlDocument oDoc, XmlElement oAddToParent, uint nLastAttribIndex)
    {
        uint ret = 0;

        // A missing exec info is only logged here, and execution continues into the Username reads
        // below.
        if( Empty(this.oEDMIQueryExecInfo) )
        {
            Library.Functions.DebugOutput("ERROR: No userinfo set - unable to add session");
        }

        nLastAttribIndex = (nLastAttribIndex + 1);
        
        XmlElement oBase = oDoc.CreateElement(oQuery.Schema + ".galteNix.galteNix_session");
        oBase.SetAttribute("ex:pos", AsString(nLastAttribIndex));
        oAddToParent.AppendChild(oBase);

        this._AddParamByName("username", this.oEDMIQueryExecInfo.Username,oDoc, oBase);
        this._AddParamByName("firstname", this.oEDMIQueryExecInfo.FirstName,oDoc, oBase);
        this._AddParamByName("lastname", this.oEDMIQueryExecInfo.LastName,oDoc, oBase);
        this._AddParamByName("email", this.oEDMIQueryExecInfo.Email,oDoc, oBase);
        this._AddParamByName("role", this.oEDMIQueryExecInfo.Role,oDoc, oBase);
        this._AddParamByName("groupname", this.oEDMIQueryExecInfo.Groupname,oDoc, oBase);
        this._AddParamByName("org", this.oEDMIQueryExecInfo.Organization,oDoc, oBase);
        this._AddParamByName("galtenixVersion", GaltenixInfo.GetVersion(),oDoc, oBase);


        /**
         * Add information about process' configuration   
         */
        XmlElement oConfigs = oDoc.CreateElement("entity_configuration");
        oBase.AppendChild(oConfigs);

        // Configuration attribute elements are numbered from 1. Object and attribute names are
        // lowercased before writing.
        if( !Empty(this.oConfig) )
        {
            uint lxAttrib = 0;
            XmlElement oConfigAttrib;
            List<IfcConfigurationAttribute> aIfcConfigurationAttributes = this.oConfig.ConfigurationAttributes;
            // lxAttrib is uint and Count - 1 is int, so both are compared as long. With zero
            // attributes the body does not run.
            for(lxAttrib = 0; lxAttrib <= (aIfcConfigurationAttributes.Count - 1); lxAttrib++)
            {
                oConfigAttrib = oDoc.CreateElement(oQuery.Schema + ".galteNix.galtenix_entity_configuration");
                oConfigAttrib.SetAttribute("ex:pos", AsString(lxAttrib + 1));
                oConfigs.AppendChild(oConfigAttrib);

                IfcConfigurationAttribute oIfcConfigurationAttibute = aIfcConfigurationAttributes[(int)lxAttrib];
                
                this._AddParamByName("object_name",Lower(oIfcConfigurationAttibute.IfcObjectName), oDoc, oConfigAttrib);
                this._AddParamByName("attribute",Lower(oIfcConfigurationAttibute.AttributeName), oDoc, oConfigAttrib);
                this._AddParamByName("edm_select",oIfcConfigurationAttibute.SelectStatement, oDoc, oConfigAttrib);
                this._AddParamByName("to_galtenix",oIfcConfigurationAttibute.CanUpdateDatabase, oDoc, oConfigAttrib);
                
            }
        }

        /** 
         * Add options
         */
        XmlElement oOptions = oDoc.CreateElement("options");
        oBase.AppendChild(oOptions);

        // Options keep their insertion order and are numbered from 1. Only the key is lowercased;
        // the value is written as its own type by _AddParamByName.
        if( !Empty(this.oSessionOptions) )
        {
            uint lxSessionOption = 0;
            for(lxSessionOption = 1; lxSessionOption <= ALen(this.oSessionOptions); lxSessionOption++)
            {
                XmlElement oSessionOption = oDoc.CreateElement(oQuery.Schema + ".galteNix.galtenix_session_option");
                oSessionOption.SetAttribute("ex:pos", AsString(lxSessionOption));
                oOptions.AppendChild(oSessionOption);

                this._AddParamByName("key", Lower((string)this.oSessionOptions.__GetElement(new int[] {(int)lxSessionOption - 1, 0})), oDoc, oSessionOption);
                this._AddParamByName("val", Vulcan.__Usual.ToObject(this.oSessionOptions.__GetElement(new int[] {(int)lxSessionOption - 1, 1})), oDoc, oSessionOption);
                
            }

        }

        ret = nLastAttribIndex;

        return ret;


    }

    /// <summary>
    /// True only while the status is Valid, which means after ValidViewerModel and before
    /// InvalidateViewerModel.
    /// </summary>
    public virtual bool CanModifyGeometryInModel
    {
        get
        {
            bool ret = (this.ViewerModelFileGenerationStatus == ViewerModelFileGenerationStatus.Valid);
            return ret;
        }
    }

    /// <summary>
    /// Indents markup by scanning the text, without parsing it. Each tag or text run goes on its
    /// own line, 3 columns deeper per open level. Traced: "&lt;a&gt;&lt;b&gt;x&lt;/b&gt;&lt;/a&gt;"
    /// gives "&lt;a&gt;", then "   &lt;b&gt;", then "      x", then "   &lt;/b&gt;", then
    /// "&lt;/a&gt;", each followed by CRLF. Text runs raise the level only for that line.
    /// </summary>
    public virtual string _PrettyPrintXml(string cXml)
    {
        string ret;

        bool lLessOp = false;
        string cCurrent = "";
        string cCurrentTag = "";
        string cOut = "";
        uint nLevelIndent = 0;

        uint nStartLessThan = 0;
        uint nStartLessThanSlash = 0;
        uint nStartEmTh = 0;
        bool lLastTagWasStart = false;

        /**
         * Clean up first.
         */
        
        nLevelIndent = 0;
        cCurrent = AllTrim(cXml);

        cOut = "";

        // Start tag trim -> only one linebreak if there are some non-tag data before a tag
        nStartLessThan = At("<",cCurrent);
        if( nStartLessThan > 1 )
        {
            // Any text before the first tag is emitted on its own line first.
            cOut = SubStr(cCurrent, 1, (nStartLessThan - 1)) + (char)13 + (char)10;
            cCurrent = SubStr(cCurrent, nStartLessThan);            
        }

        /** Loop */
        while(cCurrent.Length > 0)
        {
            nStartLessThan = At("<",cCurrent);
            nStartLessThanSlash = At("</",cCurrent);
            nStartEmTh = At(">",cCurrent);

            if(nStartLessThan > 1)
            {
                /* Text before the next tag */
                cCurrentTag = SubStr(cCurrent, 1, (nStartLessThan - 1));
                cCurrent = SubStr(cCurrent, nStartLessThan);
                lLastTagWasStart = true;
                lLessOp = true;
            }
            else if(nStartLessThan < nStartLessThanSlash)
            {
                /* New tag */
                cCurrentTag = SubStr(cCurrent, nStartLessThan, nStartEmTh);
                cCurrent = SubStr(cCurrent, nStartEmTh + 1);
                lLessOp = true;
            }
            else
            {
                /* End tag */
                cCurrentTag = SubStr(cCurrent, nStartLessThanSlash, nStartEmTh);
                cCurrent = SubStr(cCurrent, nStartEmTh + 1);
                lLessOp = false;
            }

            // Closing tags step the level back down before printing, and the level never goes
            // below 0.
            if( !lLessOp )
            {
                if( nLevelIndent == 0 )
                {
                    nLevelIndent = 0;
                }
                else
                {
                    nLevelIndent--;
                }
            }

            // The width is the tag length plus 3 per level, so "<b>" at level 2 gets width 9 and 6
            // leading pad characters.
            cOut = cOut + PadL(cCurrentTag, nLevelIndent * 3 + (uint)cCurrentTag.Length,"  ") + (char)13 + (char)10;

            if(lLessOp)
            {
                nLevelIndent++;                    
            }

            // After a text run the level is restored, so the closing tag that follows lines up
            // with its opening tag.
            if( lLastTagWasStart )
            {
                lLastTagWasStart = false;
                nLevelIndent--;
            }

            // When no ">" remains, the rest is appended as-is and the loop stops. Otherwise
            // cCurrent would never shrink.
            if( nStartEmTh == 0 && cCurrent.Length > 0 )
            {
                /* Shouldn't happen */
                cOut = cOut + cCurrent;
                break;
            }

        }
                

        ret = AllTrim(cOut);

        return ret;

    }

    /// <summary>
    /// Logs the calling method's name and line via ProcName(1) and ProcLine(1), with the line
    /// zero-padded to 4 digits. It then shows the text in an ErrorBox.
    /// </summary>
    public virtual void _PrintError(string cErrText)
    {
        Library.Functions.DebugOutput("ERROR: An error occurred at modelserver.");
        Library.Functions.DebugOutput("ERROR: From: ",ProcName(1) + " Line:" + StrZero(ProcLine(1),4));
        Library.Functions.DebugOutput(cErrText);

        new ErrorBox(Vulcan.__Usual._NIL, "ERROR: An error occurred at modelserver.\r\n" + AsString(cErrText)).Show();

    }

    /// <summary>
    /// Returns "" when the connection has no query. Otherwise all SQL rows sit inside one
    /// aggregate-wrapper at position 1, extra params follow from position 2, and the session comes
    /// last. Example: two extra params take positions 2 and 3, and the session takes 4.
    /// </summary>
    public virtual string BuildXMLParamsFromSQLQuery(SQLQuery oQuery, string cViewEntityName, __Array aExtraParams)
    {
        string ret;
        if( Empty(this.oQuery) )
        {
            ret = "";
            return ret;
        }

        uint lxParams;

        /* Create a new DOM representation */

        XmlDocument oDoc = new XmlDocument();

        oDoc.AppendChild(oDoc.CreateXmlDeclaration("1.0","iso-8859-1",""));

        XmlElement oRoot = oDoc.CreateElement("ex:iso_10303_28");
        
        oDoc.AppendChild(oRoot);

        XmlElement oBase = oDoc.CreateElement("ex:uos");

        oRoot.AppendChild(oBase);

        // The oQuery parameter shadows the field. this.oQuery supplies the schema prefix, while
        // the parameter supplies the rows.
        cViewEntityName = this.oQuery.Schema + "." + cViewEntityName;

        /* Do some magic to create params */
        this._AddParamsFromSQLQuery(oQuery, oDoc, oBase, 1, cViewEntityName );
        // Passing 1 makes the extras start at 2, because every row shares position 1 whatever the
        // row count.
        lxParams = this._AddParams(aExtraParams, oDoc, oBase, 1);

        lxParams = this._AddSession(oDoc, oBase, lxParams);

        /* Done: Return string. */
        ret = oDoc.OuterXml;

        return ret;

    }

    

    /// <summary>
    /// Read by _AddSession for the entity_configuration block and by ConnectionString for the
    /// bracketed name.
    /// </summary>
    public virtual IfcConfiguration Configuration
    {
        get
        {
            IfcConfiguration ret = this.oConfig;

            return ret;
        }

        set
        {
            this.oConfig = value;
        }
    }

    /// <summary>
    /// Writes the rows positionally, without a schema prefix or session. Unlike
    /// BuildXMLParamsFromSQLQuery it does not read this.oQuery.
    /// </summary>
    public virtual string BuildXMLParamsFromSQLQuerySimple(SQLQuery oQuery)
    {
        string ret;

        /* Create a new DOM representation */

        XmlDocument oDoc = new XmlDocument();

        oDoc.AppendChild(oDoc.CreateXmlDeclaration("1.0","iso-8859-1",""));

        XmlElement oRoot = oDoc.CreateElement("ex:iso_10303_28");
        
        oDoc.AppendChild(oRoot);

        XmlElement oBase = oDoc.CreateElement("ex:uos");

        oRoot.AppendChild(oBase);

        /* Do some magic to create params */
        this._AddParamsFromSQLQuery(oQuery, oDoc, oBase, 1, "" );

        /* Done: Return string. */
        ret = oDoc.OuterXml;

        return ret;


    }

    /// <summary>
    /// Params sit directly under "ex:uos" from position 1. When requested, the session goes one
    /// past the last param. Example: two params, then the session at ex:pos 3.
    /// </summary>
    public virtual string BuildXMLParamsSimple(__Array aParams, bool lAddSession)
    {
        string ret;
        /* Create a new DOM representation */

        XmlDocument oDoc = new XmlDocument();

        oDoc.AppendChild(oDoc.CreateXmlDeclaration("1.0","iso-8859-1",""));

        XmlElement oRoot = oDoc.CreateElement("ex:iso_10303_28");
        
        oDoc.AppendChild(oRoot);

        XmlElement oBase = oDoc.CreateElement("ex:uos");

        oRoot.AppendChild(oBase);

        /* Do some magic to create params */
        
        uint nLastAttrib = this._AddParams(aParams, oDoc, oBase,0);

        if( lAddSession )
        {
            this._AddSession(oDoc, oBase, nLastAttrib);
        }

        /* Done: Return string. */
        ret = oDoc.OuterXml;

        return ret;
    }

    /// <summary>
    /// Returns a display label such as server/repository/model (RW) [config name]. With no
    /// configuration the label ends in [NO CONFIG].
    /// </summary>
    public virtual string ConnectionString
    {
        get
        {
            string ret;
            string cConfig = " [" + (Empty(this.oConfig)?"NO CONFIG":this.oConfig.Name) + "]";

            if( this.nConnectionType == Torvoza.Galtenix.Library.EDMConnectionType.LOCALDB )
            {
                ret = Torvoza.Galtenix.Language.Language.GetLang("LANG_IFC_FROM_FILE") + "/" + this.oQuery.Model + cConfig;
            }
            else if( this.nConnectionType == EDMConnectionType.MODELSERVER )
            {
                ret = this.oQuery.ServerName + "/" + this.oQuery.Repository + "/" + this.oQuery.Model + ((this.lReadOnly)?" (RO)":" (RW)") + cConfig;
            }
            else if( this.nConnectionType == EDMConnectionType.MODELSTORE )
            {
                ret = "MODELSTORE/" + this.oQuery.Model + ((this.lReadOnly)?" (RO)":" (RW)") + cConfig;
            }
            else 
            {
                ret = "";
            }

            return ret;
        }
    }

    public virtual Torvoza.Galtenix.Library.EDMConnectionType ConnectionType
    {
        get
        {
            Torvoza.Galtenix.Library.EDMConnectionType ret = this.nConnectionType;

            return ret;
        }

        set 
        {
            this.nConnectionType = value;            
        }

    }

    /// <summary>
    /// Stores the path before notifying, so callbacks can read ViewerModelPath.
    /// </summary>
    public virtual void ValidViewerModel(string cViewerModelFilePath)
    {
        cViewerModelFile = cViewerModelFilePath;

        NotifyViewerModelStatus(ViewerModelFileGenerationStatus.Valid);
    }

    /// <summary>
    /// Treats column 0 of each row as a level code: "1" DBG, "2" INFO, "3" WARNING, "4" ERROR.
    /// Returns false if any row is level 4, or if Success() fails or oRes is empty; Success() may
    /// show its own error box. Levels 3 and 4 are collected and shown together in one box.
    /// </summary>
    public virtual bool DebugQueryResult(QueryResult oRes)
    {
        bool ret;

        int nRowCount;
        int nColCount;

        int nRow = 0;
        int nCol = 0;

        string cText = "";
        string cRowLevel = "";
        string cOut = "";
        

        bool lOK = true;

        if( !Success() || Empty(oRes) )
        {
            ret = false;
            return ret;
        }

        nColCount = oRes.NumberOfColumns;
        nRowCount = oRes.NumberOfRows;
 
        for(nRow = 0; nRow <= (nRowCount - 1); nRow++)
        {
            cRowLevel = AllTrim(oRes.CellText(nRow,0));

            // Row numbers are left-padded to width 2, for example "Row: [ 3] ".
            cText = "Row: [" + PadL(AsString(nRow),2) + "] ";
            
            if( cRowLevel == "1" )
            {
                cText = cText + "DBG ";                
            }
            else if( cRowLevel == "2" )
            {
                cText = cText + "INFO ";                
            }
            else if( cRowLevel == "3" )
            {
                cText = cText + "WARNING ";                
            }
            else if( cRowLevel == "4" )
            {
                cText = cText + "ERROR ";
                lOK = false;                
            }        

            for(nCol = 0; nCol <= (nColCount - 1); nCol++)
            {
                cText = cText + oRes.CellText(nRow,nCol);
                cText = cText + " | ";                
            }

            // Only level text sorting after "2" and before "5" is collected, which means "3" and
            // "4" for single-digit codes.
            if( String.Compare(cRowLevel,"2") > 0 && String.Compare(cRowLevel,"5") < 0 )
            {
                cOut = cOut + (cText + (char)13 + (char)10);                                
            }
        }

        // The box appears only when at least one warning or error row was collected.
        if( cOut.Length > 1 )
        {
            new MLBoxOK(Vulcan.__Usual._NIL, "ERROR IN EDM QUERY", cOut).Show(3);
        }

        ret = lOK;

        return ret;

    }


    /// <summary>
    /// Same as ExecuteQuerySimpleWithSession, but without the session block.
    /// </summary>
    public virtual QueryResult ExecuteQuerySimple(string cSchema, string cFunction, __Array aParams, bool lOpenWithWriteAccess)
    {
        QueryResult ret = this._ExecuteQuery(cSchema,cFunction,aParams,lOpenWithWriteAccess, false);
        return ret;
    }

    /// <summary>
    /// Converts the object[] to a VO array first, so the same type mapping in _AddParam applies.
    /// </summary>
    public virtual QueryResult ExecuteQuerySimple2(string cSchema, string cFunction, object[] aParams, bool lOpenWithWriteAccess)
    {
        QueryResult ret = this._ExecuteQuery(cSchema,cFunction,Library.Functions.ToVoArray(aParams),lOpenWithWriteAccess, false);
        return ret;
    }    

    /// <summary>
    /// Sends caller-built XML. Text longer than 10000 characters is written to a temp file and
    /// passed by path with the file flag; shorter text is passed inline. Failures show a box and
    /// return null instead of throwing. Errors from the final ExecuteQuery are left for the caller
    /// to check.
    /// </summary>
    public virtual unsafe QueryResult ExecuteQueryXmlParam(string cSchema, string cFunction, string xml, bool lOpenWithWriteAccess)
    {
        QueryResult ret;
        long nFetchFlags;
        string cXmlFile = "";

        /* Create an temp-xml-file so that we can use the flag && handle big queries */
        if(xml.Length > 10000)
        {
            cXmlFile = Library.Functions.TempFile("xml");

            void* pFile = FCreate2(cXmlFile, 0u);
            // FCreate2 signals failure with an all-ones handle, which is checked here before
            // writing.
            if( (ulong)pFile == 0xFFFFFFFFUL )
            {
                new ErrorBox(Vulcan.__Usual._NIL, "Unable to create file: " + cXmlFile + "\r\n" + "\r\n" + DosErrString(FError())).Show(3);
                ret = null;
                return ret;
            }

            // Fewer bytes written than the string length counts as a failed write.
            if( FWrite(pFile, xml) < (uint)xml.Length )
            {
                new ErrorBox(Vulcan.__Usual._NIL, "Unable to write to file: " + cXmlFile + "\r\n" + "\r\n" + DosErrString(FError())).Show(3);
                ret = null;
                return ret;
            }

            if( !FClose(pFile) )
            {
                new ErrorBox(Vulcan.__Usual._NIL, "Unable to close to file: " + cXmlFile + "\r\n" + "\r\n" + DosErrString(FError())).Show(3);
                ret = null;
                return ret;
            }

            oQuery.SetQueryArgumentString(1, cXmlFile, SDAI_STRING);
            // Success() shows its own error box when the argument could not be set.
            if(this.Success() == false)
            {
                ret = null;
                return ret;
            }

            nFetchFlags = EDMS_IN_PARAMETERS_FROM_XML_FILE;
        }
        else
        {
            oQuery.SetQueryArgumentString(1, xml, SDAI_STRING);
            if(this.Success() == false)
            {
                ret = null;
                return ret;
            }

            nFetchFlags = EDMS_IN_PARAMETERS_FROM_XML;
        }

        // The write flag is OR-ed in on top of whichever parameter flag was chosen.
        if( lOpenWithWriteAccess )
        {
            nFetchFlags = nFetchFlags | EDMS_WRITE_ACCESS;
        }

        /* OK*/
        ret = oQuery.ExecuteQuery(cSchema, cFunction, "", nFetchFlags, "", 0L, 0L);

        return ret;


    }    

    /// <summary>
    /// Removing a delegate that was never added leaves the list unchanged. Removing the last one
    /// sets the field to null, which NotifyViewerModelStatus then skips.
    /// </summary>
    public virtual void UnSubscribeViewerModelStatus(ViewerModelFileGenerationCallback oM)
    {
        if( oDelegatesToNotify != null )
        {
            oDelegatesToNotify -= oM;

        }
    }

    /// <summary>
    /// Checks the connection's error first, then the result's error. Either one shows an info box
    /// and returns an empty array. Otherwise it returns one array per row holding every cell's
    /// text; for example, 2 rows by 3 columns give {{c00,c01,c02},{c10,c11,c12}}.
    /// </summary>
    public virtual __Array GetQueryResultAsArray(QueryResult oRes)
    {
        __Array ret;

        __Array aRowData = (__Array)null;

        int nRowCount;
        int nColCount;

        int nRow = 0;
        int nCol = 0;

        __Array aRows = new __Array(new Vulcan.__Usual[] {});

        if( this.oQuery.GetLastError > 0 )
        {
            Library.Functions.DebugOutput("ERROR: in query: ", this.oQuery.GetLastErrorText);
            // Shows the indented error text first, then the raw text after "Org:".
            MLInfoLogBox oBox = new MLInfoLogBox(VulcanVOGUIClasses.Functions.GetAppObject(),"Error in query", this._PrettyPrintXml(this.oQuery.GetLastErrorText) + "\r\n" + "\r\n" + "Org:" + "\r\n" + this.oQuery.GetLastErrorText);
            oBox.Show(3);
            ret = new __Array(new Vulcan.__Usual[] {});
            return ret;
        }
        else if( ((QueryResult)oRes).GetLastError > 0 )
        {
            Library.Functions.DebugOutput("ERROR: in query res: ", ((QueryResult)oRes).GetLastErrorText);
            MLInfoLogBox oBox = new MLInfoLogBox(VulcanVOGUIClasses.Functions.GetAppObject(),"Error in query res", ((QueryResult)oRes).GetLastErrorText);
            oBox.Show(3);
            ret = new __Array(new Vulcan.__Usual[] {});
            return ret;
        }

        nColCount = ((QueryResult)oRes).NumberOfColumns;
        nRowCount = ((QueryResult)oRes).NumberOfRows;

        for(nRow = 0; nRow <= nRowCount - 1; nRow++)
        {
            /* Set up array for columns */
            aRowData = (new __Array(new Vulcan.__Usual[] {}));

            for(nCol = 0; nCol <= nColCount - 1; nCol++)
            {
                AAdd(aRowData, ((QueryResult)oRes).CellText(nRow, nCol));

            }

            /* Finish the rows with columns */
            AAdd(aRows, aRowData);

        }

        ret = aRows;

        return ret;
                
    }

    /// <summary>
    /// Empty after InvalidateViewerModel and before the first ValidViewerModel.
    /// </summary>
    public virtual string ViewerModelPath
    {
        get
        {
            string ret = cViewerModelFile;

            return ret;
        }
    }

    public virtual string LocalPath
    {
        get 
        {
            string ret = cLocalPath;
            return ret;    
        }

        set
        {
            cLocalPath = value;
        }
    }

    public virtual RemoteQuery Query
    {
        get
        {
            RemoteQuery ret = this.oQuery;
            
            return ret;
        }        

        set
        {
            this.oQuery = value;
        
        }
    }

    /// <summary>
    /// Affects only the (RO) or (RW) label in ConnectionString.
    /// </summary>
    public virtual bool ReadOnly
    {
        get
        {
            bool ret =  this.lReadOnly;
            return ret;
        }

        set
        {
            this.lReadOnly = value;
        }
    }


    public virtual IEdmExceptionHandler ExceptionHandler
    {
        get
        {
            return this.oExceptionHandler;
        }

        set
        {
            this.oExceptionHandler = value;
        }
    }


    /// <summary>
    /// Returns false silently when no query is set. For a query error it shows an ErrorBox before
    /// returning false, so every caller that checks it can cause UI.
    /// </summary>
    public virtual bool Success()
    {
        bool lRet;

        if( Empty(this.oQuery) )
        {
            lRet = false;
        }
        else if(this.oQuery.GetLastError == 0)
        {
            lRet = true;
        }
        else
        {
            new ErrorBox(Vulcan.__Usual._NIL, "ERROR: An error occurred at modelserver. \r\n" + AsString(((RemoteQuery) this.oQuery).GetLastErrorText)).Show();
            lRet = false;
        }

        return lRet;

    }

    /// <summary>
    /// Clears the path before notifying, so callbacks see an empty ViewerModelPath.
    /// </summary>
    public virtual void InvalidateViewerModel()
    {
        cViewerModelFile = "";
        NotifyViewerModelStatus(ViewerModelFileGenerationStatus.Invalid);
    }
    
    public virtual ViewerModelFileGenerationStatus ViewerModelFileGenerationStatus
    {
        get 
        {
            return this.nViewerModelFileGenerationStatus;
        }
    }
    
    /// <summary>
    /// Skips the add when an equal delegate (same target and method) is already in the invocation
    /// list, so a callback runs at most once per notification.
    /// </summary>
    public virtual void SubscribeViewerModelStatus(ViewerModelFileGenerationCallback oM)
    {
        if( oDelegatesToNotify != null )
        {
            
            Delegate[] aMyCopy = this.oDelegatesToNotify.GetInvocationList();

            for(int lx = 1; lx <= aMyCopy.Length; lx++)
            {
                    if(aMyCopy[lx - 1] == oM)
                    {
                        return;
                    }
            }

        }

        oDelegatesToNotify += oM;

    }

    /// <summary>
    /// The first caller gets true and claims generation. While the claim is held, later callers get
    /// false, and the stored info records the latest path, that a regeneration is needed, and
    /// whether it is forced. GetAndClearLocalFileGenerationInfo releases the claim.
    /// </summary>
    public virtual bool CanStartLocalFileGeneration(string cViewerPath, bool lForceRegenerate)
    {
        bool ret;
        if( oGenerateLocalViewerModelInfo != null )
        {
            oGenerateLocalViewerModelInfo.ViewerPath = cViewerPath;

            /* Add that we will need to regenerate a file when the export has finished. */
            oGenerateLocalViewerModelInfo.NeedsRegeneration = true;
            oGenerateLocalViewerModelInfo.NeedsForceRegeneration = lForceRegenerate;
            ret = false;
        }
        else
        {
            oGenerateLocalViewerModelInfo = new GenerateLocalViewerModelInfo();
            oGenerateLocalViewerModelInfo.ViewerPath = cViewerPath;
            ret = true;   
        }
        

        return ret;
    }

    /// <summary>
    /// Returns the pending info, which may be null, and resets the field, so the next
    /// CanStartLocalFileGeneration returns true.
    /// </summary>
    public virtual GenerateLocalViewerModelInfo GetAndClearLocalFileGenerationInfo()
    {
        GenerateLocalViewerModelInfo ret;

        GenerateLocalViewerModelInfo oRet = this.oGenerateLocalViewerModelInfo;
        this.oGenerateLocalViewerModelInfo = null;
        ret = oRet;


        return ret;
    }

}
