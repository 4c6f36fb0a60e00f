/*
 * Persists one diagram record: Load fills name, description, scale and level from a query row, and
 * LoadDocument fetches the XML data column in a separate query. Save chooses an INSERT, DELETE or
 * UPDATE from the base record's new, deleted and changed flags. SaveDocumentAndImage writes the
 * XML and image columns by id, so the row must already exist and Save must have filled nID.
 * Changing Scale raises PropertyChanged, which nodes listen to so they can resize.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Vo.Library;

namespace Torvoza.Galtenix.Graph.Model
{
    public class Diagram : DBRecord
    {
        private int scale;

        #region Constructors
        public Diagram(int id, Project project) : base(id, project)
        {
        }

        /// <summary>
        /// New diagrams start with id 0 and a scale of 100; the id-taking constructor leaves scale
        /// at 0 until Load sets it.
        /// </summary>
        public Diagram(Project project) : base(0, project)
        {
            Scale = 100;
        }
        #endregion

        #region Properties
        public string Description { get; set; }
        public XmlDocument Document { get; set; }
        public MemoryStream Image { get; set; }
        public int LevelID { get; set; }
        public int Scale
        {
            get { return scale; }
            // The setter raises "Scale" even when the value is unchanged, and every subscribed
            // node recomputes its size in response.
            set
            {
                scale = value;
                OnPropertyChanged("Scale");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads only the metadata columns; the XML is loaded on demand by LoadDocument. The
        /// changed flag is cleared last, so values set while loading do not count as edits.
        /// </summary>
        public override bool Load(SQLQuery query)
        {
            Name = query.FieldGetStringByName("name");
            Description = query.FieldGetStringByName("description");
            Scale = query.FieldGetIntByName("scale");
            LevelID = query.FieldGetIntByName("level_id");
            lHasChanged = false;
            return true;
        }

        public void LoadDocument()
        {
            var loadDataQuery = SQLQuery.ExecuteQuery(oProject.Connection, "SELECT data FROM diagram Where id=?",
                new object[] { nID }, false);
            // On a failed query or a missing row, Document keeps whatever value it had before,
            // which may be null.
            if (!loadDataQuery.Success || loadDataQuery.EOF)
            {
                return;
            }

            var xml = loadDataQuery.FieldGetStringByName("data");
            loadDataQuery.Close();
            
            // A null or empty data column also leaves Document untouched; malformed XML makes
            // LoadXml throw.
            if (!string.IsNullOrEmpty(xml))
            {
                Document = new XmlDocument();
                Document.LoadXml(xml);
            }
        }

        public override bool Save()
        {
            // An existing record with no edits needs no statement.
            if (!lNew && !lDeleted && !lHasChanged)
            {
                return true;
            }

            // A record created and deleted before it was ever stored has no row to delete.
            if (lNew && lDeleted)
            {
                return true;
            }

            string query;
            object[] parameters;
            object[] returnValues;
            if (lNew)
            {
                query = "INSERT INTO diagram (name, description, level_id, scale, project_id)" +
                    " VALUES (?, ?, ?, ?, ?) RETURNING id";
                // project_id receives the project number only for diagrams without a level
                // (LevelID 0); level diagrams store an empty string.
                parameters = new object[] { Name, Description, LevelID, Scale, LevelID > 0 ? "" : oProject.Number };
                returnValues = new object[] { false, true, true, false, true };
            }
            else if (lDeleted)
            {
                query = "DELETE FROM diagram WHERE id=?";
                parameters = new object[] { nID };
                returnValues = new object[] { false };
            }
            else
            {
                // The update does not touch level_id or project_id, so a diagram's level is fixed
                // after the insert.
                query = "UPDATE diagram SET name=?, description=?, scale=? WHERE id=?";
                parameters = new object[] { Name, Description, Scale, nID };
                returnValues = new object[] { false, true, false, false };
            }

            var saveQuery = SQLQuery.ExecuteQuery(oProject.Connection, query, parameters, returnValues);
            var success = saveQuery.Success;
            if (success)
            {
                if (lNew)
                {
                    // The id generated by the RETURNING clause becomes this record's id, which
                    // later updates and SaveDocumentAndImage rely on.
                    nID = saveQuery.FieldGetInt(1);
                }

                lNew = false;
                lDeleted = false;
                HasChanged = false;
            }

            return success;
        }

        /// <summary>
        /// Requires a non-null Document and Image. The XML goes through StringWriterWithEncoding so
        /// that the declaration the XmlWriter emits names UTF-8.
        /// </summary>
        public bool SaveDocumentAndImage()
        {
            StringWriter writer = new StringWriterWithEncoding(Encoding.UTF8);
            var writerXml = XmlWriter.Create(writer, new XmlWriterSettings { Encoding = Encoding.UTF8 });
            Document.WriteTo(writerXml);
            // Closing flushes the XmlWriter into the StringWriter; without it, writer.ToString()
            // could miss buffered output.
            writerXml.Close();

            // MemoryStream.ToArray copies the whole buffer regardless of the stream's current
            // Position.
            var data = Image.ToArray();

            return CSQLQuery.ExecuteNoneQuery("UPDATE diagram SET data=:data, image=:image WHERE id=:id", new Dictionary<string, object>
            {
                { "id", nID },
                { "data", writer.ToString() },
                { "image", data }
            });
        }
        #endregion
    }

    /// <summary>
    /// StringWriter normally reports UTF-16; overriding Encoding changes only the reported
    /// encoding, which XmlWriter puts in the declaration, not how the characters are stored.
    /// </summary>
    class StringWriterWithEncoding : StringWriter
    {
        private Encoding encoding;

        public StringWriterWithEncoding(Encoding encoding)
        {
            this.encoding = encoding;
        }

        public override Encoding Encoding
        {
            get
            {
                return encoding;
            }
        }
    }
}
