/*
 * Nine source formats numbered 0 to 8, matching ResultFormat position for position.
 */
namespace soltaDex
{
    public enum SourceFormat
    {
        SourceAsResultset,
        SourceAsXML,
        SourceAsXMLFile,
        SourceAsHTML,
        SourceAsHTMLFile,
        SourceAsSTEP,
        SourceAsSTEPFile,
        SourceAsText,
        SourceAsTextFile
    }
}
