/*
 * A Revit element type seen as a native article and an external item. It exposes family, category
 * and parent category names, and whether the category is a subcategory. It gives access to the
 * underlying type element and can be compared with other native articles.
 */
using Autodesk.Revit.DB;

using Integration.Components;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.RevitServices;
using System;
using Integration.Concepts.ExternalDataSources.Articles;

namespace Torvoza.Galtenix.Revit.Classes
{
    public interface IRevitElementType : INativeArticle, IReadOnlyExternalItem, 
                                         IEquatable<INativeArticle>, IHaveCategory,
                                         IExternalItem
    {
        string Label { get; }
        string FamilyName { get; }
        string CategoryName { get; }
        string ParentCategoryName { get; }
        string Type { get; }
        bool IsCategorySubCategory { get; }
        /// <summary>
        /// Numeric category id, next to the name-based category properties above.
        /// </summary>
        int CategoryId { get; }
        /// <summary>
        /// The type element itself (its category, its document).
        /// </summary>
        Element RevitElement { get; }
    }
}
