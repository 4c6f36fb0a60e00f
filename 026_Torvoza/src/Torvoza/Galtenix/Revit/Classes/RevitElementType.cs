/*
 * Wraps a Revit element, normally a type, as an article and reads its family, category and parent
 * category names for display and classification. Each name getter runs a chain on RevitElement
 * that falls back to its Else value as soon as a step yields nothing. A missing element, category
 * or parameter therefore gives an empty string or false instead of an exception. Equality by
 * unique id comes from the base class.
 */
using System;
using Infrastructure.Syntax;
using Integration.Components;
using JetBrains.Annotations;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Revit.Classes
{
    public sealed class RevitElementType : RevitEquatableExternalItem<INativeArticle, Element>, IRevitElementType
    {
        public RevitElementType([NotNull] Element element)
            : this(element, false)
        {
        }

        /// <summary>
        /// The bool goes to the base as storeElement: the element is kept instead of being looked up
        /// again by unique id.
        /// </summary>
        public RevitElementType([NotNull] Element element, bool storeElement)
            : base(element, storeElement: storeElement)
        {
        }

        public override string Label
        {
            get
            {
                // Builds "Category: Family - Name". For example, category "Doors", family
                // "Single-Flush" and type "900 x 2100" give "Doors: Single-Flush - 900 x 2100".
                // Only a missing element gives the empty string; a missing category or family
                // leaves just that part empty.
                return RevitElement.AThingOrNothing()
                                   .Take(x => CategoryName + ": " + FamilyName + " - " + x.Name)
                                   .Else(() => string.Empty);
            }
        }

        public string FamilyName
        {
            get
            {
                // An element without the family parameter, or whose parameter holds no string,
                // yields the empty string.
                return RevitElement.AThingOrNothing()
                                   .Take(x => x.get_Parameter(BuiltInParameter.ELEM_FAMILY_PARAM))
                                   .Take(x => x.AsString())
                                   .Else(() => string.Empty);
            }
        }

        public string CategoryName
        {
            get
            {
                return RevitElement.AThingOrNothing()
                                   .Take(x => x.Category)
                                   .Take(x => x.Name)
                                   .Else(() => string.Empty);
            }
        }

        public string ParentCategoryName
        {
            get
            {
                return RevitElement.AThingOrNothing()
                                   .Take(x => x.Category)
                                   .Take(x => x.Parent)
                                   .Take(x => x.Name)
                                   .Else(() => string.Empty);
            }
        }

        /// <summary>
        /// This fixed discriminator separates article wrappers from the "revit-occurrence" value
        /// used by RevitInstance.
        /// </summary>
        public string Type => "article";

        /// <summary>
        /// True when the category has a parent, that is when it is a subcategory. False when the
        /// element or its category is missing.
        /// </summary>
        public bool IsCategorySubCategory
        {
            get
            {
                return RevitElement.AThingOrNothing()
                                   .Take(x => x.Category)
                                   .Take(x => x.Parent != null)
                                   .Else(() => false);
            }
        }

        /// <summary>
        /// Returns the id of the element's category. Falls back to the invalid id value
        /// when there is no element or no category.
        /// </summary>
        public int CategoryId
        {
            get { return RevitElement?.Category?.Id?.IntegerValue ?? ElementId.InvalidElementId.IntegerValue; }
        }
    }
}
