/*
 * Keeps an element type supplied at construction and assigns it to each child passed to
 * ConfigureNewChild that is a group element cache; all other children are left as they are.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;


namespace ProjectLibrary
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class ArticleDynamicTabWindowEditor : DynamicTabWindowEditor 
	{
		private ElementType oElementType;
		
		public ArticleDynamicTabWindowEditor(Vulcan.VO.Window oOwner, Project oProject, DynamicCacheManager oCacheManager, WindowCache oWindowCache, ElementType oElementType) : base(oOwner, oProject, oCacheManager, oWindowCache)
		{
			
			this.oElementType = oElementType;
		
		}

		
		protected override sealed void ConfigureNewChild(WindowCacheObject oChild)
		{
			
			// The check goes by the class name GROUPELEMENTCACHE, so the cast below only runs on a
			// matching child.
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oChild, "GROUPELEMENTCACHE"))
			{
				(oChild as GroupElementCache).ElementType = this.oElementType;
			}

		
		}
	}
}
