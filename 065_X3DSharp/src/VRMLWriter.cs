using System.Collections;
using System.IO;
using System.Text;

namespace X3DSharp
{
    /// <summary>
    /// Writes a VRML97 file piece by piece: nodes (optionally DEF-named), single fields (a value or
    /// a node's text form) and multiple-value fields. Each call appends to the file, so the file is
    /// complete whenever the last node is ended.
    /// </summary>
    public class VRMLWriter
    {
        private readonly string fileName;
        private int depth;
        private bool inlineNext;

        /// <summary>Starts the file empty.</summary>
        public VRMLWriter(string fileName)
        {
            this.fileName = fileName;
            File.WriteAllText(fileName, "");
        }

        public void WriteHeader()
        {
            Append("#VRML V2.0 utf8\n\n");
        }

        public void WriteNodeStart(string nodeType)
        {
            Line(nodeType + " {");
            depth++;
        }

        public void WriteDefNodeStart(string defName, string nodeType)
        {
            Line("DEF " + defName + " " + nodeType + " {");
            depth++;
        }

        public void WriteNodeEnd()
        {
            depth--;
            Line("}");
        }

        /// <summary>Writes a field name whose value (a node) follows with the next call.</summary>
        public void WriteField(string name)
        {
            Indent();
            Append(name + " ");
            inlineNext = true;
        }

        /// <summary>Writes a field with its value's text form; a missing value is written as NULL.</summary>
        public void WriteField(string name, object value)
        {
            Line(name + " " + (value == null ? "NULL" : value.ToString().TrimEnd('\n')));
        }

        public void WriteMFieldStart(string name)
        {
            Line(name + " [");
            depth++;
        }

        /// <summary>Opens a multiple-value field holding the given values, comma-separated.</summary>
        public void WriteMFieldStart(string name, IEnumerable values)
        {
            StringBuilder sb = new StringBuilder(name + " [");
            bool first = true;
            foreach (object v in values)
            {
                sb.Append(first ? " " : ", ");
                sb.Append(v);
                first = false;
            }
            Line(sb.ToString());
            depth++;
        }

        public void WriteMFieldEnd()
        {
            depth--;
            Line("]");
        }

        private void Line(string text)
        {
            Indent();
            Append(text + "\n");
        }

        private void Indent()
        {
            if (inlineNext)
            {
                inlineNext = false;
                return;
            }
            Append(new string('\t', depth < 0 ? 0 : depth));
        }

        private void Append(string text)
        {
            File.AppendAllText(fileName, text);
        }
    }
}
