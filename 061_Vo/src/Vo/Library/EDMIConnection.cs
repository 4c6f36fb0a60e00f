/*
 * Wraps a remote EDM query object: it builds an ex:iso_10303_28 XML parameter document from VO
 * arrays, SQL query rows and session data, passes it to the query as argument 1, runs the query,
 * and turns errors into dialogs, exceptions or a connection-down callback. The builders share one
 * numbering scheme: each top-level element gets an ex:pos attribute, and helpers return the last
 * position used so the next caller continues after it. The session element is built from the exec
 * info, the configuration and the session options. Query must be set before executing or building
 * any document that carries the schema prefix or a session. The class also tracks the viewer model
 * file and its status, notifies subscribers when the status changes, and keeps a single pending
 * request for local viewer file generation.
 */
using Torvoza.Galtenix;
using System;
using System.Xml;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using EDMIQueryExecInfo = Library.EDMIQueryExecInfo;
using GenerateLocalViewerModelInfo = Library.GenerateLocalViewerModelInfo;

namespace Vo.Library
{
  public class EDMIConnection
  {
    private string cRemotePassword;
    /// <summary>
    /// Every execute call and every schema-prefixed element name reads this object, so it must be
    /// assigned through Query first.
    /// </summary>
    protected soltaDex.edmiCOM.RemoteQuery oQuery;
    protected Torvoza.Galtenix.Library.EDMConnectionType nConnectionType;
    protected EDMIQueryExecInfo oEDMIQueryExecInfo;
    protected IfcConfiguration oConfig;
    protected bool lReadOnly;
    protected string cLocalPath;
    protected string cViewerModelFile;
    /// <summary>
    /// A multicast chain. SubscribeViewerModelStatus adds to it without duplicates, and
    /// NotifyViewerModelStatus invokes it.
    /// </summary>
    protected ViewerModelFileGenerationCallback oDelegatesToNotify;
    protected Torvoza.Galtenix.Library.IEdmExceptionHandler oExceptionHandler;
    protected ViewerModelFileGenerationStatus nViewerModelFileGenerationStatus;
    /// <summary>
    /// Holds two-element {key, value} arrays appended by AddSessionOption. _AddSession writes every
    /// pair into each session element, and duplicate keys are kept.
    /// </summary>
    private __Array oSessionOptions;
    /// <summary>
    /// Non-null while a local viewer file generation is pending. CanStartLocalFileGeneration sets
    /// it and GetAndClearLocalFileGenerationInfo hands it back and resets it.
    /// </summary>
    private GenerateLocalViewerModelInfo oGenerateLocalViewerModelInfo;

    /// <summary>
    /// Connection type starts as NONE, so ConnectionString yields "" until a type is assigned.
    /// Session options start as an empty array rather than NIL so that ALen and AAdd work on it.
    /// </summary>
    public EDMIConnection(EDMIQueryExecInfo oEDMIQueryExecInfo)
    {
      this.nConnectionType = Torvoza.Galtenix.Library.EDMConnectionType.NONE;
      this.lReadOnly = false;
      this.cLocalPath = "";
      this.cViewerModelFile = "";
      this.oEDMIQueryExecInfo = oEDMIQueryExecInfo;
      this.oSessionOptions = new __Array(new __Usual[0]);
    }

    public virtual EDMIQueryExecInfo QueryExecInfo
    {
      get
      {
        return oEDMIQueryExecInfo;
      }
    }

    /// <summary>
    /// Same as ExecuteQuerySimple, except that a session element is appended after the parameters.
    /// </summary>
    public virtual soltaDex.edmiCOM.QueryResult ExecuteQuerySimpleWithSession(
      string cSchema,
      string cFunction,
      __Array aParams,
      bool lOpenWithWriteAccess)
    {
      return _ExecuteQuery(cSchema, cFunction, aParams, lOpenWithWriteAccess, true);
    }

    /// <summary>
    /// Sends a caller-built XML string as argument 1 with no session added. Long payloads go
    /// through a temp file whose path is sent instead. Returns null after any file or argument
    /// failure.
    /// </summary>
    public virtual unsafe soltaDex.edmiCOM.QueryResult ExecuteQueryXmlParam(
      string cSchema,
      string cFunction,
      string xml,
      bool lOpenWithWriteAccess)
    {
      long options;
      // Payloads over 10000 characters take the temp-file path. For example, 12000 characters are
      // written to a new temp file and option 4096 is used; 500 characters are sent inline with
      // option 256.
      if ((uint) xml.Length > 10000U)
      {
        var tempFile = global::Library.Functions.TempFile("xml");
        // Each of the create, write and close steps shows an error box with the DOS error text and
        // aborts with null, so the query never runs with a partial file.
        void* hFile = Functions.FCreate2(tempFile, 0U);
        if (hFile == (void*) 4294967295U)
        {
          ErrorBox errorBox = new ErrorBox(new __Usual[2]
          {
          __Usual._NIL,
          (__Usual) ("Unable to create file: " + tempFile + "\r\n" + "\r\n" + Functions.DosErrString(Functions.FError()))
          });
          ((TextBox) errorBox).Show(new __Usual[1]{ (__Usual) 3 });
          return (soltaDex.edmiCOM.QueryResult) null;
        }
        // FWrite returns the number of bytes written, and anything short of the full length counts
        // as a failure.
        if ((uint) Functions.FWrite(hFile, xml) < (uint) xml.Length)
        {
          ErrorBox errorBox = new ErrorBox(new __Usual[2]
          {
          __Usual._NIL,
          (__Usual) ("Unable to write to file: " + tempFile + "\r\n" + "\r\n" + Functions.DosErrString(Functions.FError()))
          });
          ((TextBox) errorBox).Show(new __Usual[1]{ (__Usual) 3 });
          return (soltaDex.edmiCOM.QueryResult) null;
        }
        if (!Functions.FClose(hFile))
        {
          ErrorBox errorBox = new ErrorBox(new __Usual[2]
          {
          __Usual._NIL,
          (__Usual) ("Unable to close to file: " + tempFile + "\r\n" + "\r\n" + Functions.DosErrString(Functions.FError()))
          });
          ((TextBox) errorBox).Show(new __Usual[1]{ (__Usual) 3 });
          return (soltaDex.edmiCOM.QueryResult) null;
        }
        ((soltaDex.edmiCOM.edmiCOMapi) oQuery).SetQueryArgumentString(1L, tempFile, soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiSTRING);
        // Success also shows its own error box when the query reports an error after the argument
        // is set.
        if ((!Success() ? 1 : 0) != 0)
          return (soltaDex.edmiCOM.QueryResult) null;
        options = 4096L;
      }
      else
      {
        ((soltaDex.edmiCOM.edmiCOMapi) oQuery).SetQueryArgumentString(1L, xml, soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiSTRING);
        if ((!Success() ? 1 : 0) != 0)
          return (soltaDex.edmiCOM.QueryResult) null;
        options = 256L;
      }
      // Write access adds flag 1024 on top of whichever payload option was chosen above.
      if (lOpenWithWriteAccess)
        options |= 1024L;
      return ((soltaDex.edmiCOM.edmiCOMapi) oQuery).ExecuteQuery(cSchema, cFunction, "", options, "", 0L, 0L);
    }

