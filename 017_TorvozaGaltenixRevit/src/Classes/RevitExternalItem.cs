/*
 * Base wrapper that ties a Revit element to the command data and keeps the element's unique id
 * from construction. It sends attribute reads, writes and presence checks through RevitUtils
 * against the command's document, and subclasses supply only the label.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public abstract class RevitExternalItem<TRevitClass> : IRevitExternalItem where TRevitClass : Element
    {
        private readonly IRevitCommandData commandData;
        private List<IExternalAttributeDefinition> missingAttributes;
        private List<IExternalAttributeDefinition> readOnlyAttributes;
        /// <summary>
        /// Captured once at construction; CompareTo orders items by this string.
        /// </summary>
        protected readonly string elementUniqueId;

        protected RevitExternalItem(TRevitClass item, IRevitCommandData commandData)
        {
            RevitElement = item;
            this.commandData = commandData;
			elementUniqueId = item.UniqueId;
        }

        public Element RevitBaseElement { get { return RevitElement; } }
        public TRevitClass RevitElement { get; private set; }
        public virtual string Name { get { return RevitElement.Name; } }

        public abstract string Label { get; }

        public bool IsEditable { get { return true; } }

        public object GetElementValue(IExternalAttributeDefinition definition)
        {
			return RevitUtils.GetElementValue(commandData.Document, RevitElement, definition);
        }

		public bool SetElementValue(object value, IExternalAttributeDefinition definition, bool skipMissingParam = true, bool skipReadOnlyParam = true)
		{
			return RevitUtils.SetElementValue(RevitElement, value, definition);
        }

        public bool CommitChanges(bool skipMissingParams, bool skipReadOnlyParams)
        {
			bool isCommited = true;
			return isCommited;
        }

        public bool ElementHasParam(IExternalAttributeDefinition definition)
        {
			return RevitUtils.ElementHasParam(commandData.Document, RevitElement, definition);
        }

	    /// <summary>
	    /// Created on first access and reused after that, so entries that callers add collect in
	    /// the same list for this item.
	    /// </summary>
	    public List<IExternalAttributeDefinition> MissingAttributes
		{
			get { return missingAttributes ?? (missingAttributes = new List<IExternalAttributeDefinition>()); }
		}

		public List<IExternalAttributeDefinition> ReadOnlyAttributes
		{
			get { return readOnlyAttributes ?? (readOnlyAttributes = new List<IExternalAttributeDefinition>()); }
		}

        public bool IsKeyParamDefined { get { return true; } }

		/// <summary>
		/// Orders items by UniqueId using ordinal string comparison. A null other counts as smaller
		/// than this item; a null id sorts before any non-null id, and two null ids are equal. For
		/// example, ids "a1" and "b2" give a negative result.
		/// </summary>
		protected int CompareTo(RevitExternalItem<TRevitClass> other)
		{
			if (ReferenceEquals(null, other)) return 1;
			if (ReferenceEquals(null, elementUniqueId))
			{
				if (!ReferenceEquals(null, other.elementUniqueId)) return -1;
				return 0;
			}
			if (ReferenceEquals(null, other.elementUniqueId)) return 1;
			return string.Compare(elementUniqueId, other.elementUniqueId, StringComparison.Ordinal);
		}
	}
}
