/*
 * Base for persisters of one item type: it collects the attribute definitions that take part in a
 * save from two sources, the mapper's definitions and the item's own attributes. Union drops
 * duplicates, so a definition found in both appears once.
 */
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Relations;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.ORM.Persistence
{
	public abstract class BasePersister<TDbItem> where TDbItem : DbParametricItem
	{
		protected BasePersister() { }

		public ISqlExecuter SqlExecuter { get; set; }
		protected IDbItemMapper<TDbItem> Mapper { get; set; }

		/// <summary>
		/// Only definitions whose ShouldPersistValue accepts this item are kept; the list feeds the
		/// column list of an INSERT.
		/// </summary>
		protected List<IPersistenceAttribute> GetInsertAttributes(TDbItem item)
		{
			return Mapper.ValueAttributes.OfType<IPersistenceAttribute>()
				.Where(def => def.ShouldPersistValue(item))
				.Union(item.Attributes.Select(attr => attr.Definition)
					.OfType<IPersistenceAttribute>()
					.Where(def => def.ShouldPersistValue(item)))
			.ToList();
		}

		/// <summary>
		/// Key definitions become the WHERE conditions of UPDATE and DELETE.
		/// </summary>
		protected IList<IPersistenceAttribute> GetKeyAttributes(TDbItem item)
		{
			var fromMapperDefinitions = Mapper.ValueAttributes.OfType<IPersistenceAttribute>().Where(x => x.IsKey);
			var fromItemAttributes = item.Attributes.Where(a => (a.Definition is IPersistenceAttribute)).Select(a => a.Definition).Cast<IPersistenceAttribute>().Where(def => def.IsKey);
			return fromMapperDefinitions.Union(fromItemAttributes).ToList();
		}

		/// <summary>
		/// Mapper definitions count only when IsBound; item definitions need only
		/// IsReturningAttribute.
		/// </summary>
		protected IList<IDbReturningAttributeDefinition> GetReturningAttributes(TDbItem item)
		{
			var fromMapperDefinitions = Mapper.ValueAttributes.Where(x => x.IsBound() && x.IsReturningAttribute);
			var fromItemAttributes = item.Attributes.Select(a => a.Definition).Where(def => def.IsReturningAttribute);
			return fromMapperDefinitions.Union(fromItemAttributes).Cast<IDbReturningAttributeDefinition>().ToList();
		}
	}
}
