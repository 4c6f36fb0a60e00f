/*
 * Wraps a placed Revit element as a native instance. It gives the element a label, category names
 * and a lazily resolved element type, which also serves as the instance's article. The element's
 * document is captured at construction and used later to look up the type by id.
 */
using System;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins;
using Integration.Components;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Components;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitInstance : RevitNativeItem<INativeInstance, Element>, INativeInstance, IRevitInstance, IHaveCategory
    {
        private RevitElementType elementType;
        private readonly Document document;

        public RevitInstance(Element item, bool isInLinkedDocument = false) : base(item, isInLinkedDocument) 
        {
            // The document is kept so that ElementType can resolve the type id later without going
            // back through the element.
            document = item.Document;
        }
        
        public override string Label
        {
            get
            {
                var comment = RevitElement.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
                // Example: name "Chair" and comment "Lobby" give "Chair: Lobby". A missing or
                // whitespace-only comment gives just "Chair".
                return comment == null || string.IsNullOrWhiteSpace(comment.AsString()) ? RevitElement.Name : "{0}: {1}".FormatWith(RevitElement.Name, comment.AsString());
            }
        }

        public RevitElementType ElementType
        {
            get
            {
                // Only a resolved type is cached. When the lookup fails, it is retried on each
                // access.
                if (elementType != null) { return elementType; }
                var inst = RevitElement;
                var typeId = inst.GetTypeId();
                Autodesk.Revit.DB.ElementType type;
                var maybeTypeId = typeId;
                // A type is returned only when the id is valid and the document resolves it to an
                // ElementType. Any other element kind, or an invalid id, gives null.
                if (null != typeId && ElementId.InvalidElementId != maybeTypeId && (type = document.GetElement(maybeTypeId) as Autodesk.Revit.DB.ElementType) != null)
                { return elementType = new RevitElementType(type); }
                return null;
            }
        }

        /// <summary>
        /// GetArticle can return null when ElementType is null.
        /// </summary>
        public INativeArticle GetArticle() { return ElementType; }

        public string CategoryName => RevitElement.Category == null ? string.Empty : RevitElement.Category.Name;

        public string ParentCategoryName => RevitElement.Category == null || RevitElement.Category.Parent == null ? string.Empty : RevitElement.Category.Parent.Name;

        public string Type => "revit-occurrence";

        /// <summary>
        /// This uses the same rule as ParentCategoryName: a sub-category is one whose category has
        /// a parent.
        /// </summary>
        public bool IsCategorySubCategory => RevitElement.Category != null && RevitElement.Category.Parent != null;
    }
}
