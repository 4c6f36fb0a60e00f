/*
 * Wraps a Revit element type as a native article and exposes its label, family and category names
 * as strings. Each property reads the wrapped element through an AThingOrNull/Take/Else chain,
 * which falls back to an empty string or false instead of failing on a missing element. Type
 * always reports "article".
 */
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitElementType : RevitNativeItem<INativeArticle, Element>, INativeArticle, IHaveCategory
    {
        public RevitElementType(Element item) : base(item) { }

        /// <summary>
        /// Example: category "Doors", family "Single-Flush" and type name "0915 x 2134mm" give
        /// "Doors: Single-Flush - 0915 x 2134mm". Only the element itself passes through the chain.
        /// The category and the family-name parameter are read inside one lambda, so they must be
        /// present.
        /// </summary>
        public override string Label => RevitElement.AThingOrNull().Take(x => $"{x.Category.Name}: {x.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString()} - {x.Name}")
                                                    .Else(() => "");

        /// <summary>
        /// Each Take step handles one link: the element, then its family-name parameter, then that
        /// parameter's string.
        /// </summary>
        public string FamilyName => RevitElement.AThingOrNull()
                                                .Take(x => x.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM))
                                                         .Take(x => x.AsString())
                                                         .Else(() => "");

        public string CategoryName => RevitElement.AThingOrNull()
                                                .Take(x => x.Category)
                                                         .Take(x => x.Name)
                                                         .Else(() => "");

        /// <summary>
        /// A top-level category has no Parent, so the result is "".
        /// </summary>
        public string ParentCategoryName => RevitElement.AThingOrNull()
                                                .Take(x => x.Category)
                                                         .Take(x => x.Parent)
                                                         .Take(x => x.Name)
                                                         .Else(() => "");      

        public string Type => "article";

        /// <summary>
        /// This is true only when the element has a category and that category has a parent. A
        /// missing element or category gives false.
        /// </summary>
        public bool IsCategorySubCategory => RevitElement.AThingOrNull()
                                                         .Take(x => x.Category)
                                                         .Take(x => x.Parent != null)
                                                         .Else(() => false);        
    }
}
