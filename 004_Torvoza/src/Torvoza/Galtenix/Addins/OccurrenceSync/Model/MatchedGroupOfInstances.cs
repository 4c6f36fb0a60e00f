/*
 * Pairs one planned occurrence, or none, with groups of external instances and compares their
 * quantities with the occurrence's gross quantity. A missing occurrence counts as zero. It can
 * also turn the match into a linked item, split every group into single instances, or print a
 * compact debug summary. The groups list is fixed at construction, and every member reads it again
 * on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AddIns;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model;

public class MatchedGroupOfInstances<TExternalInstance, TDbItem> : IMatchedGroupOfInstances<TExternalInstance, TDbItem>, IMatchedGroupOfInstancesCounts
	where TExternalInstance: class, IReadOnlyExternalItem
	where TDbItem: IAmPlannedOccurrence
{
	private readonly IList<IGroupOfInstances<TExternalInstance, TDbItem>> groupsOfInstances;

	private readonly TDbItem galtenixItem;

	public MatchedGroupOfInstances( IEnumerable<IGroupOfInstances<TExternalInstance, TDbItem>> groupsOfInstances, bool withAmbiguity = false)
	{
		// A list that is passed in is kept as it is, not copied, so later changes the caller makes
		// to it show up here; any other sequence is materialized once.
		this.groupsOfInstances= groupsOfInstances as List<IGroupOfInstances<TExternalInstance, TDbItem>> ?? groupsOfInstances.ToList() ;
		this.IsAmbiguous= withAmbiguity;
	}

	public MatchedGroupOfInstances(TDbItem occurrence, IEnumerable<IGroupOfInstances<TExternalInstance, TDbItem>> groupsOfInstances, bool withAmbiguity = false) : this(groupsOfInstances,  withAmbiguity)
	{
		this.galtenixItem= occurrence;
	}

	public TDbItem GaltenixItem => this.galtenixItem;

	public IList<IGroupOfInstances<TExternalInstance, TDbItem>> GroupsOfExternalItems => this.groupsOfInstances;

	public bool IsAmbiguous { get; private set; }

	/// <summary>
	/// Shortage and surplus are negations of each other. For example, a gross quantity of 5 with
	/// groups of 2 and 1 gives a shortage of 2 and a surplus of -2.
	/// </summary>
	public  int InstancesShortage => (this.galtenixItem?.GrossQuantity??0) -  this.groupsOfInstances.Sum(g=> g.Quantity);

	public int InstancesSurplus => this.groupsOfInstances.Sum(g=> g.Quantity) - (this.galtenixItem?.GrossQuantity??0) ;

	public IEnumerable<TExternalInstance> LinkedInstances
	{
		get
		{
			if (this.galtenixItem== null)
			{
				return Enumerable.Empty<TExternalInstance>();
			}

			// Each group decides which of its instances count as linked to the occurrence.
			return this.groupsOfInstances.SelectMany(groupOfInstances=> groupOfInstances.GetLinkedTo(this.galtenixItem));
		}
	}

	IAmPlannedOccurrence IMatchedGroupOfInstancesCounts.GaltenixItem => this.galtenixItem;

	IEnumerable<int> IMatchedGroupOfInstancesCounts.GroupsOfExternalItems => this.groupsOfInstances.Select(group=> group.Quantity);

	public ILinkedItem<TExternalInstance, TDbItem> ToLinkedItem()
	{
		return new LinkedItemBase<TExternalInstance, TDbItem>
		{
			State= LinkedItemStates.Linked,
			GaltenixItem= this.galtenixItem,
			ExternalElements= this.groupsOfInstances.SelectMany(group=> group).ToList()
		};
	}

	public IMatchedGroupOfInstances<TExternalInstance, TDbItem> SplitBySingleInstance()
	{

		// The split result keeps the same occurrence but always resets ambiguity to false.
		return new MatchedGroupOfInstances<TExternalInstance, TDbItem>(
				this.galtenixItem,
				this.groupsOfInstances
				   .SelectMany(groupOfInstances=> groupOfInstances.SplitBySingleInstance()),
				false
			);
	}
	
	public override string ToString()
	{
		StringBuilder dbgString= new StringBuilder();

		var amount= this.galtenixItem?.GrossQuantity??0;
		// Non-empty groups are sorted by ascending quantity and printed from largest to smallest,
		// each using up the remaining amount. With a quantity of 5 and groups of 3 and 4, the
		// output shows "4", then "1(+2)". With a quantity of 10, it shows "4", then "3(-3)". Once
		// the amount reaches 0, groups print as "(Nx…)".
		var items= this.groupsOfInstances.Where(g=> g.Any()).OrderBy(g=> g.Quantity).ToList();

		for (int i = items.Count() - 1; i >= 0; i--)
		{
			IGroupOfInstances<TExternalInstance, TDbItem> current= items[i];
				
			var amountStr= current.Quantity > amount ? $"{amount}(+{current.Quantity - amount})"
				: i == 0 && amount > current.Quantity ? $"{current.Quantity}(-{amount - current.Quantity})"
				: $"{current.Quantity}";

			dbgString.Append($"{current.Select(item=> item.Label).Aggregate((x, y)=> x+y)}-{(this.galtenixItem != null && (amount > 0) ? $"{this.galtenixItem}x{amountStr}" : $"(Nx{current.Quantity})")}");
			if (i != 0)
			{
				dbgString.Append(' ');
			}

			amount= amount > current.Quantity? amount - current.Quantity: 0 ;
		}

		return dbgString.ToString();
	}

}
