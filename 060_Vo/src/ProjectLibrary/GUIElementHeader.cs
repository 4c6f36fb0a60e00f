/*
 * Shows a heading: fixed text in a font chosen by the style. Header1 is italic and underlined,
 * Header2 is bold, and any other style uses the window's font. The minimum text height is 10.
 */
using Vulcan;
using Vulcan.VO;

namespace ProjectLibrary
{
    public class GUIElementHeader : GUIElementFixedText
    {
        public GUIElementHeader(string cText, GUIElementHeaderStyle nStyle) : base(cText)
        {
            nMinTextHeight = 10;

            if (nStyle == GUIElementHeaderStyle.Header1)
            {
                oSpesialFont = new Font(1, 10);
                oSpesialFont.Italic = true;
                oSpesialFont.Underline = true;
            }
            else if (nStyle == GUIElementHeaderStyle.Header2)
            {
                oSpesialFont = new Font(1, 8);
                oSpesialFont.Bold = true;
            }
        }
    }
}