    public virtual string RemotePassword
    {
      get
      {
        return cRemotePassword;
      }
      set
      {
        cRemotePassword = value;
      }
    }

    /// <summary>
    /// Appends one element named cName under oParent. Scalars become its text; string arrays and VO
    /// arrays become positioned child wrappers numbered from 1. No ex:pos is set on the named
    /// element itself.
    /// </summary>
    public virtual void _AddParamByName(
      string cName,
      object oValue,
      XmlDocument oDoc,
      XmlElement oParent)
    {
      var xmlElement = oDoc.CreateElement(cName);
      // Null and DBNull both produce an element with empty text rather than being omitted.
      if (oValue != null && oValue != DBNull.Value)
      {
        __Usual uType = Functions.__InternalSend(__Usual.op_Implicit(oValue), "GetType");
        // The runtime type is matched exactly. Booleans become TRUE/FALSE, and numbers use
        // XmlConvert so the decimal separator does not depend on culture.
        if (uType == __Usual.op_Implicit(typeof(bool)))
        {
          if ((bool) oValue)
            xmlElement.InnerText = "TRUE";
          else
            xmlElement.InnerText = "FALSE";
        }
        else if (uType == __Usual.op_Implicit(typeof(decimal)))
          xmlElement.InnerText = XmlConvert.ToString((decimal) oValue);
        else if (uType == __Usual.op_Implicit(typeof(int)))
          xmlElement.InnerText = XmlConvert.ToString((int) oValue);
        else if (uType == __Usual.op_Implicit(typeof(__VOFloat)))
          xmlElement.InnerText = XmlConvert.ToString((double) (__VOFloat) oValue);
        else if (uType == __Usual.op_Implicit(typeof(string[])))
        {
          string[] strArray = (string[]) oValue;
          int nCount = strArray.Length;
          // Items are trimmed and numbered 1..n. For example, {" a", "b "} gives string-wrapper
          // children with ex:pos 1 "a" and ex:pos 2 "b".
          for (int index = 1; index <= nCount; index = checked (index + 1))
            _AddParam((__Usual) strArray[index - 1].Trim(), checked ((uint) index), oDoc, xmlElement);
        }
        else if (uType == __Usual.op_Implicit(typeof(__Array)))
        {
          // VO array elements each go through _AddParam, which picks the wrapper by element type,
          // with positions 1..n.
          __Array dbParams = (__Array) oValue;
          int nCount = (int) dbParams.Length;
          for (int index = 1; index <= nCount; index = checked (index + 1))
            _AddParam(dbParams.__GetElement(checked (index - 1)), checked ((uint) index), oDoc, xmlElement);
        }
        else
          xmlElement.InnerText = global::Library.Functions.FromDBToString(__Usual.op_Implicit(oValue));
      }
      else
        xmlElement.InnerText = string.Empty;
      // Appended only after its text or children are set, so a partly built element is never
      // attached.
      oParent.AppendChild((XmlNode) xmlElement);
    }

    public virtual void AddSessionOption(
      string cKey,
      string cValue,
      bool lClearExistingSessionOptions)
    {
      // With the flag set, earlier pairs are dropped first, so the new pair becomes the only
      // option.
      if (lClearExistingSessionOptions)
        ClearSessionOptions();
      Functions.AAdd(oSessionOptions, (__Usual) new __Array(new __Usual[2]
      {
      (__Usual) cKey,
      (__Usual) cValue
      }));
    }

    public virtual Torvoza.Galtenix.Library.EDMConnectionType ConnectionType
    {
      get
      {
        return nConnectionType;
      }
      set
      {
        nConnectionType = value;
      }
    }

    /// <summary>
    /// Replaces the array rather than emptying it in place; later options go to the new array.
    /// </summary>
    public virtual void ClearSessionOptions()
    {
      oSessionOptions = new __Array(new __Usual[0]);
    }

