/*
 * Represents budget groups chosen for the "ChooseBudgetGroup" command. It follows the same
 * two-source pattern as the other selection values, but keys the report value by group code rather
 * than numeric Id, and its label shows a stored string directly instead of a localized marker.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Reports.ButtonValues
{
	public class BudgetGroupButtonValue : ButtonValue
	{
	    private BudgetGroupButtonValue(IEnumerable<BudgetGroup> budgetGroups, string budgetGroupsAsString) : base("ChooseBudgetGroup")
	    {
	        BudgetGroups = budgetGroups;
	        BudgetGroupsAsString = budgetGroupsAsString;
	    }

	    public IEnumerable<BudgetGroup> BudgetGroups { get; private set; }

	    public string BudgetGroupsAsString { get; private set; }

	    public override string Key => "budget-group-selection";

	    public override string Label
	    {
	        get
	        {
	            // A stored string is shown as is and takes precedence over the group list.
	            if (!BudgetGroupsAsString.IsNullOrEmpty())
	            {
	                return BudgetGroupsAsString;
	            }

	            if (!BudgetGroups.IsNullOrEmpty())
	            {
	                // Each group contributes its CodeAndName, joined with ", ".
	                return string.Join(", ", BudgetGroups.Select(bg => bg.CodeAndName));
	            }

	            return string.Empty;
	        }
	    }

	    public override string ReportOptionValue
	    {
	        get
	        {
	            if (!BudgetGroupsAsString.IsNullOrEmpty())
	            {
	                return BudgetGroupsAsString;
	            }

	            // Groups become codes joined by a bare comma, e.g. codes "A" and "B" give "A,B".
	            if (!BudgetGroups.IsNullOrEmpty())
	            {
	                return string.Join(",", BudgetGroups.Select(r => r.Code));
	            }

	            return string.Empty;
	        }
	    }

	    /// <summary>
	    /// Empty only when neither the string nor the list holds a value.
	    /// </summary>
	    public override bool IsEmpty => BudgetGroupsAsString.IsNullOrEmpty() && BudgetGroups.IsNullOrEmpty();

	    public static BudgetGroupButtonValue FromDialogSelection(IEnumerable<BudgetGroup> budgetGroups)
	    {
	        return new BudgetGroupButtonValue(budgetGroups, null);
	    }

	    public static BudgetGroupButtonValue FromStringValue(string budgetGroupsAsString)
	    {
	        return new BudgetGroupButtonValue(null, budgetGroupsAsString);
	    }

	    /// <summary>
	    /// Text replaces the group list, so only the string is used from here on.
	    /// </summary>
	    public override void SetTextValue(string textValue)
	    {
	        BudgetGroups = null;
	        BudgetGroupsAsString = textValue;
	    }
	}
}
