/*
 * Supplies the key an article is matched on against model types.
 */
using Domain.Services;
using Infrastructure.Extensions;

namespace AddIns.MergeEquipment
{
	public delegate string GetDbKeyValue(Domain.Article article);
}