    /// <summary>
    /// Writes one positioned typed wrapper under oParent. The wrapper name comes from the value's
    /// type, and the text is the value converted to a string.
    /// </summary>
    public virtual void _AddParam(
      __Usual uParam,
      uint nPos,
      XmlDocument oDoc,
      XmlElement oParent)
    {
      var cValue = "";
      var name = "";
      // Values with type code 8 are cast to bool and written as TRUE/FALSE in a boolean-wrapper.
      // Type code 3 is cast to a VO float and written as a double-wrapper.
      if (Functions.UsualType(uParam) == 8U)
      {
        if ((bool) uParam)
          cValue = "TRUE";
        else
          cValue = "FALSE";
        name = "boolean-wrapper";
      }
      else if (Functions.UsualType(uParam) == 3U)
      {
        name = "double-wrapper";
        cValue = XmlConvert.ToString((double) (__VOFloat) uParam);
      }
      else
      {
        // Empty values skip the decimal test and fall through to the type-code tests below.
        int nNotEmpty;
        if (!Functions.Empty(uParam))
          nNotEmpty = 1;
        else
          nNotEmpty = 0;
        int nIsDecimal;
        // Decimals are detected only through GetType and written as double-wrapper text through
        // XmlConvert.
        if (nNotEmpty != 0)
          nIsDecimal = Functions.__InternalSend(uParam, "GetType") == __Usual.op_Implicit(typeof(decimal)) ? 1 : 0;
        else
          nIsDecimal = 0;
        if (nIsDecimal != 0)
        {
          name = "double-wrapper";
          cValue = XmlConvert.ToString((decimal) __Usual.ToObject(uParam));
        }
        else if (Functions.UsualType(uParam) == 7U)
        {
          name = "string-wrapper";
          cValue = global::Library.Functions.FromDBToString(uParam);
        }
        else
        {
          // Type code 1 and .NET long values both produce integer-wrapper.
          if (Functions.UsualType(uParam) == 1U || Functions.__InternalSend(uParam, "GetType") == __Usual.op_Implicit(typeof(long)))
          {
            name = "integer-wrapper";
            cValue = global::Library.Functions.FromDBToString(uParam);
          }
          else
          {
            // Any other type is logged with its type code and still sent as a string-wrapper, so
            // the build does not stop.
            global::Library.Functions.DebugOutput(new __Usual[3]
            {
            (__Usual) "ERROR: unknown type. Using string: ",
            (__Usual) Functions.UsualType(uParam),
            (__Usual) Functions.AsString(uParam)
            });
            name = "string-wrapper";
            cValue = global::Library.Functions.FromDBToString(uParam);
          }
        }
      }
      var xmlElement = oDoc.CreateElement(name);
      // ex:pos is the caller's position, for example nPos 3 gives ex:pos="3".
      xmlElement.SetAttribute("ex:pos", Functions.AsString((__Usual) nPos));
      xmlElement.InnerText = cValue;
      oParent.AppendChild((XmlNode) xmlElement);
    }

    /// <summary>
    /// Document layout: uos holds the query rows as an aggregate at pos 1, then the extra
    /// parameters, then the session.
    /// </summary>
    public virtual string BuildXMLParamsFromSQLQuery(
      SQLQuery oQuery,
      string cViewEntityName,
      __Array aExtraParams)
    {
      // The oQuery parameter hides the field, so this.oQuery is the connection object. Without it
      // no schema is known and "" is returned.
      if (this.oQuery == null)
        return "";
      var oDoc = new XmlDocument();
      oDoc.AppendChild((XmlNode) oDoc.CreateXmlDeclaration("1.0", "iso-8859-1", ""));
      var rootElement = oDoc.CreateElement("ex:iso_10303_28");
      oDoc.AppendChild((XmlNode) rootElement);
      var uosElement = oDoc.CreateElement("ex:uos");
      rootElement.AppendChild((XmlNode) uosElement);
      // The view entity name is prefixed with the schema, for example schema S and entity V gives
      // element name "S.V".
      string cViewEntityName1 = ((soltaDex.edmiCOM.edmiCOMapi) this.oQuery).Schema + "." + cViewEntityName;
      _AddParamsFromSQLQuery(oQuery, oDoc, uosElement, 1, cViewEntityName1);
      // Extra parameters start after the aggregate. Two extras get pos 2 and 3, _AddParams returns
      // 3, and the session then gets pos 4.
      uint nLastAttrib = _AddParams(aExtraParams, oDoc, uosElement, 1U);
      _AddSession(oDoc, uosElement, nLastAttrib);
      return oDoc.OuterXml;
    }

    public virtual IfcConfiguration Configuration
    {
      get
      {
        return oConfig;
      }
      set
      {
        oConfig = value;
      }
    }

    public virtual soltaDex.edmiCOM.RemoteQuery Query
    {
      get
      {
        return oQuery;
      }
      set
      {
        oQuery = value;
      }
    }

    /// <summary>
    /// Adds each element of aParams under oParent at positions nLastAttrib+1 onward and returns the
    /// last position, or nLastAttrib itself when aParams is empty. For example, nLastAttrib 1 with
    /// three items gives positions 2, 3 and 4 and returns 4.
    /// </summary>
    public virtual uint _AddParams(__Array aParams, XmlDocument oDoc, XmlElement oParent, uint nLastAttrib)
    {
      uint nAttrib = nLastAttrib;
      uint nCount = Functions.ALen(aParams);
      for (uint index = 1U; index <= nCount; index = checked (index + 1U))
      {
        // The position is computed from the start value rather than by incrementing, so nested
        // calls cannot shift the numbering at this level.
        nAttrib = checked (nLastAttrib + index);
        int nElement = checked ((int) index - 1);
        // A sub-array is read as a pair. If its first element is "LIST", the pair is a nested
        // aggregate; otherwise it is a {name, value} pair.
        if (Functions.IsArray(aParams.__GetElement(nElement)))
        {
          if (aParams.__GetElement(new int[2]{ nElement, 0 }) == (__Usual) "LIST")
          {
            __Array aParams1 = (__Array) aParams.__GetElement(new int[2]{ nElement, 1 });
            var xmlElement = oDoc.CreateElement("aggregate-wrapper");
            xmlElement.SetAttribute("ex:pos", Functions.AsString((__Usual) nAttrib));
            oParent.AppendChild((XmlNode) xmlElement);
            // Nested list items restart at position 1 inside their aggregate-wrapper. For example,
            // {"LIST", {a, b}} at position 2 holds children at pos 1 and 2.
            _AddParams(aParams1, oDoc, xmlElement, 0U);
          }
          else
            _AddParamByName((string) aParams.__GetElement(new int[2]{ nElement, 0 }), __Usual.ToObject(aParams.__GetElement(new int[2]{ nElement, 1 })), oDoc, oParent);
        }
        else
          _AddParam(aParams.__GetElement(nElement), nAttrib, oDoc, oParent);
      }
      // Named pairs still use up a position number even though their element carries no ex:pos.
      return nAttrib;
    }

