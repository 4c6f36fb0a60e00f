/*
 * Shared state for writers working on one XmlDocument. The writers collect key, variable and
 * template nodes in these lists, which start empty, and a later step appends them under
 * StylesheetNode.
 */
using System.Collections.Generic;
using System.Xml;

namespace Domain.Services.XslWriters
{
    public class WriterContext
    {
        public WriterContext(XmlDocument xmlDoc)
        {
            XmlDocument = xmlDoc;
            TemplateNodes = new List<XmlNode>();
            KeyNodes = new List<XmlNode>();
            VariableNodes = new List<XmlNode>();
        }

        public XmlDocument XmlDocument { get; }
        /// <summary>
        /// This stays null until it is set, and appending from the lists before then throws.
        /// </summary>
        public XmlNode StylesheetNode { get; set; }
        public XmlNode FoRootNode { get; set; }
        public XmlNode ReportBodyRootNode { get; set; }
        public string FontFamily { get; set; }
        public string FontSize { get; set; }
        public IList<XmlNode> TemplateNodes { get; }
        public IList<XmlNode> VariableNodes { get; }
        public IList<XmlNode> KeyNodes { get; }
    }
}
