/*
 * Single-item dialog data provider whose property groups come from a function supplied by the
 * caller. Each read of PropertiesGroupCollection calls that function again with a mapper newly
 * created by LegacyItemPropertyMapperFactory, so the groups are rebuilt on every access.
 */
using System;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Property
{
	public class SimpleDialogDataProvider<TItem> : SingleItemDialogDataProvider<TItem> 
		where TItem : DbParametricItem, new()
	{
		private readonly Func<IItemPropertyMapper<TItem>, IDisplayablePropertiesGroupCollection> groupsFunc;

		public SimpleDialogDataProvider(TItem item, IDisplayablePropertiesProvider provider, Func<IItemPropertyMapper<TItem>, IDisplayablePropertiesGroupCollection> groupsFunc, ISqlExecuter executer) : base(item, provider, executer)
		{
			this.groupsFunc = groupsFunc;
		}

		public override IDisplayablePropertiesGroupCollection PropertiesGroupCollection
		{
			get
			{
				return groupsFunc(LegacyItemPropertyMapperFactory.Create<TItem>());
			}
		}
	}
}
