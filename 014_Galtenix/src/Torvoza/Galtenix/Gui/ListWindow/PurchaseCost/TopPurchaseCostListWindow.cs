using Vo.Library;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Gui.ListWindow.PurchaseCost
{
	/// <summary>
	/// The TopPurchaseCostListWindow type
	/// </summary>
	public abstract class TopPurchaseCostListWindow : Vo.Library.ListWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject): the project Load queries and the subclass's columns and cost query,
		/// built once with every cost flag off (the Show... toggles rebuild them).
		/// </summary>
		public TopPurchaseCostListWindow(params Vulcan.__Usual[] args) : base(args)
		{
			oProject = args.Length > 1 ? __Usual.ToObject(args[1]) as Project : null;
			BuildListView();
		}

		/// <summary>
		/// The project
		/// </summary>
		protected Project oProject;

		/// <summary>
		/// The show option costs flag
		/// </summary>
		protected bool lShowOptionCosts;

		/// <summary>
		/// The show manually budget costs flag
		/// </summary>
		protected bool lShowManuallBudgetCosts;

		/// <summary>
		/// The show balance costs flag
		/// </summary>
		protected bool lShowBalanceCosts;

		/// <summary>
		/// The layout changed flag
		/// </summary>
		protected bool lLayoutChanged;

		/// <summary>
		/// The show owner costs flag
		/// </summary>
		protected bool lShowOwnerCosts;

		/// <summary>
		/// The get costs query
		/// </summary>
		protected string cGetCostsQuery;

		/// <summary>
		/// The having query part
		/// </summary>
		protected string cHavingQueryPart;

		/// <summary>
		/// The cost query order by string
		/// </summary>
		protected string cCostQueryOrderBy;

		/// <summary>
		/// Add all common agreement costs to the list view
		/// </summary>
		/// <param name="a">List of arguments</param>
		public virtual void _AddCommonAgreementCosts(params __Usual[] a)
		{
			// These names are reused: the same expressions feed the value, option, sum and balance
			// columns, so all of them must use the same quantity terms.
			var strSumBudget = "";
			var strSumBudgetOption = "";
			var strSumBudgetAll = "";

			var strSumQuantity = "";
			var strSumQuantityOption = "";
			var strSumQuantityAll = "";

			var strAmountQuantity = "";
			var strAmountQuantityOption = "";

			// With owners shown, every quantity is counted only for the owner of its output row;
			// the NULL-to-NULL match covers the extra NULL owner row built in the FROM part.
			if (lShowOwnerCosts)
			{
				// owner only costs
				strAmountQuantity = "CASE WHEN oc.owner = owner.name OR (oc.owner IS NULL and owner.name IS NULL) THEN oc.quantity ELSE 0 END";
				// A NULL owner never equals NULL under "=", so the explicit IS NULL test is needed
				// for unowned quantities to land in the NULL row.
				strAmountQuantityOption = "CASE WHEN oc.owner = owner.name OR (oc.owner IS NULL and owner.name IS NULL) THEN oc.quantity_option ELSE 0 END";

			}
			else
			{
				// total costs
				strAmountQuantity = "oc.quantity";
				// Without the owner split the plain quantity is summed, giving one total per
				// tender or order.
				strAmountQuantityOption = "oc.quantity_option";
			}

			// Value of all articles in selected tenders (tender)
			_AddPriceColumn(
				"COALESCE(sum(ta.price*" + strAmountQuantity + "),0)",
				"cost_tender", Language.Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_TENDER_BUY")
			);

			// Value of all articles in the selected tenders (option)
			if (lShowOptionCosts)
			{
				// The tender price is multiplied by the option quantity, so option value and buy
				// value use the same unit price.
				_AddPriceColumn(
					"COALESCE(sum(ta.price*" + strAmountQuantityOption + "),0)",
					"cost_option", Language.Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_TENDER_OPTION")
				);

				// Two separately coalesced sums are added, so a group with only buy quantities
				// still yields a number instead of NULL.
				_AddPriceColumn(
					"COALESCE(sum(ta.price*" + strAmountQuantity + "),0)" +
					" + " +
					"COALESCE(sum(ta.price*" + strAmountQuantityOption + "),0)",
					"cost_tender_sum", Language.Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_TENDER_BUY_OPTION")
				);
			}

			// The quantity terms switch from tender occurrences (oc) to agreement occurrences (ao)
			// for every agreement column below.
			if (lShowOwnerCosts)
			{
				// owner only costs
				strAmountQuantity = "CASE WHEN ao.owner = owner.name OR (ao.owner IS NULL and owner.name IS NULL) THEN ao.quantity ELSE 0 END";
				strAmountQuantityOption = "CASE WHEN ao.owner = owner.name OR (ao.owner IS NULL and owner.name IS NULL) THEN ao.quantity_option ELSE 0 END";

			}
			else
			{
				// total costs
				strAmountQuantity = "ao.quantity";
				strAmountQuantityOption = "ao.quantity_option";
			}

			// Budget uses the tender article price (oata) for the agreed quantity; agreement value
			// uses the offered price.
			strSumBudget = "COALESCE(sum(oata.price * " + strAmountQuantity + "),0)";
			strSumBudgetOption = "COALESCE(sum(oata.price * " + strAmountQuantityOption + "),0)";
			// Used as one expression in the balance below, so it has to be wrapped in brackets
			// before it is subtracted.
			strSumBudgetAll = strSumBudget + " + " + strSumBudgetOption;
			// Budget of all articles in selected tenders (agreement)
			_AddPriceColumn(
				strSumBudget,
				"sum_agreement_budget", Language.Language.GetLang("LANG_BUDGET_VALUE_OF_ARTICLES_IN_AGREEMENT_BUY")
			);

			// Budget of all articles in selected tenders (option)
			if (lShowOptionCosts)
			{
				_AddPriceColumn(
					strSumBudgetOption,
					"sum_option_agreement_budget", Language.Language.GetLang("LANG_BUDGET_VALUE_OF_ARTICLES_IN_AGREEMENT_OPTION")
				);

				_AddPriceColumn(
					strSumBudgetAll,
					"sum_agreement_budget_sum", Language.Language.GetLang("LANG_BUDGET_VALUE_OF_ARTICLES_IN_AGREEMENT_BUY_OPTION")
				);
			}

			// Offered prices are converted to the base currency, so they can be compared with the
			// budget; with price 10 and quantity 3 the value is 30 in base currency.
			strSumQuantity = "COALESCE(sum(value_to_base_currency(oa.price, oa.currency)*" + strAmountQuantity + "),0)";
			strSumQuantityOption = "COALESCE(sum(value_to_base_currency(oa.price, oa.currency)*" + strAmountQuantityOption + "),0)";
			strSumQuantityAll = strSumQuantity + " + " + strSumQuantityOption;
			// Value of all articles in all selected agreements (quantity)
			_AddPriceColumn(
				strSumQuantity,
				"sum_quantity_agreement", Language.Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_AGREEMENTS_BUY")
			);

			// Value of all articles in all selected agreements (quantity) option
			if (lShowOptionCosts)
			{
				_AddPriceColumn(
					strSumQuantityOption,
					"sum_option_agreement", Language.Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_AGREEMENTS_OPTION")
				);

				_AddPriceColumn(
					strSumQuantityAll,
					"sum_agreement_sum", Language.Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_AGREEMENTS_BUY_OPTION")
				);
			}

			// Balance in all selected agreements
			if (lShowBalanceCosts)
			{
				// Balance means budget minus agreement value; a budget of 500 against an agreed
				// value of 420 shows 80.
				_AddPriceColumn(
					strSumBudget + " - " + strSumQuantity,
					"balance_agreement",
					Language.Language.GetLang("LANG_BALANCE_IN_AGREEMENT_BUY")
				);

				if (lShowOptionCosts)
				{
					_AddPriceColumn(
						strSumBudgetOption + " - " + strSumQuantityOption,
						"balance_agreement_options",
						Language.Language.GetLang("LANG_BALANCE_IN_AGREEMENT_OPTION")
					);

					// Brackets keep the subtraction applied to the whole sum: (500+50) - (420+40)
					// = 90, not 500+50-420+40.
					_AddPriceColumn(
						"(" + strSumBudgetAll + ") - (" + strSumQuantityAll + ")",
						"sum_balance_agreement",
						Language.Language.GetLang("LANG_BALANCE_IN_AGREEMENT_BUY_OPTION")
					);
				}
			}
		}

		/// <summary>
		/// Add all common order costs to the list view
		/// </summary>
		/// <param name="a">List of arguments</param>
		public virtual void _AddCommonOrderCosts(params __Usual[] a)
		{
			// The order quantities (oo) serve as the base for both the order budget and the order
			// value, so the two stay comparable.
			var strSumBudget = "";
			var strSumQuantity = "";
			var strSumAddition = "";
			var strAmountQuantity = "";

			if (lShowOwnerCosts)
			{
				// owner only costs
				strAmountQuantity = "CASE WHEN oo.owner = owner.name OR (oo.owner IS NULL and owner.name IS NULL) THEN oo.quantity ELSE 0 END";
			}
			else
			{
				// total costs
				strAmountQuantity = "oo.quantity";
			}

			// Uses the same oata budget price as the agreement columns, but with ordered
			// quantities.
			strSumBudget = "COALESCE(sum(oata.price * " + strAmountQuantity + "),0)";
			// Order budget
			_AddPriceColumn(strSumBudget, "sum_quantity_order_budget", Language.Language.GetLang("LANG_BUDGET_VALUE_OF_ARTICLES_IN_ORDER"));

			strSumQuantity = "COALESCE(sum(value_to_base_currency(oa.price, oa.currency)*" + strAmountQuantity + "),0)";
			// Order value
			_AddPriceColumn(strSumQuantity, "sum_quantity_order", Language.Language.GetLang("LANG_VALUE_OF_ORDERS"));

			// Order balance
			if (lShowBalanceCosts)
			{
				// Shares strSumBudget and strSumQuantity with the columns above, so any change to
				// them changes the balance too.
				_AddPriceColumn(strSumBudget + " - " + strSumQuantity, "sum_balance_order", Language.Language.GetLang("LANG_BALANCE_IN_ORDERS"));
			}

			// Additional orders carry their own quantities and offered articles (aoo, oa2),
			// separate from the regular order joins.
			if (lShowOwnerCosts)
			{
				// owner only costs
				strAmountQuantity = "CASE WHEN aoo.owner = owner.name OR (aoo.owner IS NULL and owner.name IS NULL) THEN aoo.quantity ELSE 0 END";
			}
			else
			{
				// total costs
				strAmountQuantity = "aoo.quantity";
			}

			// Additional order value
			strSumAddition = "COALESCE(sum(value_to_base_currency(oa2.price, oa2.currency)*" + strAmountQuantity + "),0)";
			// With the balance flag off, this is the column that follows the order value column.
			_AddPriceColumn(strSumAddition, "sum_quantity_addition_order", Language.Language.GetLang("LANG_VALUE_OF_ADDITTION_ORDERS"));

			// Order + Additional order value
			_AddPriceColumn(strSumQuantity + " + " + strSumAddition, "sum_orders", Language.Language.GetLang("LANG_VALUE_OF_ORDERS_AND_ADDITTION_ORDERS"));
		}

		/// <summary>
		/// Show the manual budget costs value
		/// </summary>
		/// <param name="lIn">The new state</param>
		public virtual void ShowManuallyBudgetCosts(bool lIn)
		{
			// Reloading only on a real change avoids rebuilding the query when the checkbox is set
			// to its current state.
			if (lIn != lShowManuallBudgetCosts)
			{
				lShowManuallBudgetCosts = lIn;

				// Load checks this flag and rebuilds the columns and the query before it runs the
				// query.
				lLayoutChanged = true;

				// manually reload
				Load(null, true);
			}
		}

		/// <summary>
		/// Add a new price column
		/// </summary>
		/// <param name="cQuerySelect">The Select part of the query</param>
		/// <param name="cQueryGet">The GET part of the query</param>
		/// <param name="cName">The name of the column</param>
		public virtual void _AddPriceColumn(string cQuerySelect, string cQueryGet, string cName)
		{
			// Append query part for selection
			cGetCostsQuery += ", " + cQuerySelect + " AS " + cQueryGet;

			// Add to hav part
			if (string.IsNullOrEmpty(cHavingQueryPart))
			{
				// The first column starts the HAVING text; later columns add OR terms, so a row is
				// kept if any price column is above 0.
				cHavingQueryPart = cQuerySelect + " > 0";
			}
			else
			{
				// Rows where every price column is 0 or negative are dropped; a group with only
				// negative balances is not shown.
				cHavingQueryPart += " OR " + cQuerySelect + " > 0";
			}

			// Update the Column info
			VulcanRTFuncs.Functions.AAdd(aListViewColumFields, cQueryGet);
			VulcanRTFuncs.Functions.AAdd(aListViewColumNames, cName);
			VulcanRTFuncs.Functions.AAdd(aListViewColumWidth, 10);
			// Columns are always given a width of 10 and the "Price" type, whatever the expression
			// is.
			VulcanRTFuncs.Functions.AAdd(aListViewColumType, "Price");
		}

		/// <summary>
		/// Show the option costs value
		/// </summary>
		/// <param name="lIn">The new state</param>
		public virtual void ShowOptionCosts(bool lIn)
		{
			// Same pattern as the other toggles: store the flag, mark the layout as changed,
			// reload.
			if (lIn != lShowOptionCosts)
			{
				lShowOptionCosts = lIn;

				lLayoutChanged = true;

				// manually reload
				Load(null, true);
			}
		}

		/// <summary>
		/// Load the view
		/// </summary>
		/// <param name="oItem">The clicked item</param>
		/// <param name="lForceReload">The reload flag</param>
		/// <returns>True on successful loaded list, else False</returns>
		public virtual bool Load(DBItem oItem, bool lForceReload)
		{
			// Check for changes in layout and build listview
			if (lLayoutChanged)
			{
				// The rebuild happens before the query so the query uses the new columns and
				// flags.
				BuildListView();
			}

			// Query belongig tenders
			var oQuery = new Vo.Library.SQLQuery(oProject.Connection, cGetCostsQuery
				+ (!string.IsNullOrEmpty(cHavingQueryPart) ? (" HAVING " + cHavingQueryPart) : "")
				+ cCostQueryOrderBy, new __Array(new __Usual[] { oProject.Number }), false);
			// The query gets the project number as its only parameter, bound to the "?" in the
			// WHERE part.
			if (!oQuery.Success)
			{
				// The query is closed on failure too, and the list is not filled.
				oQuery.Close();
				return false;
			}

			// Fill list view
			FillListView(__Usual.op_Implicit(oQuery));
			// Closed only after FillListView has read all rows.
			oQuery.Close();
			return true;
		}

		/// <summary>
		/// Show the balance costs value
		/// </summary>
		/// <param name="lIn">The new state</param>
		public virtual void ShowBalanceCosts(bool lIn)
		{
			// A change of flag makes the next Load rebuild the layout through lLayoutChanged.
			if (lIn != lShowBalanceCosts)
			{
				lShowBalanceCosts = lIn;

				lLayoutChanged = true;

				// manually reload
				Load(null, true);
			}
		}

		/// <summary>
		/// Show the owner costs value
		/// </summary>
		/// <param name="lIn">The new state</param>
		public virtual void ShowOwnerCosts(bool lIn)
		{
			// Switching owners on or off changes the FROM, GROUP BY and ORDER BY parts, so a full
			// rebuild is needed.
			if (lIn != lShowOwnerCosts)
			{
				lShowOwnerCosts = lIn;

				lLayoutChanged = true;

				// manually reload
				Load(null, true);
			}
		}
	}
}
