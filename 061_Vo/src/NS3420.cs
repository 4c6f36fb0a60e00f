/*
 * Holds a code chosen in a code dialog. NS3420Window hosts a form whose oNS member holds the
 * active code. On OK it copies that code and the XML text of the active code item, and when the
 * text is non-empty it parses it into an NS3420CodeItem. The item's constructor pulls code, title,
 * subtext, version and unit from fixed element paths, and its text properties return them with
 * line feeds widened to CR LF. The dialog ends with 1 for OK and 0 for Cancel.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using System.Runtime.InteropServices;
using System.Xml;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class NS3420CodeItem {
    /// <summary>
    /// @type string
    /// </summary>
	public string cCode;
    /// <summary>
    /// @type string
    /// </summary>
	public string cText;
    /// <summary>
    /// @type string
    /// </summary>
	public string cSubText;
    /// <summary>
    /// @type string
    /// </summary>
	public string cVersion;
    /// <summary>
    /// @type string
    /// </summary>
	public string cUnit;
    /// <summary>
    /// @type string
    /// </summary>
	protected string cXML;

    /// <summary>
    /// Parses cXML and copies the text of five elements into the public fields. The paths are
    /// absolute, so they match from the document root whatever xRoot is, and when several Kode
    /// elements exist the first match is used. Each element must be present, because
    /// SelectSingleNode returns null for a missing one and the InnerText read then throws
    /// NullReferenceException. Malformed XML throws from LoadXml.
    /// </summary>
    public NS3420CodeItem(string cXML)
    {
        cCode = "";
        cText = "";
        cSubText = "";
        cVersion = "";
        cUnit = "";
        this.cXML = "";
        this.cXML = cXML;
        XmlDocument oXML = new XmlDocument();
        // With no resolver, external resources referenced by the document are not fetched while
        // loading.
        oXML.XmlResolver = null;
        oXML.LoadXml(cXML);
        XmlNode xNode;
        XmlElement xRoot = oXML.DocumentElement;
        xNode = xRoot.SelectSingleNode("/NOIS-NS3420/Koder/Kode/Kodeverdi");
        cCode = xNode.InnerText;
        xNode = xRoot.SelectSingleNode("/NOIS-NS3420/Koder/Kode/Tittel");
        cText = xNode.InnerText;
        xNode = xRoot.SelectSingleNode("/NOIS-NS3420/Koder/Kode/SubTekst");
        cSubText = xNode.InnerText;
        xNode = xRoot.SelectSingleNode("/NOIS-NS3420/Koder/Kode/dbVersjon");
        cVersion = xNode.InnerText;
        xNode = xRoot.SelectSingleNode("/NOIS-NS3420/Koder/Kode/Enhet");
        cUnit = xNode.InnerText;
    }
    /// <summary>
    /// Returns the code with each line feed replaced by a carriage return and line feed, so a\nb
    /// becomes a\r\nb. NSSubText and NSText do the same for their fields.
    /// </summary>
    public virtual string NSCode
    {
        get
        {
            string aText;
            string xRetValue;
            aText = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual)(cCode), (Vulcan.__Usual)("\n"), (Vulcan.__Usual)("\r\n"));
            xRetValue = ((string)aText);
            return xRetValue;
        }
    }
    public virtual string NSSubText
    {
        get
        {
            string aText;
            string xRetValue;
            aText = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual)(cSubText), (Vulcan.__Usual)("\n"), (Vulcan.__Usual)("\r\n"));
            xRetValue = ((string)aText);
            return xRetValue;
        }
    }
    public virtual string NSText
    {
        get
        {
            string aText;
            string xRetValue;
            aText = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual)(cText), (Vulcan.__Usual)("\n"), (Vulcan.__Usual)("\r\n"));
            xRetValue = ((string)aText);
            return xRetValue;
        }
    }
    /// <summary>
    /// Unit and Version return the stored text without conversion.
    /// </summary>
    public virtual string Unit
    {
        get
        {
            string xRetValue;
            xRetValue = ((string)(cUnit));
            return xRetValue;
        }
    }
    public virtual string Version
    {
        get
        {
            string xRetValue;
            xRetValue = ((string)(cVersion));
            return xRetValue;
        }
    }
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class NS3420Window : ResizableDialog {
	public NS3420Window(params __Usual[] args) : base(args) { }

    /// <summary>
    /// @type NS3420Win
    /// </summary>
	protected NS3420Win oForm;
    /// <summary>
    /// @type string
    /// </summary>
	public string cCode;
    /// <summary>
    /// @type string
    /// </summary>
	public string cText;
    /// <summary>
    /// @type NS3420CodeItem
    /// </summary>
	public NS3420CodeItem oNS3420CodeItem;
    /// <summary>
    /// @type ChildWinForm
    /// </summary>
	protected ChildWinForm oChild;
    [ClipperCallingConvention(new string[] { })]
    public override Vulcan.__Usual NS3420IndexDBEnd(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual xRetValue;
        xRetValue = Vulcan.__Usual._NIL;
        return xRetValue;
    }
    /// <summary>
    /// Copies the active code of the form and the XML text of its active code item. An
    /// NS3420CodeItem is built only when that text is non-empty, so otherwise oNS3420CodeItem keeps
    /// its earlier value. The dialog then ends with 1.
    /// </summary>
    private void OK(object sender, System.EventArgs e)
    {
        cCode = oForm.oNS.ActiveCode;
        cText = oForm.oNS.GetActiveCodeItem();
        if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(cText)))
        {
            oNS3420CodeItem = new NS3420CodeItem(cText);
        }
        EndDialog((Vulcan.__Usual)((int)(1)));
    }
    /// <summary>
    /// Ends the dialog with 0, leaving cCode, cText and oNS3420CodeItem as they were.
    /// </summary>
    private void Cancel(object sender, System.EventArgs e)
    {
        EndDialog((Vulcan.__Usual)((int)(0)));
    }
    /// <summary>
    /// Passes the code straight to the oNS member of the form, so oForm must already be set.
    /// </summary>
    public override void SetActiveCode(string cCode)
    {
        oForm.oNS.ActiveCode = cCode;
    }
    [ClipperCallingConvention(new string[] { "nSteps" })]
    public override Vulcan.__Usual NS3420IndexDBStart(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual nSteps, xRetValue;
        nSteps = default(Vulcan.__Usual);
        if (args != null && args.Length > 0)
        {
            nSteps = args[0];
        }
        xRetValue = Vulcan.__Usual._NIL;
        return xRetValue;
    }
    [ClipperCallingConvention(new string[] { })]
    public override Vulcan.__Usual NS3420IndexDBStep(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual xRetValue;
        xRetValue = Vulcan.__Usual._NIL;
        return xRetValue;
    }
}
