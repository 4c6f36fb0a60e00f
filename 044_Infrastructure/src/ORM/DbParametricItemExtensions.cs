#region Using

using Infrastructure.ORM;

#endregion Using

namespace Infrastructure.ORM
{
	/// <summary>
	/// Useful methods for your items that are built by mapper
	/// </summary>
	public static class DbParametricItemExtensions
	{
		/// <summary>
		/// Reads the attribute value and converts it with DBUtil.ToBool.
		/// </summary>
		public static bool GetBoolValue<TDbItem>(this TDbItem item, IAttributeDefinition attribdef)
			where TDbItem : DbParametricItem, new()
		{
			return Infrastructure.Data.DBUtil.ToBool(item.GetValue(attribdef));
		}
	}
}