    /// <summary>
    /// Writes the remaining rows of oQuery as one aggregate-wrapper at pos 1, with one child per
    /// row numbered from 1, and returns the number of rows written. The cursor is consumed up to
    /// EOF.
    /// </summary>
    public virtual uint _AddParamsFromSQLQuery(
      SQLQuery oQuery,
      XmlDocument oDoc,
      XmlElement oAddToParent,
      int nAttribIndex,
      string cViewEntityName)
    {
      // A null query still yields an empty aggregate at pos 1, so the receiving side always finds
      // its first argument. It returns 0 rows.
      if (oQuery == null)
      {
        var xmlElement = oDoc.CreateElement("aggregate-wrapper");
        xmlElement.SetAttribute("ex:pos", "1");
        oAddToParent.AppendChild((XmlNode) xmlElement);
        return 0;
      }
      // A failed query returns 0 and adds nothing, not even the aggregate.
      if (!oQuery.Success)
        return 0;
      uint nRow = 1U;
      uint nFieldCount = checked ((uint) oQuery.FCount);
      // With a view entity, each row becomes an element of that name holding named fields. Without
      // one, each row becomes an aggregate-wrapper whose fields are positioned 1..FCount.
      bool lUseViewEntity = !Functions.Empty((__Usual) cViewEntityName);
      var aggregateElement = oDoc.CreateElement("aggregate-wrapper");
      aggregateElement.SetAttribute("ex:pos", "1");
      oAddToParent.AppendChild((XmlNode) aggregateElement);
      while (!oQuery.EOF)
      {
        XmlElement rowElement;
        if (lUseViewEntity)
          rowElement = oDoc.CreateElement(cViewEntityName);
        else
          rowElement = oDoc.CreateElement("aggregate-wrapper");
        rowElement.SetAttribute("ex:pos", Functions.AsString((__Usual) nRow));
        aggregateElement.AppendChild((XmlNode) rowElement);
        for (uint nField = 1U; nField <= nFieldCount; nField = checked (nField + 1U))
        {
          if (lUseViewEntity)
            _AddParamByName(oQuery.FieldName(checked ((int) nField)), oQuery.FieldGetObject(checked ((int) nField)), oDoc, rowElement);
          else
            _AddParam(oQuery.FieldGet(checked ((int) nField)), nField, oDoc, rowElement);
        }
        // Skip moves the cursor forward; without it EOF is never reached and the loop does not
        // end.
        oQuery.Skip(1);
        nRow = checked (nRow + 1U);
      }
      // nRow is one past the last row written. For example, three rows leave nRow at 4 and return
      // 3.
      return checked (nRow - 1U);
    }

    /// <summary>
    /// Appends the session element at position nLastAttribIndex+1 and returns that position. The
    /// element holds user fields, the product version, the entity configuration entries and the
    /// session options.
    /// </summary>
    public virtual uint _AddSession(XmlDocument oDoc, XmlElement oAddToParent, uint nLastAttribIndex)
    {
      if (oEDMIQueryExecInfo == null)
        global::Library.Functions.DebugOutput(new __Usual[1]{ (__Usual) "ERROR: No userinfo set - unable to add session" });
      // Incremented before use, so the session always follows the last parameter. Passing 2 places
      // it at pos 3.
      nLastAttribIndex = checked (nLastAttribIndex + 1U);
      var sessionElement = oDoc.CreateElement(((soltaDex.edmiCOM.edmiCOMapi) oQuery).Schema + ".galteNix.galteNix_session");
      sessionElement.SetAttribute("ex:pos", Functions.AsString((__Usual) nLastAttribIndex));
      oAddToParent.AppendChild((XmlNode) sessionElement);
      _AddParamByName("username", oEDMIQueryExecInfo.Username, oDoc, sessionElement);
      _AddParamByName("firstname", oEDMIQueryExecInfo.FirstName, oDoc, sessionElement);
      _AddParamByName("lastname", oEDMIQueryExecInfo.LastName, oDoc, sessionElement);
      _AddParamByName("email", oEDMIQueryExecInfo.Email, oDoc, sessionElement);
      _AddParamByName("role", oEDMIQueryExecInfo.Role, oDoc, sessionElement);
      _AddParamByName("groupname", oEDMIQueryExecInfo.Groupname, oDoc, sessionElement);
      _AddParamByName("org", oEDMIQueryExecInfo.Organization, oDoc, sessionElement);
      _AddParamByName("galtenixVersion", Infrastructure.GaltenixInfo.GetVersion(), oDoc, sessionElement);
      // The entity_configuration and options containers are always added, even when they are
      // empty.
      XmlElement entityConfigurationElement = oDoc.CreateElement("entity_configuration");
      sessionElement.AppendChild((XmlNode) entityConfigurationElement);
      if (oConfig != null)
      {
        var attributeConfigurations = oConfig.ConfigurationAttributes;
        for (int index = 0; index < attributeConfigurations.Count; index = checked (index + 1))
        {
          XmlElement configAttributeElement = oDoc.CreateElement(((soltaDex.edmiCOM.edmiCOMapi) oQuery).Schema + ".galteNix.galtenix_entity_configuration");
          // Configuration entries are numbered 1..Count. Object and attribute names are lowercased
          // before they are written.
          configAttributeElement.SetAttribute("ex:pos", Functions.AsString((__Usual) checked ((uint) (index + 1))));
          entityConfigurationElement.AppendChild((XmlNode) configAttributeElement);
          var cfgAttr = attributeConfigurations[index];
          _AddParamByName("object_name", Functions.Lower(cfgAttr.IfcObjectName), oDoc, configAttributeElement);
          _AddParamByName("attribute", Functions.Lower(cfgAttr.AttributeName), oDoc, configAttributeElement);
          _AddParamByName("edm_select", cfgAttr.SelectStatement, oDoc, configAttributeElement);
          _AddParamByName("to_galtenix", cfgAttr.CanUpdateDatabase, oDoc, configAttributeElement);
        }
      }
      XmlElement optionsElement = oDoc.CreateElement("options");
      sessionElement.AppendChild((XmlNode) optionsElement);
      // Option keys are lowercased and values keep their type. For example, {"Mode", 5} becomes
      // key "mode" and val "5".
      if (!Functions.Empty((__Usual) oSessionOptions))
      {
        for (uint nOption = 1U; nOption <= Functions.ALen(oSessionOptions); nOption = checked (nOption + 1U))
        {
          XmlElement optionElement = oDoc.CreateElement(((soltaDex.edmiCOM.edmiCOMapi) oQuery).Schema + ".galteNix.galtenix_session_option");
          optionElement.SetAttribute("ex:pos", Functions.AsString((__Usual) nOption));
          optionsElement.AppendChild((XmlNode) optionElement);
          int nElement = checked ((int) nOption - 1);
          _AddParamByName("key", Functions.Lower((string) oSessionOptions.__GetElement(new int[2]{ nElement, 0 })), oDoc, optionElement);
          _AddParamByName("val", __Usual.ToObject(oSessionOptions.__GetElement(new int[2]{ nElement, 1 })), oDoc, optionElement);
        }
      }
      return nLastAttribIndex;
    }

