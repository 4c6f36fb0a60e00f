using System;
using Vulcan;
using Vulcan.VO;
using Integration;

namespace Vo.ProjectLibrary
{
    public class GUIElementHeader : GUIElementFixedText
    {
        /// <summary>
        /// A heading already measured in its font (the dynamic drawer's group label drawn as a
        /// heading): the size and the font are the label's own.
        /// </summary>
        public GUIElementHeader(String cText, Dimension oSize, Font oFont)
            : base((__Usual)cText, __Usual.op_Implicit(oSize), (__Usual)false, (__Usual)false, __Usual.op_Implicit(oFont))
        {
            this.nMinTextHeight = 10;
        }

        public GUIElementHeader(String cText, GUIElementHeaderStyle nStyle) : base((__Usual)cText) 
        {
            // Keeps a one-line header at least 10 high.
            this.nMinTextHeight = 10;
            if (nStyle == GUIElementHeaderStyle.Header1)
            {
                // Header1 uses an italic, underlined size 10 font; Header2 uses a bold size 8
                // font.
                this.oSpesialFont = new Font((__Usual)1, (__Usual)10);
                this.oSpesialFont.Italic = true;
                this.oSpesialFont.Underline = true;
            }
            else if (nStyle == GUIElementHeaderStyle.Header2)
            {
                this.oSpesialFont = new Font((__Usual)1, (__Usual)8);
                this.oSpesialFont.Bold = true;
            }
        }
    }
}
