namespace soltaDex.edmiCOM
{
    /// <summary>
    /// These enums are separate types from the ones of the same name in soltaDex. Converting between
    /// them needs an explicit cast, so their member order and values have to stay identical.
    /// </summary>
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
        SourceAsTextFile,
    }

    /// <summary>
    /// Matches soltaDex.ProtocolEnum position for position, starting at TCP = 0.
    /// </summary>
    public enum ProtocolEnum
    {
        TCP,
        HTTP,
        LOCAL_DB,
        LOCAL_CONTEXT,
    }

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
        FormatAsTextFile,
    }

    /// <summary>
    /// Explicit values 2, 4, 6 and 7, the same as soltaDex.FileFormat.
    /// </summary>
    public enum FileFormat
    {
        FormatAsXMLFile = 2,
        FormatAsHTMLFile = 4,
        FormatAsTextFile = 6,
        FormatAsSTEPFile = 7,
        // The express file formats under the names 005's EDMConnectionManager saves a model with (2 and 7).
        EX2XML = FormatAsXMLFile,
        EX7IFC = FormatAsSTEPFile,
    }
}
