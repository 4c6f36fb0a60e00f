/*
 * Two composite visibility rules over a list of child rules. VisibilityRules combines them with
 * AND: it is Visible only when every rule is visible. VisibilityRulesOr combines them with OR, and
 * because it is itself an IVisibilityRule it can be nested inside another set. Both subscribe to
 * each child's change event on construction or Add, and unsubscribe on Remove. On any child change
 * they fire their own event with the recomputed overall value, not with the child's value.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common
{
    public class VisibilityRules : IVisibilityRules, IEnumerable<IVisibilityRule>
    {
        private readonly List<IVisibilityRule> rules;

        public VisibilityRules(IEnumerable<IVisibilityRule> rules = null)
        {
            VisibilityChanged = new WeakEvent<ObjectVisibility>();
            // The input is copied into a new list, so later changes to the passed sequence are not
            // seen; a null sequence gives an empty set.
            this.rules = rules != null ? new List<IVisibilityRule>(rules) : new List<IVisibilityRule>();
            foreach (var rule in this.rules) rule.VisibilityRuleChanged += RuleOnVisibilityRuleChanged;
        }

        /// <summary>
        /// All over an empty list is true, so with no rules the result is Visible. With one visible
        /// rule and one hidden rule, the result is Hidden.
        /// </summary>
        public ObjectVisibility Visibility => !rules.All(rule => rule.IsVisible) ? ObjectVisibility.Hidden : ObjectVisibility.Visible;

        public WeakEvent<ObjectVisibility> VisibilityChanged { get; set; }

        public int Count => rules.Count;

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
            // Fires the combined state right away, even when adding the rule did not change it.
            RuleOnVisibilityRuleChanged(rule.IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }

        public void Remove(IVisibilityRule rule)
        {
            // The handler is detached before the rule leaves the list. Removal fires nothing, so
            // listeners see the new combined state only on the next child change.
            rule.VisibilityRuleChanged.RemoveHandler(RuleOnVisibilityRuleChanged);
            rules.Remove(rule);
        }

        private void RuleOnVisibilityRuleChanged(ObjectVisibility visibility)
        {
            // A null VisibilityChanged suppresses notification. The child's value passed in is
            // ignored in favour of the recomputed combined value.
            if (VisibilityChanged == null) return;
            VisibilityChanged.Fire(Visibility);
        }
    }

    public class VisibilityRulesOr : IVisibilityRule, IEnumerable<IVisibilityRule>
    {
        private readonly List<IVisibilityRule> rules;

        public VisibilityRulesOr(IEnumerable<IVisibilityRule> rules = null)
        {
            VisibilityRuleChanged = new WeakEvent<ObjectVisibility>();
            this.rules = rules != null ? new List<IVisibilityRule>(rules) : new List<IVisibilityRule>();
            foreach (var rule in this.rules) rule.VisibilityRuleChanged += RuleOnVisibilityRuleChanged;
        }

        /// <summary>
        /// Any over an empty list is false, so an empty OR rule hides. One hidden rule plus one
        /// visible rule gives true.
        /// </summary>
        public bool IsVisible { get { return rules.Any(rule => rule.IsVisible); } }

        public WeakEvent<ObjectVisibility> VisibilityRuleChanged { get; set; }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<IVisibilityRule> GetEnumerator()
        {
            return rules.GetEnumerator();
        }

        public void Add(IVisibilityRule rule)
        {
            rules.Add(rule);
            rule.VisibilityRuleChanged += RuleOnVisibilityRuleChanged;
            // As in VisibilityRules, adding fires the combined state at once.
            RuleOnVisibilityRuleChanged(rule.IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }

        public void Remove(IVisibilityRule rule)
        {
            rule.VisibilityRuleChanged.RemoveHandler(RuleOnVisibilityRuleChanged);
            rules.Remove(rule);
        }

        private void RuleOnVisibilityRuleChanged(ObjectVisibility visibility)
        {
            // The incoming child value is ignored; the event carries the recomputed OR result.
            VisibilityRuleChanged?.Fire(IsVisible ? ObjectVisibility.Visible : ObjectVisibility.Hidden);
        }
    }
}