    /// <summary>
    /// Common path for the ExecuteQuerySimple variants. It builds the XML argument only when
    /// parameters exist, runs the query, and turns a nonzero error code either into a
    /// connection-down notification or into an EdmException.
    /// </summary>
    public virtual soltaDex.edmiCOM.QueryResult _ExecuteQuery(
      string cSchema,
      string cFunction,
      __Array aParams,
      bool lOpenWithWriteAccess,
      bool lAddSession)
    {
      string cXmlParams = "";
      // Fails fast with the connection type in the message, because every step below dereferences
      // oQuery.
      if (oQuery == null)
        throw new ApplicationException("oQuery can not be null. Connection type is: " + Functions.AsString(__Usual.op_Implicit(nConnectionType)));
      long options = 0;
      if (lOpenWithWriteAccess)
        options = 1024L;
      int nHasParams;
      // An empty or NIL parameter array sets no argument and adds no 256 flag, so the query runs
      // without argument 1, and without a session even if one was requested.
      if (!Functions.Empty((__Usual) aParams))
        nHasParams = 1;
      else
        nHasParams = 0;
      if (nHasParams != 0)
      {
        options = options | 256L;
        cXmlParams = BuildXMLParamsSimple(aParams, lAddSession);
        ((soltaDex.edmiCOM.edmiCOMapi) oQuery).SetQueryArgumentString(1L, cXmlParams, soltaDex.EDMIVBLib.tagSdaiPrimitiveType.sdaiSTRING);
      }
      var oRes = ((soltaDex.edmiCOM.edmiCOMapi) oQuery).ExecuteQuery(cSchema, cFunction, "", options, "", 0L, 0L);
      // Error checking happens after ExecuteQuery returns; the result object is not inspected
      // here.
      if (((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastError != 0)
      {
        string message = string.Format("Error executing EDM query. Error: '{5}', ErrorText: '{0}', Query Schema: '{1}', Query Function: '{2}'. Workspace: '{3}', Model: '{4}'", (object) ((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastErrorText, (object) cSchema, (object) cFunction, (object) ((soltaDex.edmiCOM.edmiCOMapi) oQuery).Repository, (object) ((soltaDex.edmiCOM.edmiCOMapi) oQuery).Model, (object) ((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastError);
        bool lConnectionLost;
        // A fixed set of eight error codes counts as a lost connection, and every other nonzero
        // code does not.
        if (((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastError != 3155781 && ((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastError != 3155782 && (((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastError != 3155788 && ((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastError != 11544387) && (((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastError != 11020 && ((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastError != 9447237 && (((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastError != 9447238 && ((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastError != 11544401)))
          lConnectionLost = false;
        else
          lConnectionLost = true;
        // A lost connection goes to the handler and the possibly unusable result is returned.
        // Without a handler, lost-connection codes also raise EdmException.
        if (lConnectionLost && oExceptionHandler != null)
          oExceptionHandler.OnEdmConnectionDown("Connection with the IFC server has been lost. Please ask a support team to reboot the server if you are not able to reconnect.");
        else
          throw new Torvoza.Galtenix.Library.EdmException((soltaDex.edmiCOM.edmiCOMapi) Query, message);
      }
      return oRes;
    }

    /// <summary>
    /// Indents XML text for display by splitting it into tags and text runs. Each level adds three
    /// characters of left padding, and each part goes on its own line.
    /// </summary>
    public virtual string _PrettyPrintXml(string cXml)
    {
      uint nLevel = 0;
      bool lOpening = false;
      string cRest = Functions.AllTrim(cXml);
      string cResult = "";
      uint nOpen = Functions.At("<", cRest);
      // Text before the first "<" is emitted as its own line.
      if (nOpen > 1U)
      {
        cResult = Functions.SubStr((__Usual) cRest, 1, checked (nOpen - 1U)) + "\r\n";
        cRest = Functions.SubStr((__Usual) cRest, nOpen);
      }
      bool lText = false;
      // For example, "<a><b>x</b></a>" gives "<a>" at level 0, "<b>" at level 1, "x" at level 2,
      // "</b>" at level 1 and "</a>" at level 0.
      while (checked ((uint) cRest.Length) != 0U)
      {
        nOpen = Functions.At("<", cRest);
        uint nClose = Functions.At("</", cRest);
        uint nEnd = Functions.At(">", cRest);
        string cPart;
        // A text run before the next tag is printed one level deeper. lText then undoes the extra
        // level after printing.
        if (nOpen > 1U)
        {
          cPart = Functions.SubStr((__Usual) cRest, 1, checked (nOpen - 1U));
          cRest = Functions.SubStr((__Usual) cRest, nOpen);
          lText = true;
          lOpening = true;
        }
        else
        {
          // If an opening "<" comes before the next "</", an opening tag is cut up to ">";
          // otherwise the closing tag starting at "</" is cut.
          if (nOpen < nClose)
          {
            cPart = Functions.SubStr((__Usual) cRest, nOpen, nEnd);
            cRest = Functions.SubStr((__Usual) cRest, checked (nEnd + 1U));
            lOpening = true;
          }
          else
          {
            cPart = Functions.SubStr((__Usual) cRest, nClose, nEnd);
            cRest = Functions.SubStr((__Usual) cRest, checked (nEnd + 1U));
            lOpening = false;
          }
          // The level drops before a closing tag is printed, so the tag lines up with its opening
          // tag. It stays at 0 instead of going negative.
          if (!lOpening)
          {
            if ((int) nLevel == 0)
              nLevel = 0U;
            else
              nLevel = checked (nLevel - 1U);
          }
        }
        // PadL pads to nLevel*3 plus the part length. For example, "<b>" at level 1 is padded to
        // width 6.
        cResult = cResult + Functions.PadL(cPart, checked (checked (nLevel * 3U) + checked ((uint) cPart.Length)), "  ") + "\r\n";
        if (lOpening)
          nLevel = checked (nLevel + 1U);
        if (lText)
        {
          lText = false;
          nLevel = checked (nLevel - 1U);
        }
        // If no ">" remains but text does, the rest is appended as is and the loop stops.
        if (((int) nEnd == 0 ? 1 : 0) != 0 && checked ((uint) cRest.Length) != 0U)
        {
          cResult += cRest;
          break;
        }
      }
      return Functions.AllTrim(cResult);
    }

    /// <summary>
    /// Reports a model server error in the debug output and in a modal box.
    /// </summary>
    public virtual void _PrintError(string cErrText)
    {
      global::Library.Functions.DebugOutput(new __Usual[1]{ (__Usual) "ERROR: An error occurred at modelserver." });
      // ProcName(1) and ProcLine(1) give the caller's name and line, with the line zero-padded to
      // four digits, for example "Line:0042".
      global::Library.Functions.DebugOutput(new __Usual[2]{ (__Usual) "ERROR: From: ", (__Usual) (Functions.ProcName(1) + " Line:" + Functions.StrZero((__Usual) Functions.ProcLine(1), 4)) });
      global::Library.Functions.DebugOutput(new __Usual[1]{ (__Usual) cErrText });
      ErrorBox errorBox = new ErrorBox(new __Usual[2]
      {
      __Usual._NIL,
      (__Usual) ("ERROR: An error occurred at modelserver.\r\n" + Functions.AsString((__Usual) cErrText))
      });
      ((TextBox) errorBox).Show(new __Usual[0]);
    }

    /// <summary>
    /// Returns true only when a query exists and its last error is 0. A nonzero error also shows an
    /// error box, so callers need not report it again.
    /// </summary>
    public virtual bool Success()
    {
      if (oQuery == null)
        return false;
      if (((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastError == 0)
        return true;
      ErrorBox errorBox = new ErrorBox(new __Usual[2]
      {
      __Usual._NIL,
      (__Usual) ("ERROR: An error occurred at modelserver. \r\n" + Functions.AsString((__Usual) ((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastErrorText))
      });
      ((TextBox) errorBox).Show(new __Usual[0]);
      return false;
    }

    /// <summary>
    /// Wraps all parameters in a single schema-prefixed view entity element at pos 1, with child
    /// positions from 1. The session follows at pos 2.
    /// </summary>
    public virtual string BuildXMLParams(string cViewEntityName, __Array aParams)
    {
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.AppendChild((XmlNode) xmlDocument.CreateXmlDeclaration("1.0", "iso-8859-1", ""));
      XmlElement xmlElement = xmlDocument.CreateElement("ex:iso_10303_28");
      xmlDocument.AppendChild((XmlNode) xmlElement);
      XmlElement element = xmlDocument.CreateElement("ex:uos");
      xmlElement.AppendChild((XmlNode) element);
      cViewEntityName = ((soltaDex.edmiCOM.edmiCOMapi) oQuery).Schema + "." + cViewEntityName;
      XmlElement oParent = xmlDocument.CreateElement(cViewEntityName);
      oParent.SetAttribute("ex:pos", "1");
      element.AppendChild((XmlNode) oParent);
      _AddParams(aParams, xmlDocument, oParent, 0U);
      _AddSession(xmlDocument, element, 1U);
      return xmlDocument.OuterXml;
    }

    /// <summary>
    /// Geometry may be changed only while the viewer model status is Valid, which ValidViewerModel
    /// sets.
    /// </summary>
    public virtual bool CanModifyGeometryInModel
    {
      get
      {
        return ViewerModelFileGenerationStatus == ViewerModelFileGenerationStatus.Valid;
      }
    }

    public virtual string LocalPath
    {
      get
      {
        return cLocalPath;
      }
      set
      {
        cLocalPath = value;
      }
    }

    /// <summary>
    /// The status is stored before the callbacks run, so subscribers that read
    /// ViewerModelFileGenerationStatus or CanModifyGeometryInModel see the new value.
    /// </summary>
    public virtual void NotifyViewerModelStatus(ViewerModelFileGenerationStatus nStatus)
    {
      nViewerModelFileGenerationStatus = nStatus;
      if (oDelegatesToNotify == null)
        return;
      oDelegatesToNotify(nStatus);
    }

    /// <summary>
    /// Rows only: no schema prefix, no view entity and no session. Fields are positional wrappers
    /// inside aggregate-wrapper rows.
    /// </summary>
    public virtual string BuildXMLParamsFromSQLQuerySimple(SQLQuery oQuery)
    {
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.AppendChild((XmlNode) xmlDocument.CreateXmlDeclaration("1.0", "iso-8859-1", ""));
      XmlElement xmlElement = xmlDocument.CreateElement("ex:iso_10303_28");
      xmlDocument.AppendChild((XmlNode) xmlElement);
      XmlElement element = xmlDocument.CreateElement("ex:uos");
      xmlElement.AppendChild((XmlNode) element);
      _AddParamsFromSQLQuery(oQuery, xmlDocument, element, 1, "");
      return xmlDocument.OuterXml;
    }

    /// <summary>
    /// Parameters go directly under uos from position 1. When lAddSession is true, the session
    /// takes the next position, for example pos 4 after three parameters.
    /// </summary>
    public virtual string BuildXMLParamsSimple(__Array aParams, bool lAddSession)
    {
      XmlDocument oDoc = new XmlDocument();
      oDoc.AppendChild((XmlNode) oDoc.CreateXmlDeclaration("1.0", "iso-8859-1", ""));
      XmlElement xmlElement = oDoc.CreateElement("ex:iso_10303_28");
      oDoc.AppendChild((XmlNode) xmlElement);
      XmlElement oParent = oDoc.CreateElement("ex:uos");
      xmlElement.AppendChild((XmlNode) oParent);
      uint nLastAttrib = _AddParams(aParams, oDoc, oParent, 0U);
      if (lAddSession)
        _AddSession(oDoc, oParent, nLastAttrib);
      return oDoc.OuterXml;
    }

    /// <summary>
    /// Returns the pending generation request and clears it, so the next
    /// CanStartLocalFileGeneration call can start a new request.
    /// </summary>
    public virtual GenerateLocalViewerModelInfo GetAndClearLocalFileGenerationInfo()
    {
      var viewerModelInfo = oGenerateLocalViewerModelInfo;
      oGenerateLocalViewerModelInfo = (GenerateLocalViewerModelInfo) null;
      return viewerModelInfo;
    }

    /// <summary>
    /// Same as ExecuteQuerySimpleWithSession but without the session element.
    /// </summary>
    public virtual soltaDex.edmiCOM.QueryResult ExecuteQuerySimple(
      string cSchema,
      string cFunction,
      __Array aParams,
      bool lOpenWithWriteAccess)
    {
      return _ExecuteQuery(cSchema, cFunction, aParams, lOpenWithWriteAccess, false);
    }

    /// <summary>
    /// Builds a display label from the connection type. For example, MODELSERVER gives
    /// "server/repository/model (RW) [config]", and NONE or another type gives "".
    /// </summary>
    public virtual string ConnectionString
    {
      get
      {
        string configName = oConfig == null ? "NO CONFIG" : oConfig.Name;
        string cConfigSuffix = " [" + configName + "]";
        string cConnection;
        if (nConnectionType == Torvoza.Galtenix.Library.EDMConnectionType.LOCALDB)
          cConnection = Torvoza.Galtenix.Language.Language.GetLang("LANG_IFC_FROM_FILE") + "/" + ((soltaDex.edmiCOM.edmiCOMapi) oQuery).Model + cConfigSuffix;
        else if (nConnectionType == Torvoza.Galtenix.Library.EDMConnectionType.MODELSERVER)
          cConnection = ((soltaDex.edmiCOM.edmiCOMapi) oQuery).ServerName + "/" + ((soltaDex.edmiCOM.edmiCOMapi) oQuery).Repository + "/" + ((soltaDex.edmiCOM.edmiCOMapi) oQuery).Model + (lReadOnly ? " (RO)" : " (RW)") + cConfigSuffix;
        else if (nConnectionType == Torvoza.Galtenix.Library.EDMConnectionType.MODELSTORE)
          cConnection = "MODELSTORE/" + ((soltaDex.edmiCOM.edmiCOMapi) oQuery).Model + (lReadOnly ? " (RO)" : " (RW)") + cConfigSuffix;
        else
          cConnection = "";
        return cConnection;
      }
    }

    /// <summary>
    /// Logs each result row with a severity label taken from the row's column 0 and shows rows of
    /// type "3" and "4" in a dialog. Returns false when any row has type "4", when the query
    /// reported an error, or when oRes is null.
    /// </summary>
    public virtual bool DebugQueryResult(soltaDex.edmiCOM.QueryResult oRes)
    {
      if (!Success() || oRes == null)
        return false;
      var cols = ((soltaDex.edmiTable) oRes).NumberOfColumns;
      var rows = ((soltaDex.edmiTable) oRes).NumberOfRows;
      string type = "";
      string importantRows = "";
      string result = "";
      bool success = true;
      for (int row = 0; row <= checked (rows - 1); row = checked (row + 1))
      {
        type = Functions.AllTrim(((soltaDex.edmiTable) oRes).CellText((long) row, 0L));
        result = "Row: [" + Functions.PadL(Functions.AsString((__Usual) row), 2) + "] ";
        if (type == "1")
        {
          result += "DBG ";
        }
        else if (type == "2")
        {
          result += "INFO ";
        }
        else if (type == "3")
        {
          result += "WARNING ";
        }
        else if (type == "4")
        {
          result += "ERROR ";
          success = false;
        }
        for (int col = 0; col <= checked (cols - 1); col = checked (col + 1))
        {
          result += ((soltaDex.edmiTable) oRes).CellText((long) row, (long) col);
          result += " | ";
        }
        // Rows whose type text sorts after "2" and before "5", such as WARNING "3" and ERROR "4",
        // are collected for the dialog.
        if (string.Compare(type, "2") > 0 && string.Compare(type, "5") < 0)
        {
          importantRows += result + "\r" + "\n";
        }
      }
      // The dialog appears only when something was collected. Each collected row adds at least its
      // label and a line break.
      if (checked ((uint) importantRows.Length) > 1U)
      {
        MLBoxOK box = new MLBoxOK(new __Usual[3]
        {
        __Usual._NIL,
        (__Usual) "ERROR IN EDM QUERY",
        (__Usual) importantRows
        });
        ((ResizableDialog) box).Show(new __Usual[1]{ (__Usual) 3 });
      }
      return success;
    }

    /// <summary>
    /// Converts a .NET object array to a VO array first, then runs without a session.
    /// </summary>
    public virtual soltaDex.edmiCOM.QueryResult ExecuteQuerySimple2(
      string cSchema,
      string cFunction,
      object[] aParams,
      bool lOpenWithWriteAccess)
    {
      return _ExecuteQuery(cSchema, cFunction, global::Library.Functions.ToVoArray(aParams), lOpenWithWriteAccess, false);
    }

    /// <summary>
    /// Copies the result table into a VO array of rows, each an array of cell texts. For example, 2
    /// rows by 3 columns gives {{c00, c01, c02}, {c10, c11, c12}}.
    /// </summary>
    public virtual __Array GetQueryResultAsArray(soltaDex.edmiCOM.QueryResult oRes)
    {
      // A query-level error shows both the indented and the raw error text and returns an empty
      // array instead of reading the table.
      if (((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastError > 0)
      {
        global::Library.Functions.DebugOutput(new __Usual[2]
        {
        (__Usual) "ERROR: in query: ",
        (__Usual) ((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastErrorText
        });
        MLInfoLogBox infoLogBox = new MLInfoLogBox(new __Usual[3]
        {
        (__Usual) VulcanVOGUIClasses.Functions.GetAppObject(),
        (__Usual) "Error in query",
        (__Usual) (_PrettyPrintXml(((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastErrorText) + "\r\n" + "\r\n" + "Org:" + "\r\n" + ((soltaDex.edmiCOM.edmiCOMapi) oQuery).GetLastErrorText)
        });
        ((ResizableDialog) infoLogBox).Show(new __Usual[1]{ (__Usual) 3 });
        return new __Array(new __Usual[0]);
      }
      // A table-level error is checked separately and also returns an empty array.
      if (((soltaDex.edmiTable) oRes).GetLastError > 0)
      {
        global::Library.Functions.DebugOutput(new __Usual[2]
        {
        (__Usual) "ERROR: in query res: ",
        (__Usual) ((soltaDex.edmiTable) oRes).GetLastErrorText
        });
        MLInfoLogBox infoLogBox = new MLInfoLogBox(new __Usual[3]
        {
        (__Usual) VulcanVOGUIClasses.Functions.GetAppObject(),
        (__Usual) "Error in query res",
        (__Usual) ((soltaDex.edmiTable) oRes).GetLastErrorText
        });
        ((ResizableDialog) infoLogBox).Show(new __Usual[1]{ (__Usual) 3 });
        return new __Array(new __Usual[0]);
      }
      var cols = ((soltaDex.edmiTable) oRes).NumberOfColumns;
      var rows = ((soltaDex.edmiTable) oRes).NumberOfRows;
      __Array aResult = new __Array(new __Usual[0]);
      for (int row = 0; row <= checked (rows - 1); row = checked (row + 1))
      {
        __Array aRow = new __Array(new __Usual[0]);
        for (int col = 0; col <= checked (cols - 1); col = checked (col + 1))
          Functions.AAdd(aRow, (__Usual) ((soltaDex.edmiTable) oRes).CellText((long) row, (long) col));
        Functions.AAdd(aResult, (__Usual) aRow);
      }
      return aResult;
    }

    public virtual string ViewerModelPath
    {
      get
      {
        return cViewerModelFile;
      }
    }

    public virtual Torvoza.Galtenix.Library.IEdmExceptionHandler ExceptionHandler
    {
      get
      {
        return oExceptionHandler;
      }
      set
      {
        oExceptionHandler = value;
      }
    }

    public virtual bool ReadOnly
    {
      get
      {
        return lReadOnly;
      }
      set
      {
        lReadOnly = value;
      }
    }

    /// <summary>
    /// Clears the stored path before notifying, so subscribers never see an Invalid status with a
    /// stale path.
    /// </summary>
    public virtual void InvalidateViewerModel()
    {
      cViewerModelFile = "";
      NotifyViewerModelStatus(ViewerModelFileGenerationStatus.Invalid);
    }

    /// <summary>
    /// Returns true and records a new request when none is pending. Otherwise it updates the
    /// pending request with the new path and regeneration flags and returns false, so only one
    /// generation runs at a time.
    /// </summary>
    public virtual bool CanStartLocalFileGeneration(string cViewerPath, bool lForceRegenerate)
    {
      if (oGenerateLocalViewerModelInfo != null)
      {
        oGenerateLocalViewerModelInfo.ViewerPath = cViewerPath;
        oGenerateLocalViewerModelInfo.NeedsRegeneration = true;
        oGenerateLocalViewerModelInfo.NeedsForceRegeneration = lForceRegenerate;
        return false;
      }
      oGenerateLocalViewerModelInfo = new GenerateLocalViewerModelInfo();
      oGenerateLocalViewerModelInfo.ViewerPath = cViewerPath;
      return true;
    }

    /// <summary>
    /// Stores the path before notifying, so subscribers that read ViewerModelPath get the new file.
    /// </summary>
    public virtual void ValidViewerModel(string cViewerModelFilePath)
    {
      cViewerModelFile = cViewerModelFilePath;
      NotifyViewerModelStatus(ViewerModelFileGenerationStatus.Valid);
    }

    public virtual ViewerModelFileGenerationStatus ViewerModelFileGenerationStatus
    {
      get
      {
        return nViewerModelFileGenerationStatus;
      }
    }

    /// <summary>
    /// Adds oM only if it is not already in the invocation list. Delegate equality compares the
    /// target and the method, so subscribing the same handler twice has no effect.
    /// </summary>
    public virtual void SubscribeViewerModelStatus(
      ViewerModelFileGenerationCallback oM)
    {
      if (oDelegatesToNotify != null)
      {
        Delegate[] aDelegates = oDelegatesToNotify.GetInvocationList();
        for (int index = 1; index <= aDelegates.Length; index = checked (index + 1))
        {
          if (aDelegates[checked (index - 1)] == (Delegate) oM)
            return;
        }
      }
      oDelegatesToNotify += oM;
    }

    public virtual void UnSubscribeViewerModelStatus(
      ViewerModelFileGenerationCallback oM)
    {
      if (oDelegatesToNotify == null)
        return;
      // Removing a handler that is not subscribed leaves the chain unchanged, and removing the
      // last one leaves it null.
      oDelegatesToNotify -= oM;
    }
  }
}
