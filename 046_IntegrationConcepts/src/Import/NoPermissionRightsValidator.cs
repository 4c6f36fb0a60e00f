/*
 * Permission validator that reports every item and every attribute as read-only, whatever the
 * user. The importer therefore denies each value checked with it.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Domain;

namespace Integration.Concepts.Import
{
	public sealed class NoPermissionRightsValidator<TDbItem>
		: IPermissionRightsValidator<TDbItem>
	   where TDbItem : DbParametricItem
	{
		public bool IsAllAttributesReadOnly(TDbItem item, IUserPermission forUser)
		{
			return true;
		}

		public bool IsAttributeReadOnly(AttributeDefinition definition, TDbItem item, IUserPermission forUser)
		{
			return true;
		}
	}
}
