/*
 * Turns a RoomListFragment into an XSL stylesheet that is either returned as text or saved to a
 * file; each call builds its own document and context, so calls share no state.
 */
using System.IO;
using System.Xml;

namespace Domain.Services.XslWriters
{
    public class ReportTemplateWriter
    {
        public string WriteRoomListTemplates(RoomListFragment fragment)
        {
            var context = new WriterContext(new XmlDocument());
            var writer = new RoomListFragmentWriter(context);
            writer.WriteRoomListFragment(fragment);

            using (var stringWriter = new StringWriter())
            using (var xml = new XmlTextWriter(stringWriter))
            {
                context.XmlDocument.WriteTo(xml);
                return stringWriter.ToString();
            }
        }

        public void WriteRoomListTemplates(string filePath, RoomListFragment fragment)
        {
            var context = new WriterContext(new XmlDocument());
            var writer = new RoomListFragmentWriter(context);
            writer.WriteRoomListFragment(fragment);
            // Save writes to the given path and replaces any existing file there.
            context.XmlDocument.Save(filePath);
        }
    }
}
