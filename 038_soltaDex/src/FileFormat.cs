/*
 * Four file formats with fixed numbers 2, 4, 6 and 7. Values 6 and 7 mean STEPFile and Text in
 * ResultFormat, so numeric casts mix them up.
 */
namespace soltaDex
{
    public enum FileFormat
    {
        FormatAsXMLFile = 2,
        FormatAsHTMLFile = 4,
        FormatAsTextFile = 6,
        FormatAsSTEPFile = 7
    }
}
