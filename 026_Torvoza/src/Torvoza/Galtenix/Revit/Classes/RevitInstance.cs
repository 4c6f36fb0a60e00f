/*
 * Wraps a placed Revit element as an occurrence. It gives the element a label built from its name
 * and mark, category details, and a type wrapper that is looked up on first read. The element's
 * document is captured at construction and later used to find the type element by id. Equality by
 * unique id comes from the base class.
 */
using System;
using Infrastructure.Syntax;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Components;
using JetBrains.Annotations;
using Autodesk.Revit.DB;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitInstance : RevitEquatableExternalItem<INativeInstance, Element>, IRevitInstance
    {
        private readonly Document document;
        private RevitElementType elementType;

        public RevitInstance([NotNull] Element element)
            : this(element, false)
        {
        }

        public RevitInstance([NotNull] Element element, bool isInLinkedDocument)
            : base(element, isInLinkedDocument)
        {
            document = element.Document;
        }

        public override string Label
        {
            get
            {
                var mark = RevitElement.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);

                // For example, a mark "D12" on an element named "Door" gives "Door: D12". A
                // missing, empty or whitespace mark gives just the name.
                return mark != null && !string.IsNullOrWhiteSpace(mark.AsString())
                    ? "{0}: {1}".FormatWith(RevitElement.Name, mark.AsString())
                    : RevitElement.Name;
            }
        }

        public IRevitElementType ElementType
        {
            get
            {
                // The type wrapper is cached after the first successful lookup. A failed lookup is
                // not cached, so each later read tries again.
                if (elementType != null)
                {
                    return elementType;
                }

                var localElement = RevitElement;
                var elementTypeID = localElement.GetTypeId();

                ElementType type;

                ElementId elementId = elementTypeID;
                // The lookup succeeds only when the type id is valid and the element it points to
                // is an ElementType; otherwise the result is null.
                if (elementTypeID != null && ElementId.InvalidElementId != elementId &&
                    (type = document.GetElement(elementId) as ElementType) != null)
                {
                    return elementType = new RevitElementType(type);
                }

                return null;
            }
        }

        public string CategoryName
        {
            get { return RevitElement?.Category == null ? string.Empty : RevitElement.Category.Name; }
        }

        public string ParentCategoryName
        {
            get
            {
                return RevitElement?.Category?.Parent == null ? string.Empty : RevitElement.Category.Parent.Name;
            }
        }

        public int CategoryId
        {
            get { return RevitElement?.Category?.Id?.IntegerValue ?? ElementId.InvalidElementId.IntegerValue; }
        }

        public string Type => "revit-occurrence";

        /// <summary>
        /// Unlike CategoryName, this reads Category and its parent directly, so the element must
        /// have a category.
        /// </summary>
        public bool IsCategorySubCategory => RevitElement.Category.Parent != null;
    }
}
