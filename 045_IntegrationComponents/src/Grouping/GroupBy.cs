/*
 * Bit flags that choose the grouping keys; they combine with OR, so System | Room is 5.
 */
using System;

namespace Integration.Components.Grouping
{
	[Flags]
	public enum GroupBy
	{
		System = 1, Article = 2, Room = 4, Occurrence = 8
	}
}
