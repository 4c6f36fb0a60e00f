/*
 * Base dialog data provider for editing one item: it never reports multi-edit, always asks to
 * focus the first editable field, and returns its provider and item in single-element lists.
 * Derived classes supply PropertiesGroupCollection, which EnsureAllDataIsLoaded uses to choose
 * what to reload, while GetDisplayablePropertiesGroupCollection asks the provider instead.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.Property;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.Property
{
	public abstract class SingleItemDialogDataProvider<T> : IPropertyDialogDataProvider where T : DbParametricItem, new()
	{
		private readonly T item;
		private readonly IDisplayablePropertiesProvider provider;
		private readonly ISqlExecuter executer;

		public abstract IDisplayablePropertiesGroupCollection PropertiesGroupCollection { get; }

		protected SingleItemDialogDataProvider(T item, IDisplayablePropertiesProvider provider, ISqlExecuter executer)
		{
			this.item = item;
			this.provider = provider;
			this.executer = executer;
		}

		public bool IsMultiEdit => false;

		public string Title { get; set; }

		public bool FocusFirstEditable => true;

		public IEnumerable<IDisplayablePropertiesProvider> GetDisplayablePropertiesProviders()
		{
			return new List<IDisplayablePropertiesProvider>{provider};
		}

		public IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection()
		{
			return provider.GetDisplayablePropertiesGroupCollection();
		}

		public IEnumerable<DbParametricItem> GetEntitiesForDisplay()
		{
			return new List<DbParametricItem>{item};
		}

		public void EnsureAllDataIsLoaded()
		{
			var builder = new DbItemBuilder<T>(DbItemMapperManager.GetInstance<T>(), executer);
			// Only definitions that are AttributeDefinition are passed to Reload with the held
			// item; other definitions in the groups are left out.
			builder.Reload(item, PropertiesGroupCollection.Definitions.OfType<AttributeDefinition>().ToList());
		}
	}
}
