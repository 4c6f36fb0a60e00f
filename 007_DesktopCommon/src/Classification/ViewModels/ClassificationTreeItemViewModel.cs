/*
 * Tree item for one classification entry whose FontWeight, "Bold" or "Normal", comes from the
 * given predicate each time it is read.
 */
using System;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.View;
using Infrastructure.Exceptions;

namespace Desktop.Common.Classification.ViewModels
{
	public class ClassificationTreeItemViewModel : BaseTreeItemViewModel<ClassificationEntry>
	{
		private readonly Func<ClassificationEntry, bool> boldFunction;

		public ClassificationTreeItemViewModel(ClassificationEntry model, IView view, Func<ClassificationEntry, bool> boldFunction) : base(model, view)
		{
			this.boldFunction = boldFunction;
		}

		public string FontWeight
		{
			get { return boldFunction(Model)? "Bold" : "Normal"; }
		}
	}
}
