/*
 * Base for wrapping a Revit element of type TRevitClass as an external item. It keeps the
 * element's UniqueId and document, and unless asked to store the element it looks it up again by
 * that id whenever it is needed. Every value read or write therefore goes through RevitElement and
 * fails once the element is deleted or is no longer a TRevitClass. Value access is delegated to
 * RevitUtils, and items from linked documents are marked not editable.
 */
using Autodesk.Revit.DB;
using Frontend.Infrastructure;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.RevitServices;
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.Classes
{
    public abstract class RevitExternalItem<TRevitClass> : IRevitExternalItem
        where TRevitClass : Element
    {
        private readonly string uniqueId;
        /// <summary>
        /// Null unless storeElement was true; when set, RevitElement returns it directly and skips
        /// the document lookup.
        /// </summary>
        private readonly TRevitClass element;
        // lazy loaded lists (loaded when developers call attribute getters)
        private List<IExternalAttributeDefinition> readOnlyAttributes;
        /// <summary>
        /// Filled only by callers through the returned lists; this class never adds to either.
        /// </summary>
        private List<IExternalAttributeDefinition> missingAttributes;

        protected RevitExternalItem(TRevitClass element, bool isInLinkedDocument = false, bool storeElement = false)
        {
            // Checked before the UniqueId and Document are read, so a null element fails here with
            // a named argument.
            if (element == null)
                throw new ArgumentNullException("element");

            this.uniqueId = element.UniqueId;
            this.Document = element.Document;
            // Elements from a linked document are reported as not editable; this class itself does
            // not enforce it.
            this.IsEditable = !isInLinkedDocument;

            if (storeElement)
            {
                this.element = element;
            }
        }

        /// <summary>
        /// Id and UniqueId both return the same stored UniqueId.
        /// </summary>
        public string Id
        {
            get { return this.uniqueId; }
        }

        public string UniqueId
        {
            get { return this.uniqueId; }
        }

        public TRevitClass RevitElement
        {
            get
            {
                // Could use the cached element
                if (this.element != null)
                    return this.element;

                // Find the element in the revit project
                var foundElement = this.Document.GetElement(this.uniqueId) as TRevitClass;
                // The "as" cast yields null both when no element has that id and when the element
                // is not a TRevitClass, and either case ends in the GaltenixException below.
                if (foundElement != null)
                    return foundElement;

                throw new GaltenixException("The element (ID = " + this.uniqueId + ") cannot be accessed. The operation has been aborted.");
            }
        }

        /// <summary>
        /// Explicit interface member that gives the same lookup as RevitElement, typed as the base
        /// Element.
        /// </summary>
        Element IRevitExternalItem.Element
        {
            get { return this.RevitElement; }
        }

        protected Document Document { get; }

        public abstract string Label { get; }

        public virtual string Name
        {
            get
            {
                return RevitElement.Name;
            }
        }

        public bool IsEditable { get; }

        public List<IExternalAttributeDefinition> MissingAttributes
        {
            get
            {
                return this.missingAttributes ?? (this.missingAttributes = new List<IExternalAttributeDefinition>());
            }
        }

        public List<IExternalAttributeDefinition> ReadOnlyAttributes
        {
            get
            {
                return this.readOnlyAttributes ?? (this.readOnlyAttributes = new List<IExternalAttributeDefinition>());
            }
        }

        public bool IsKeyParamDefined
        {
            get { return true; }
        }

        /// <summary>
        /// Both overloads resolve RevitElement on each call, so they can throw the same
        /// GaltenixException when the element is gone.
        /// </summary>
        public ElementValue GetElementValue(IExternalAttributeDefinition definition)
        {
            return RevitUtils.GetElementValue(this.Document, this.RevitElement, definition);
        }

        public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType)
        {
            return RevitUtils.GetElementValue(this.Document, this.RevitElement, fromDefinition, getValueAsRequestType);
        }

        public bool SetElementValue(ElementValue value, IExternalAttributeDefinition definition, bool skipMissingParam = true, bool skipReadOnlyParam = true)
        {
            return RevitUtils.SetElementValue(this.RevitElement, value, definition);
        }

        public bool CommitChanges(bool skipMissingParams, bool skipReadOnlyParams)
        {
            return true;
        }

        public bool ElementHasParam(IExternalAttributeDefinition definition)
        {
            return RevitUtils.ElementHasParam(this.RevitElement, definition);
        }
    }
}
