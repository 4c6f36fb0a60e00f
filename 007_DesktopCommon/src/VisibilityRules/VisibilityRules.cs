/*
 * Combines several visibility rules into one value: Visible only when every rule is visible,
 * otherwise Collapsed. With no rules the result is Visible, because All is true on an empty list.
 * Each rule change and each Add fires VisibilityChanged with the recomputed combined value, not
 * the single rule's own value.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common.VisibilityRules
{
    public class VisibilityRules : IVisibilityRules, IEnumerable<IVisibilityRule>
    {
        private readonly List<IVisibilityRule> rules;


        public VisibilityRules(IEnumerable<IVisibilityRule> rules = null)
        {
            VisibilityChanged = new WeakEvent<ObjectVisibility>();
            // The given rules are copied into a private list, so later changes to the caller's
            // sequence don't affect this set.
            this.rules = rules != null ? new List<IVisibilityRule>(rules) : new List<IVisibilityRule>();

            foreach (var rule in this.rules)
            {
                rule.VisibilityRuleChanged += RuleOnVisibilityRuleChanged;
            }
        }


        public ObjectVisibility Visibility
        {
            get
            {
                if (!rules.All(rule => rule.IsVisible))
                    return ObjectVisibility.Collapsed;

                return ObjectVisibility.Visible;
            }
        }


        public WeakEvent<ObjectVisibility> VisibilityChanged { get; set; }


        public int Count
        {
            get { return rules.Count; }
        }


        public IEnumerator<IVisibilityRule> GetEnumerator()
        {
            return rules.GetEnumerator();
        }


        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        public void Add(IVisibilityRule rule)
        {
            rules.Add(rule);
            rule.VisibilityRuleChanged += RuleOnVisibilityRuleChanged;
            // The combined value is fired right away, since a newly added hidden rule can collapse
            // the whole set; the handler ignores the argument it is given.
            RuleOnVisibilityRuleChanged(rule.IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Collapsed);
        }


        public void Remove(IVisibilityRule rule)
        {
            // Removing a rule fires nothing, so subscribers see the new combined value only at the
            // next rule change or Add.
            rule.VisibilityRuleChanged.RemoveHandler(RuleOnVisibilityRuleChanged);
            rules.Remove(rule);
        }


        private void RuleOnVisibilityRuleChanged(ObjectVisibility visibility)
        {
            if (VisibilityChanged != null)
            {
                VisibilityChanged.Fire(Visibility);
            }
        }
    }
}
