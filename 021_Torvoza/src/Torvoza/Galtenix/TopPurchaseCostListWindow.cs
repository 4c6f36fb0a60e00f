/*
 * Base for the purchase cost lists. It holds the display flags, builds the SQL text pieces and
 * loads the data. A subclass's BuildListView sets the key columns and the start of cGetCostsQuery.
 * The two shared helpers, through _AddPriceColumn, append aggregated price expressions to the
 * SELECT text, the HAVING text and the four parallel column arrays in one step. Each Show method
 * changes a flag, marks the layout as changed and calls Load. Load rebuilds through BuildListView,
 * joins SELECT through GROUP BY with HAVING and ORDER BY, runs the query with the project number
 * and fills the list.
 */
namespace Torvoza.galteNix
{
    using Languages;
    using Vo.Library;
    using Vulcan;
    using Vulcan.Internal;
    using VulcanRTFuncs;

    public abstract class TopPurchaseCostListWindow : Vo.Library.ListWindow
    {
        /// <summary>
        /// Supplies the connection the cost query runs on and the number bound to the query's
        /// single placeholder.
        /// </summary>
        protected Torvoza.Galtenix.Classes.Project oProject;

        /// <summary>
        /// Each display flag adds price columns when set. The Show methods change the flags and
        /// mark the layout for a rebuild.
        /// </summary>
        protected bool lShowOptionCosts;

        protected bool lShowManuallBudgetCosts;

        protected bool lShowBalanceCosts;

        /// <summary>
        /// When set, Load calls BuildListView before querying, so columns and SQL match the current
        /// flags.
        /// </summary>
        protected bool lLayoutChanged;

        /// <summary>
        /// Switches every quantity expression to a CASE on the owner, and has the subclasses
        /// cross-join the owner set.
        /// </summary>
        protected bool lShowOwnerCosts;

        /// <summary>
        /// Holds SELECT through GROUP BY. Price columns can only be appended while the text still
        /// ends inside the SELECT list.
        /// </summary>
        protected string cGetCostsQuery;

        /// <summary>
        /// Holds OR-joined conditions without the HAVING keyword. It stays empty until the first
        /// price column is added.
        /// </summary>
        protected string cHavingQueryPart;

        protected string cCostQueryOrderBy;

