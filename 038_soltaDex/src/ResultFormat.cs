/*
 * Nine result formats numbered 0 to 8. Each File member comes right after the member without that
 * suffix.
 */
namespace soltaDex
{
    public enum ResultFormat
    {
        FormatAsResultset,
        FormatAsXML,
        FormatAsXMLFile,
        FormatAsHTML,
        FormatAsHTMLFile,
        FormatAsSTEP,
        FormatAsSTEPFile,
        FormatAsText,
        FormatAsTextFile
    }
}
