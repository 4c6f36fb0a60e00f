/*
 * Parses one NS3420 code entry from an XML string in the constructor and exposes its code, title,
 * subtext, unit and version; the three text properties convert line breaks for display.
 */
using System;
using System.Xml;

using Vulcan;
using VulcanRTFuncs;

namespace Vo.Library
{
    public class NS3420CodeItem
    {
        public string cCode;
        public string cText;
        public string cSubText;
        public string cVersion;
        public string cUnit;
        protected string cXML;


        public NS3420CodeItem(string cXML)
        {
            cCode = "";
            cText = "";
            cSubText = "";
            cVersion = "";
            cUnit = "";
            this.cXML = "";
            this.cXML = cXML;
            XmlDocument xml = new XmlDocument();
            // With no resolver set, external entities and DTDs referenced by the XML are not
            // fetched.
            xml.XmlResolver = null;
            xml.LoadXml(cXML);
            XmlNode xmlNode;
            XmlElement root = xml.DocumentElement;
            // Each lookup uses an absolute path under the NOIS-NS3420 root; all five elements must
            // exist, or SelectSingleNode returns null and reading InnerText throws. Malformed XML
            // already throws from LoadXml.
            xmlNode = root.SelectSingleNode("/NOIS-NS3420/Koder/Kode/Kodeverdi");
            cCode = xmlNode.InnerText;
            xmlNode = root.SelectSingleNode("/NOIS-NS3420/Koder/Kode/Tittel");
            cText = xmlNode.InnerText;
            xmlNode = root.SelectSingleNode("/NOIS-NS3420/Koder/Kode/SubTekst");
            cSubText = xmlNode.InnerText;
            xmlNode = root.SelectSingleNode("/NOIS-NS3420/Koder/Kode/dbVersjon");
            cVersion = xmlNode.InnerText;
            xmlNode = root.SelectSingleNode("/NOIS-NS3420/Koder/Kode/Enhet");
            cUnit = xmlNode.InnerText;
        }

        public virtual string NSCode
        {
            get
            {
                // StrTran replaces each \n with \r\n, e.g. "A\nB" becomes "A\r\nB"; NSSubText and
                // NSText below do the same.
                return Functions.StrTran(new Vulcan.__Usual[] { (Vulcan.__Usual)cCode, (Vulcan.__Usual)"\n", (Vulcan.__Usual)"\r\n" });
            }
        }

        public virtual string NSSubText
        {
            get
            {
                return Functions.StrTran(new Vulcan.__Usual[] { (Vulcan.__Usual)cSubText, (Vulcan.__Usual)"\n", (Vulcan.__Usual)"\r\n" });
            }
        }

        public virtual string NSText
        {
            get
            {
                return Functions.StrTran(new Vulcan.__Usual[] { (Vulcan.__Usual)cText, (Vulcan.__Usual)"\n", (Vulcan.__Usual)"\r\n" });
            }
        }

        public virtual string Unit
        {
            get
            {
                // Unit and Version are returned exactly as read, with no line-break conversion.
                return cUnit;
            }
        }

        public virtual string Version
        {
            get
            {
                return cVersion;
            }
        }
    }
}
