/*
 * Large project picture that uses the image_large column of the project table with nMaxHeight set
 * to 250; its Load override returns true and does no loading of its own.
 */
using System.Runtime.InteropServices;
using Vulcan;


namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ProjectImageLarge : DBItemPicture
    {
        public ProjectImageLarge(Project oProject, string cID) : base(oProject, cID, "", "", "", 0)
        {
            _cImageAtt = "image_large";
            _cTable = "project";
            nMaxHeight = 250;
        }
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override bool Load(params __Usual[] a)
        {
            return true;
        }
    }
}
