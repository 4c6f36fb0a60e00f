/*
 * A Revit instance seen as a native instance and an external item. It exposes its element type and
 * category details, including the parent category name and whether the category is a subcategory.
 * It can be compared with other native instances.
 */
using Autodesk.Revit.DB;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Torvoza.Galtenix.Revit.RevitServices;
using System;
using Torvoza.Galtenix.Revit.ComponentLinking;
using Integration.Concepts;
using Integration.Concepts.Model;
using Domain;
using Torvoza.Galtenix.Revit.Components;
using Torvoza.Galtenix.Revit.Components.SystemGraph;
using Integration.Components;


namespace Torvoza.Galtenix.Revit.Classes
{
    public interface IRevitInstance : INativeInstance, IReadOnlyExternalItem, IEquatable<INativeInstance>, 
         IHaveCategory, IExternalInstance,
         IExternalItem
    {
        string Label { get; }
        /// <summary>
        /// The element type this instance belongs to.
        /// </summary>
        IRevitElementType ElementType { get; }
        string CategoryName { get; }
        string ParentCategoryName { get; }
        int CategoryId { get; }
        string Type { get; }
        bool IsCategorySubCategory { get; }
    }
}
