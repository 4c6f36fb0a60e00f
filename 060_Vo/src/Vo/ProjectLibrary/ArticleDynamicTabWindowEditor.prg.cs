/*
 * A tab window editor that sets one fixed ElementType on every group element it configures.
 * Because the type is chosen once at construction, the same class serves both the type-only and
 * the instance-only starters.
 */
using System;
using Desktop.Common.DynGui.Manager;
using Domain.DynGui;

namespace Vo.ProjectLibrary
{
    public class ArticleDynamicTabWindowEditor : DynamicTabWindowEditor
    {
        private ElementType oElementType;

        public ArticleDynamicTabWindowEditor(IntPtr oOwner, Torvoza.Galtenix.Classes.Project oProject, DynamicCacheManager oCacheManager,
            WindowCache oWindowCache, ElementType oElementType)
            : base(oOwner, oProject, oCacheManager, oWindowCache)
        {
            this.oElementType = oElementType;
        }

        protected sealed override void ConfigureNewChild(DynDataCache oChild)
        {
            // Children that are not a GroupElementCache are left unchanged.
            if (oChild is GroupElementCache)
            {
                ((GroupElementCache)oChild).ElementType = this.oElementType;
            }
        }
    }
}
