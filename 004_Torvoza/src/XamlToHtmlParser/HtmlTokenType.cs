namespace XamlToHtmlParser {
    /// <summary>
    /// Token kinds produced while scanning HTML; Name and Atom differ by allowed characters.
    /// </summary>
    internal enum HtmlTokenType {
        OpeningTagStart, 	// "<" Sequence starting an opening tag
        ClosingTagStart, 	// "</" Sequence starting a closing tag	
        TagEnd, 			// ">" Sequence finishing an opening or closing tag
        EmptyTagEnd, 		// "/>" Sequence finishing an empty element tag
        EqualSign, 			// "=" assignment of an attribute value
        Name,               // Identifier consists of Letters and hyphens only
        Atom,				// Any arbitrary unquoted string not containing spaces or special characters
        Text,               // value of an attribute in form ="text" or ='text'
        Comment,            // Comment <!--comment-->
        /// <summary>
        /// Lets the reader stop without checking input length itself.
        /// </summary>
        EOF                 // End of file reached
    }
}
