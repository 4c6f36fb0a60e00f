/*
 * Holds what a link dialog shows for one occurrence: the database article and room, the model
 * instances as unique id plus label, and an optional database occurrence whose presence alone
 * makes IsLinked true.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.ComponentLinking.Dialog
{
	public class LinkOccurrenceContent
	{
		public Article DbArticle { get; set; }

		public IList<ModelInstanceVM> InModelInstances { get; set; }

		public bool IsLinked => DbOccurrence.HasValue;

		public Maybe<Occurrence> DbOccurrence { get; set; }

		public AbstractRoom DbRoom { get; set; }

		/// <summary>
		/// Starts with an empty instance list and no occurrence, so IsLinked is false until
		/// DbOccurrence is set.
		/// </summary>
		public LinkOccurrenceContent()
		{
			InModelInstances = new List<ModelInstanceVM>();
			DbOccurrence = Maybe<Occurrence>.Nothing;
		}

		public class ModelInstanceVM
		{
			public ModelInstanceVM(string uniqueId, string label)
			{
				UniqueId = uniqueId;
				Label = label;
			}

			public string UniqueId { get; set; }

			public string Label { get; set; }
		}
	}
}
