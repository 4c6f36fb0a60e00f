/*
 * Moves the collected key, variable and template nodes under the stylesheet root in that order, so
 * keys and variables come before templates in the output.
 */
using System.Xml;
using Infrastructure.Extensions;

namespace Domain.Services.XslWriters
{
    public class PageSetWriter : XslWriter
    {
        public PageSetWriter(WriterContext context)
            : base(context)
        {
        }

        public void AddNodesFromContext()
        {
            // Context.StylesheetNode must be set first, and the nodes must belong to the same
            // XmlDocument, or AppendChild throws.
            XmlNode root = Context.StylesheetNode;
            Context.KeyNodes.ForEach(node => root.AppendChild(node));
            Context.VariableNodes.ForEach(node => root.AppendChild(node));
            Context.TemplateNodes.ForEach(node => root.AppendChild(node));
        }
    }
}