        /// <summary>
        /// Adds article value columns based on agreements: tender article price times tender
        /// occurrence quantity, agreement budget as tender article price of the offered article
        /// times agreement quantity, and agreement value as the offered price in base currency
        /// times agreement quantity. It can also add balances of budget minus value. The aliases
        /// oc, ta, ao, oata, oa and, in owner mode, owner must exist in the subclass's FROM.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void _AddCommonAgreementCosts(params __Usual[] a)
        {
            string cAgreementBudget = "";
            string cAgreementBudgetOption = "";
            string cAgreementBudgetSum = "";
            string cAgreementSum = "";
            string cAgreementValue = "";
            string cAgreementValueOption = "";
            string cQuantity = "";
            string cQuantityOption = "";

            // For an owner row 'A' only occurrences owned by 'A' count, and for the NULL owner row
            // only occurrences without an owner count. Each quantity is therefore counted once
            // across the owner rows.
            if (lShowOwnerCosts)
            {
                cQuantity = "CASE WHEN oc.owner = owner.name OR (oc.owner IS NULL and owner.name IS NULL) THEN oc.quantity ELSE 0 END";
                cQuantityOption = "CASE WHEN oc.owner = owner.name OR (oc.owner IS NULL and owner.name IS NULL) THEN oc.quantity_option ELSE 0 END";
            }
            else
            {
                cQuantity = "oc.quantity";
                cQuantityOption = "oc.quantity_option";
            }
            // COALESCE gives 0 when every joined row is NULL, as happens for a tender without
            // purchase occurrences.
            _AddPriceColumn("COALESCE(sum(ta.price*" + cQuantity + "),0)", "cost_tender", Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_TENDER_BUY"));
            if (lShowOptionCosts)
            {
                _AddPriceColumn("COALESCE(sum(ta.price*" + cQuantityOption + "),0)", "cost_option", Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_TENDER_OPTION"));
                _AddPriceColumn("COALESCE(sum(ta.price*" + cQuantity + "),0) + COALESCE(sum(ta.price*" + cQuantityOption + "),0)", "cost_tender_sum", Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_TENDER_BUY_OPTION"));
            }

            // The same owner rule now applies to agreement occurrence quantities.
            if (lShowOwnerCosts)
            {
                cQuantity = "CASE WHEN ao.owner = owner.name OR (ao.owner IS NULL and owner.name IS NULL) THEN ao.quantity ELSE 0 END";
                cQuantityOption = "CASE WHEN ao.owner = owner.name OR (ao.owner IS NULL and owner.name IS NULL) THEN ao.quantity_option ELSE 0 END";
            }
            else
            {
                cQuantity = "ao.quantity";
                cQuantityOption = "ao.quantity_option";
            }
            cAgreementBudget = "COALESCE(sum(oata.price * " + cQuantity + "),0)";
            cAgreementBudgetOption = "COALESCE(sum(oata.price * " + cQuantityOption + "),0)";
            // The sum is built as text. For example, a buy budget of 200 and an option budget of
            // 50 give 250.
            cAgreementBudgetSum = cAgreementBudget + " + " + cAgreementBudgetOption;
            _AddPriceColumn(cAgreementBudget, "sum_agreement_budget", Language.GetLang("LANG_BUDGET_VALUE_OF_ARTICLES_IN_AGREEMENT_BUY"));
            if (lShowOptionCosts)
            {
                _AddPriceColumn(cAgreementBudgetOption, "sum_option_agreement_budget", Language.GetLang("LANG_BUDGET_VALUE_OF_ARTICLES_IN_AGREEMENT_OPTION"));
                _AddPriceColumn(cAgreementBudgetSum, "sum_agreement_budget_sum", Language.GetLang("LANG_BUDGET_VALUE_OF_ARTICLES_IN_AGREEMENT_BUY_OPTION"));
            }

            // value_to_base_currency is called in the database for each joined row before
            // multiplying, so prices in different currencies are summed in the base currency.
            cAgreementValue = "COALESCE(sum(value_to_base_currency(oa.price, oa.currency)*" + cQuantity + "),0)";
            cAgreementValueOption = "COALESCE(sum(value_to_base_currency(oa.price, oa.currency)*" + cQuantityOption + "),0)";
            cAgreementSum = cAgreementValue + " + " + cAgreementValueOption;
            _AddPriceColumn(cAgreementValue, "sum_quantity_agreement", Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_AGREEMENTS_BUY"));
            if (lShowOptionCosts)
            {
                _AddPriceColumn(cAgreementValueOption, "sum_option_agreement", Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_AGREEMENTS_OPTION"));
                _AddPriceColumn(cAgreementSum, "sum_agreement_sum", Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_AGREEMENTS_BUY_OPTION"));
            }
            // A balance is budget minus value. For example, 200 minus 180 gives 20.
            if (lShowBalanceCosts)
            {
                _AddPriceColumn(cAgreementBudget + " - " + cAgreementValue, "balance_agreement", Language.GetLang("LANG_BALANCE_IN_AGREEMENT_BUY"));
                if (lShowOptionCosts)
                {
                    _AddPriceColumn(cAgreementBudgetOption + " - " + cAgreementValueOption, "balance_agreement_options", Language.GetLang("LANG_BALANCE_IN_AGREEMENT_OPTION"));
                    // The parentheses make the whole value sum subtracted: (200 + 50) - (180 + 40)
                    // = 30. Without them the option value would be added instead.
                    _AddPriceColumn("(" + cAgreementBudgetSum + ") - (" + cAgreementSum + ")", "sum_balance_agreement", Language.GetLang("LANG_BALANCE_IN_AGREEMENT_BUY_OPTION"));
                }
            }
        }

        /// <summary>
        /// Adds order budget and order value from order occurrence quantities, the value of
        /// additional orders priced through oa2, and the total of both kinds of order. It needs the
        /// oo, oata, oa, aoo and oa2 aliases in the subclass's FROM.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void _AddCommonOrderCosts(params __Usual[] a)
        {
            string cOrderBudget = "";
            string cOrderValue = "";
            string cAdditionOrderValue = "";
            string cQuantity = "";

            if (lShowOwnerCosts)
            {
                cQuantity = "CASE WHEN oo.owner = owner.name OR (oo.owner IS NULL and owner.name IS NULL) THEN oo.quantity ELSE 0 END";
            }
            else
            {
                cQuantity = "oo.quantity";
            }
            cOrderBudget = "COALESCE(sum(oata.price * " + cQuantity + "),0)";
            _AddPriceColumn(cOrderBudget, "sum_quantity_order_budget", Language.GetLang("LANG_BUDGET_VALUE_OF_ARTICLES_IN_ORDER"));

            cOrderValue = "COALESCE(sum(value_to_base_currency(oa.price, oa.currency)*" + cQuantity + "),0)";
            _AddPriceColumn(cOrderValue, "sum_quantity_order", Language.GetLang("LANG_VALUE_OF_ORDERS"));
            if (lShowBalanceCosts)
            {
                // For example, an order budget of 300 and an order value of 280 give a balance of
                // 20.
                _AddPriceColumn(cOrderBudget + " - " + cOrderValue, "sum_balance_order", Language.GetLang("LANG_BALANCE_IN_ORDERS"));
            }

            // Additional orders carry their own quantities and owners, so the quantity expression
            // is rebuilt on aoo.
            if (lShowOwnerCosts)
            {
                cQuantity = "CASE WHEN aoo.owner = owner.name OR (aoo.owner IS NULL and owner.name IS NULL) THEN aoo.quantity ELSE 0 END";
            }
            else
            {
                cQuantity = "aoo.quantity";
            }
            cAdditionOrderValue = "COALESCE(sum(value_to_base_currency(oa2.price, oa2.currency)*" + cQuantity + "),0)";
            _AddPriceColumn(cAdditionOrderValue, "sum_quantity_addition_order", Language.GetLang("LANG_VALUE_OF_ADDITTION_ORDERS"));
            // For example, an order value of 300 and an additional order value of 40 give 340.
            _AddPriceColumn(cOrderValue + " + " + cAdditionOrderValue, "sum_orders", Language.GetLang("LANG_VALUE_OF_ORDERS_AND_ADDITTION_ORDERS"));
        }

        /// <summary>
        /// Returns early for an unchanged value, so there is no rebuild or new query. Otherwise it
        /// stores the flag, marks the layout and reloads with no item and a forced reload.
        /// </summary>
        public virtual void ShowManuallyBudgetCosts(bool lIn)
        {
            if (((lIn == this.lShowManuallBudgetCosts) ? 1 : 0) != 0)
            {
                return;
            }
            else
            {
                this.lShowManuallBudgetCosts = lIn;
                this.lLayoutChanged = true;
                this.Load((Torvoza.Galtenix.Classes.DBItem)null, true);
            }
        }

        /// <summary>
        /// Appends ", expression AS alias" to the SELECT text and "expression &gt; 0" to the HAVING
        /// text, then adds the alias, heading, width 10 and type "Price" to the column arrays. The
        /// HAVING condition repeats the expression rather than the alias. With OR joining, a row is
        /// kept when at least one price column is positive.
        /// </summary>
        public virtual void _AddPriceColumn(string cQuerySelect, string cQueryGet, string cName)
        {
            this.cGetCostsQuery = this.cGetCostsQuery + ", " + cQuerySelect + " AS " + cQueryGet;
            // The first condition gets no leading OR, which keeps the HAVING clause valid.
            if (string.IsNullOrEmpty(this.cHavingQueryPart))
            {
                this.cHavingQueryPart = cQuerySelect + " > 0";
            }
            else
            {
                this.cHavingQueryPart = this.cHavingQueryPart + " OR " + cQuerySelect + " > 0";
            }
            Functions.AAdd(this.aListViewColumFields, (__Usual) cQueryGet);
            Functions.AAdd(this.aListViewColumNames, (__Usual) cName);
            Functions.AAdd(this.aListViewColumWidth, (__Usual) 10);
            Functions.AAdd(this.aListViewColumType, (__Usual) "Price");
        }

        /// <summary>
        /// Same pattern as the other Show methods: no-op when unchanged, otherwise store, mark the
        /// layout and reload.
        /// </summary>
        public virtual void ShowOptionCosts(bool lIn)
        {
            if (((lIn == this.lShowOptionCosts) ? 1 : 0) != 0)
            {
                return;
            }
            else
            {
                this.lShowOptionCosts = lIn;
                this.lLayoutChanged = true;
                this.Load((Torvoza.Galtenix.Classes.DBItem)null, true);
            }
        }

        /// <summary>
        /// Rebuilds the layout if flags changed, then assembles the query as SELECT through GROUP
        /// BY, optional HAVING and ORDER BY. It runs the query with the project number as the only
        /// parameter. On failure it closes the query and returns false without filling the list. On
        /// success it fills the list, then closes the query.
        /// </summary>
        public virtual bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lForceReload)
        {
            bool result;
            if (this.lLayoutChanged)
            {
                this.BuildListView(new __Usual[0]);
            }
            string cQuery = this.cGetCostsQuery;

            // HAVING is omitted while no price column has been added, since an empty clause would
            // be invalid SQL.
            if (!string.IsNullOrEmpty(this.cHavingQueryPart))
            {
                cQuery = cQuery + " HAVING " + this.cHavingQueryPart;
            }
            cQuery = cQuery + this.cCostQueryOrderBy;
            // The single-element array binds oProject.Number to the one placeholder in each
            // subclass's WHERE clause.
            SQLQuery query = new SQLQuery(this.oProject.Connection, cQuery, new Vulcan.__Array(new __Usual[] { (__Usual) this.oProject.Number }), (__Usual) false);
            if (!query.Success)
            {
                query.Close();
                result = false;
            }
            else
            {
                this.FillListView(new __Usual[] { __Usual.op_Implicit(query) });
                query.Close();
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Toggles the balance columns, reloading only when the value differs.
        /// </summary>
        public virtual void ShowBalanceCosts(bool lIn)
        {
            if (((lIn == this.lShowBalanceCosts) ? 1 : 0) != 0)
            {
                return;
            }
            else
            {
                this.lShowBalanceCosts = lIn;
                this.lLayoutChanged = true;
                this.Load((Torvoza.Galtenix.Classes.DBItem)null, true);
            }
        }

        /// <summary>
        /// Toggles owner mode, which changes the key columns, FROM and GROUP BY, so the reload
        /// rebuilds the whole layout.
        /// </summary>
        public virtual void ShowOwnerCosts(bool lIn)
        {
            if (((lIn == this.lShowOwnerCosts) ? 1 : 0) != 0)
            {
                return;
            }
            else
            {
                this.lShowOwnerCosts = lIn;
                this.lLayoutChanged = true;
                this.Load((Torvoza.Galtenix.Classes.DBItem)null, true);
            }
        }
    }
}
