/*
 * Generates the XSL templates that lay out a room list as an XSL-FO table. It writes a stylesheet
 * root and three named templates: room-col-spec with one fo:table-column per field, room-header
 * with a bordered header row of labels, and room-entry-row with one value cell per field. Fields
 * are walked once in RoomFields order, and each adds one column, one header cell and one entry
 * cell, so the three templates stay aligned. Number fields get a fixed width, a centred label and
 * a right-aligned value passed through format-number.
 */
using System.Xml;
using Infrastructure.Extensions;

namespace Domain.Services.XslWriters
{
    public class RoomListFragmentWriter : XslWriter
    {
        public RoomListFragmentWriter(WriterContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The root must be written before the templates are attached; every node in TemplateNodes
        /// is appended, including any added to the context earlier.
        /// </summary>
        public void WriteRoomListFragment(RoomListFragment fragment)
        {
            WriteRootNode();
            WriteRoomTemplates(fragment);

            XmlNode root = Context.StylesheetNode;
            Context.TemplateNodes.ForEach(node => root.AppendChild(node));
        }

        /// <summary>
        /// Calling this twice on one context throws, because an XmlDocument accepts only one
        /// declaration and one root element.
        /// </summary>
        public void WriteRootNode()
        {
            var stylesheetNode = WriteStylesheetNode();
            Context.StylesheetNode = stylesheetNode;
        }

        private void WriteRoomTemplates(RoomListFragment fragment)
        {
            // The templates are built detached and only queued in Context.TemplateNodes; they join
            // the document when WriteRoomListFragment appends them.
            var columnTemplateNode = CreateXslNode("xsl:template");
            AddAttribute("name", "room-col-spec", columnTemplateNode);

            var headerTemplateNode = CreateXslNode("xsl:template");
            AddAttribute("name", "room-header", headerTemplateNode);

            var headerNode = CreateFoNode("fo:table-header");
            AddAttribute("border-top", "0.5pt", headerNode);
            AddAttribute("border-top-style", "solid", headerNode);
            AddAttribute("border-bottom", "0.5pt", headerNode);
            AddAttribute("border-bottom-style", "solid", headerNode);
            // The {$...} values are attribute value templates, so the output expects stylesheet
            // variables named text-color and background-color-box to be in scope when it runs.
            AddAttribute("color", "{$text-color}", headerNode);

            headerTemplateNode.AppendChild(headerNode);

            var headerRowNode = CreateFoNode("fo:table-row");
            AddAttribute("background-color", "{$background-color-box}", headerRowNode);

            headerNode.AppendChild(headerRowNode);

            var entryTemplateNode = CreateXslNode("xsl:template");
            AddAttribute("name", "room-entry-row", entryTemplateNode);

            fragment.RoomFields.ForEach
            (
                field =>
                {
                    if (field.IsNumberField)
                    {
                        WriteColumnForNumberField(field, columnTemplateNode);
                        WriteHeaderForNumberField(field, headerRowNode);
                        WriteEntryForNumberField(field, entryTemplateNode);
                    }
                    else
                    {
                        WriteColumnForField(field, columnTemplateNode);
                        WriteHeaderForField(field, headerRowNode);
                        WriteEntryForField(field, entryTemplateNode);
                    }
                }
            );

            // With no fields, the three templates are still added, empty apart from the header
            // table and its empty row.
            Context.TemplateNodes.Add(columnTemplateNode);
            Context.TemplateNodes.Add(headerTemplateNode);
            Context.TemplateNodes.Add(entryTemplateNode);
        }

        private void WriteColumnForField(IReportField field, XmlNode columnTemplate)
        {
            var columnNode = CreateFoNode("fo:table-column");
            // With UseRemainingWidth set, no column-width is written, which leaves the width to
            // the formatter.
            if (!field.UseRemainingWidth)
                AddAttribute("column-width", field.Width.ToXslString(), columnNode);

            columnTemplate.AppendChild(columnNode);
        }

        private void WriteHeaderForField(IReportField field, XmlNode headerRowNode)
        {
            var headerNode = CreateFoNode("fo:table-cell");
            var headerBlock = CreateFoNode("fo:block");
            
            headerNode.AppendChild(headerBlock);

            var node = CreateXslNode("xsl:value-of");
            // The label becomes an XPath string literal. Apostrophes and quotes in the label are
            // kept as part of the text.
            AddAttribute("select", ToXPathLiteral(field.Label), node);
            headerBlock.AppendChild(node);

            headerRowNode.AppendChild(headerNode);
        }

        private void WriteEntryForField(IReportField field, XmlNode entryTemplateNode)
        {
            var entryNode = CreateFoNode("fo:table-cell");
            var entryBlock = CreateFoNode("fo:block");
            AddAttribute("padding-left", "3px", entryNode);
            AddAttribute("padding-right", "3px", entryNode);

            entryNode.AppendChild(entryBlock);

            var node = CreateXslNode("xsl:value-of");
            // field.XPath goes in unquoted as an expression, so it is evaluated against the
            // current node when the template runs.
            AddAttribute("select", field.XPath, node);
            entryBlock.AppendChild(node);

            entryTemplateNode.AppendChild(entryNode);
        }

        private void WriteColumnForNumberField(IReportField field, XmlNode columnTemplateNode)
        {
            var columnNode = CreateFoNode("fo:table-column");
            // Number columns always get an explicit width; UseRemainingWidth is not consulted
            // here.
            AddAttribute("column-width", field.Width.ToXslString(), columnNode);

            columnTemplateNode.AppendChild(columnNode);
        }

        private void WriteHeaderForNumberField(IReportField field, XmlNode headerRowNode)
        {
            var headerNode = CreateFoNode("fo:table-cell");
            var headerBlock = CreateFoNode("fo:block");
            AddAttribute("text-align", "center", headerBlock);

            headerNode.AppendChild(headerBlock);

            var node = CreateXslNode("xsl:value-of");
            AddAttribute("select", ToXPathLiteral(field.Label), node);
            headerBlock.AppendChild(node);

            headerRowNode.AppendChild(headerNode);
        }

        /// <summary>
        /// Picks a quoting that XPath 1.0 can express: Area becomes 'Area', Room's becomes
        /// "Room's", and a label with both kinds of quote, such as It's "x", becomes concat('It',
        /// "'", 's "x"'); null becomes ''.
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            value = value ?? string.Empty;
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "', \"'\", '") + "')";
        }

        private void WriteEntryForNumberField(IReportField field, XmlNode entryTemplateNode)
        {
            var entryNode = CreateFoNode("fo:table-cell");
            var entryBlock = CreateFoNode("fo:block");
            AddAttribute("text-align", "right", entryBlock);
            AddAttribute("padding-left", "3px", entryNode);
            AddAttribute("padding-right", "3px", entryNode);

            entryNode.AppendChild(entryBlock);

            var node = CreateXslNode("xsl:value-of");
            // $sqm serves as the format-number pattern, so the output needs a variable of that
            // name that holds a pattern string.
            AddAttribute("select", "format-number(" + field.XPath + ", $sqm)", node);
            entryBlock.AppendChild(node);

            entryTemplateNode.AppendChild(entryNode);
        }
    }
}
