/*
 * Adapts an IDbItemBuilder to the paging IItemsProvider contract. Count and FetchRange both query
 * the builder with the current Filter, and assigning Filter or Attributes raises Updated so a
 * consumer can reload. When FilterRequired is set and no filter is assigned, both return nothing
 * without touching the builder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.DI;
using Infrastructure.ORM;
using Language = Languages.Language;

using Container = Frontend.Infrastructure.DI.Container;
namespace Frontend.Controls.WPF.ParametricItemList
{
	public class DbItemsBuilderItemsProvider<T> : IItemsProvider<T> where T : DbParametricItem
	{
		private readonly IDbItemBuilder<T> builder;
		private List<global::Infrastructure.ORM.Attribute.DbAttributeDefinition> attributes;
		private DbFilter filter;

		public DbItemsBuilderItemsProvider(IDbItemBuilder<T> builder)
		{
			this.builder = builder;
		}

		public event EventHandler Updated;
		public DbFilter Filter
		{
			get { return filter; }
			set
			{
				filter = value; 
				RaiseUpdatedEvent();
			}
		}

		/// <summary>
		/// Gets or sets a list of attributes to fetch or null for all default attributes
		/// </summary>
		public List<global::Infrastructure.ORM.Attribute.DbAttributeDefinition> Attributes
		{
			get { return attributes; }
			set
			{
				attributes = value; 
				RaiseUpdatedEvent();
			}
		}

		public int Count
		{
			get
			{
				// With FilterRequired set, a missing filter gives zero instead of an unfiltered
				// count of every row.
				if (FilterRequired && Filter == null)
					return 0;
				return builder.GetCount(Filter);
			}
		}

		public bool FilterRequired { get; set; }

		public virtual System.Collections.Generic.IReadOnlyCollection<T> FetchRange(int startIndex, int pageCount, SortDescriptionCollection sortDescriptions)
		{
			if (FilterRequired && Filter == null)
				return new List<T>();

			try
			{
				// A null Attributes falls back to the builder's defaults; the builder takes
				// pageCount before startIndex.
				return builder.GetItems(this.Attributes ?? builder.GetDefaultAttributeDefinitions(), this.Filter, pageCount, startIndex, sortDescriptions.ToOrderByCollection()).ToList();
			}
			catch (TooManyJoinsException)
			{
				// Too many joins is reported through the error presenter resolved from the
				// container and becomes an empty page, so the list shows nothing instead of
				// failing.
				IErrorPresenter errorPresenter = Container.Instance.Get<IErrorPresenter>();
				errorPresenter.PresentError(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_TOO_MANY_JOINS"), string.Empty);

				return new List<T>();
			}
		}

		protected virtual void RaiseUpdatedEvent()
		{
			this.Updated?.Invoke(this, EventArgs.Empty);
		}
	}
}
