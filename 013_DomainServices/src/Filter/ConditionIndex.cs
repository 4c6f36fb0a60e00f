/*
 * Lists the kinds of filter condition: equality, comparisons, contains, patterns, regex, search
 * after or before, and null tests.
 */
namespace Domain.Services.Filter
{
	public enum ConditionIndex
	{
		EqualsBool,
		Equals,
		LessThan,
		MoreThan,
		Contains,
		NotContains,
		Pattern,
		NotPattern,
		RegEx,
		SearchAfter,
		SearchBefore,
		EqualsNull,
		EqualsNotNull, 
	}
}
