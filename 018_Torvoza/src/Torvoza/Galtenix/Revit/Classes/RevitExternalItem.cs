/*
 * Base for items that expose a Revit element to the integration layer. The constructor records the
 * element's UniqueId, Id and Document, and marks the item as not editable when it comes from a
 * linked document. Later accesses look the element up again by UniqueId, so each read or write
 * reaches the element currently in the document. Value reads, writes and parameter checks are
 * passed to RevitUtils together with that looked-up element.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure;

namespace Torvoza.Galtenix.Revit.Classes
{
    public abstract class RevitExternalItem<TRevitClass> : IRevitExternalItem, IExternalItem, IReadOnlyExternalItem
        where TRevitClass : Element
    {
        private readonly ElementId id;
        private readonly string uniqueId;
        private List<IExternalAttributeDefinition> readOnlyAttributes;

        /// <summary>
        /// A null element is rejected at once, so the stored identifiers are never taken from null.
        /// </summary>
        protected RevitExternalItem(TRevitClass item, bool isInLinkedDocument = false)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            uniqueId = item.UniqueId;
            id = item.Id;
            Document = item.Document;
            // Elements from linked documents are reported as not editable. The flag has a private
            // setter and is not changed anywhere in this class.
            IsEditable = !isInLinkedDocument;
        }

        public string Id => uniqueId;

        public string UniqueId => uniqueId;

        public TRevitClass RevitElement
        {
            get
            {
                // Fetched on each access. If the element was deleted or is not of type
                // TRevitClass, a GaltenixException quoting the integer id recorded at construction
                // is thrown instead of returning null.
                var element = Document.GetElement(uniqueId) as TRevitClass;
                if (element == null)
                {
                    throw new GaltenixException($"The element (ID = {id.IntegerValue}) cannot be accessed. The operation has been aborted.");
                }

                return element;
            }
        }

        Element IRevitExternalItem.RevitBaseElement => RevitElement;

        /// <summary>
        ///     The Revit Document this item belongs to
        /// </summary>
        protected Document Document { get; }

        public virtual string Name => RevitElement.Name;

        public abstract string Label { get; }

        public bool IsEditable { get; private set; }

        private List<IExternalAttributeDefinition> missingAttributes;

        /// <summary>
        /// Created on first access and then reused, so callers can add to the returned list and
        /// find their additions on later reads.
        /// </summary>
        public List<IExternalAttributeDefinition> MissingAttributes
            => missingAttributes ?? (missingAttributes = new List<IExternalAttributeDefinition>());

        public List<IExternalAttributeDefinition> ReadOnlyAttributes
            => readOnlyAttributes ?? (readOnlyAttributes = new List<IExternalAttributeDefinition>());

        public bool IsKeyParamDefined => true;

        public ElementValue GetElementValue(IExternalAttributeDefinition definition)
        {
            return RevitUtils.GetElementValue(Document, RevitElement, definition);
        }

        public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType)
        {
            return RevitUtils.GetElementValue(Document, RevitElement, fromDefinition, getValueAsRequestType);
        }

        /// <summary>
        /// Writes directly to the freshly looked-up element through RevitUtils and returns that
        /// call's result.
        /// </summary>
        public bool SetElementValue(ElementValue value, IExternalAttributeDefinition definition,
            bool skipMissingParam = true, bool skipReadOnlyParam = true)
        {
            return RevitUtils.SetElementValue(RevitElement, value, definition);
        }

        public bool CommitChanges(bool skipMissingParams, bool skipReadOnlyParams)
        {
            return true;
        }

        public bool ElementHasParam(IExternalAttributeDefinition definition)
        {
            return RevitUtils.ElementHasParam(RevitElement, definition);
        }
    }
}
