// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): element
// collectors and filters, evaluated over the elements the in-memory document holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB {
    public partial class FilteredElementCollector : IEnumerable<Element>, IDisposable {
        public void Dispose() { }

        private readonly Document document;
        private readonly List<Func<Element, bool>> conditions = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document) { this.document = document; }

        /// <summary>
        /// The view id is ignored: every element that isn't an element type passes. The host keeps
        /// only the elements visible in that view.
        /// </summary>
        public FilteredElementCollector(Document document, ElementId viewId) : this(document) {
            conditions.Add(e => !(e is ElementType));
        }

        public FilteredElementCollector(Document document, ICollection<ElementId> ids) : this(document) {
            var set = new HashSet<ElementId>(ids);
            conditions.Add(e => set.Contains(e.Id));
        }

        private FilteredElementCollector With(Func<Element, bool> condition) { conditions.Add(condition); return this; }

        public FilteredElementCollector OfClass(Type type) { return With(type.IsInstanceOfType); }
        public FilteredElementCollector OfCategoryId(ElementId id) { return With(e => e.Category != null && e.Category.Id == id); }
        public FilteredElementCollector WhereElementIsElementType() { return With(e => e is ElementType); }
        public FilteredElementCollector WhereElementIsNotElementType() { return With(e => !(e is ElementType)); }
        /// <summary>
        /// This stub treats every element as view independent. This call therefore keeps
        /// everything, and the next one keeps nothing. The host checks whether each element is
        /// owned by a view.
        /// </summary>
        public FilteredElementCollector WhereElementIsViewIndependent() { return With(e => true); }
        public FilteredElementCollector WhereElementIsNotViewIndependent() { return With(e => false); }
        public FilteredElementCollector WherePasses(ElementFilter filter) { return With(filter.PassesFilter); }

        public IList<Element> ToElements() { return this.ToList(); }
        public ICollection<ElementId> ToElementIds() { return this.Select(e => e.Id).ToList(); }
        public Element FirstElement() { return this.FirstOrDefault(); }

        public IEnumerator<Element> GetEnumerator() {
            // A collector with no conditions yields every element of the document. The host throws
            // when you extract or iterate elements before any filter has been applied. Each
            // enumeration re-runs the conditions against the document's current elements, ordered
            // by id.
            return document.Elements.Where(e => conditions.All(c => c(e))).OrderBy(e => e.Id.IntegerValue).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class ElementFilter : IDisposable {
        public void Dispose() { }

        protected ElementFilter(bool inverted) { Inverted = inverted; }
        private bool Inverted { get; set; }
        public bool PassesFilter(Element element) { return Passes(element) != Inverted; }
        public bool PassesFilter(Document document, ElementId id) { return PassesFilter(document.GetElement(id)); }
        protected abstract bool Passes(Element element);
    }

    public class ElementClassFilter : ElementFilter {
        private readonly Type type;
        public ElementClassFilter(Type type) : this(type, false) { }
        public ElementClassFilter(Type type, bool inverted) : base(inverted) { this.type = type; }
        protected override bool Passes(Element e) { return type.IsInstanceOfType(e); }
    }

    public class ElementCategoryFilter : ElementFilter {
        private readonly ElementId category;
        public ElementCategoryFilter(BuiltInCategory category) : this(category, false) { }
        public ElementCategoryFilter(BuiltInCategory category, bool inverted) : this(new ElementId(category), inverted) { }
        public ElementCategoryFilter(ElementId category) : this(category, false) { }
        public ElementCategoryFilter(ElementId category, bool inverted) : base(inverted) { this.category = category; }
        protected override bool Passes(Element e) { return e.Category != null && e.Category.Id == category; }
    }

    public class ElementIsElementTypeFilter : ElementFilter {
        public ElementIsElementTypeFilter() : this(false) { }
        public ElementIsElementTypeFilter(bool inverted) : base(inverted) { }
        protected override bool Passes(Element e) { return e is ElementType; }
    }

    public class ElementLevelFilter : ElementFilter {
        private readonly ElementId level;
        public ElementLevelFilter(ElementId level) : this(level, false) { }
        public ElementLevelFilter(ElementId level, bool inverted) : base(inverted) { this.level = level; }
        protected override bool Passes(Element e) { return e.LevelId == level; }
    }

    public class FamilyInstanceFilter : ElementFilter {
        private readonly ElementId symbol;
        public FamilyInstanceFilter(Document document, ElementId symbolId) : base(false) { symbol = symbolId; }
        protected override bool Passes(Element e) { return e is FamilyInstance && e.GetTypeId() == symbol; }
    }

    public class LogicalAndFilter : ElementFilter {
        private readonly IList<ElementFilter> filters;
        public LogicalAndFilter(ElementFilter a, ElementFilter b) : this(new List<ElementFilter> { a, b }) { }
        public LogicalAndFilter(IList<ElementFilter> filters) : base(false) { this.filters = filters; }
        protected override bool Passes(Element e) { return filters.All(f => f.PassesFilter(e)); }
    }

    public class LogicalOrFilter : ElementFilter {
        private readonly IList<ElementFilter> filters;
        public LogicalOrFilter(ElementFilter a, ElementFilter b) : this(new List<ElementFilter> { a, b }) { }
        public LogicalOrFilter(IList<ElementFilter> filters) : base(false) { this.filters = filters; }
        protected override bool Passes(Element e) { return filters.Any(f => f.PassesFilter(e)); }
    }

    public class BoundingBoxIntersectsFilter : ElementFilter {
        private readonly Outline outline;
        public BoundingBoxIntersectsFilter(Outline outline) : this(outline, false) { }
        public BoundingBoxIntersectsFilter(Outline outline, bool inverted) : base(inverted) { this.outline = outline; }
        protected override bool Passes(Element e) {
            var b = e.BoundingBox;
            return b != null && b.Min.X <= outline.MaximumPoint.X && b.Max.X >= outline.MinimumPoint.X
                   && b.Min.Y <= outline.MaximumPoint.Y && b.Max.Y >= outline.MinimumPoint.Y
                   && b.Min.Z <= outline.MaximumPoint.Z && b.Max.Z >= outline.MinimumPoint.Z;
        }
    }

    public partial class Outline {
        public Outline(XYZ minimumPoint, XYZ maximumPoint) {
            MinimumPoint = minimumPoint;
            MaximumPoint = maximumPoint;
        }

        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }
    }

    public class ElementParameterFilter : ElementFilter {
        private readonly IList<FilterRule> rules;
        public ElementParameterFilter(FilterRule rule) : this(rule, false) { }
        public ElementParameterFilter(FilterRule rule, bool inverted) : this(new List<FilterRule> { rule }, inverted) { }
        public ElementParameterFilter(IList<FilterRule> rules) : this(rules, false) { }
        public ElementParameterFilter(IList<FilterRule> rules, bool inverted) : base(inverted) { this.rules = rules; }
        protected override bool Passes(Element e) { return rules.All(r => r.ElementPasses(e)); }
    }

    /// <summary>Reads one parameter, given by id, of an element. The type parameters give the
    /// element's type id.</summary>
    public abstract class FilterableValueProvider : IDisposable {
        public void Dispose() { }

        internal abstract object GetValue(Element e);
    }

    public class ParameterValueProvider : FilterableValueProvider {
        public ParameterValueProvider(ElementId parameter) { Parameter = parameter; }
        public ElementId Parameter { get; set; }

        internal override object GetValue(Element e) {
            if (Parameter == new ElementId(BuiltInParameter.ELEM_TYPE_PARAM) || Parameter == new ElementId(BuiltInParameter.SYMBOL_ID_PARAM))
                return e.GetTypeId();
            var p = e.Parameters.Cast<Parameter>().FirstOrDefault(x => x.Id == Parameter);
            if (p == null || !p.HasValue)
                return null;
            switch (p.StorageType) {
                case StorageType.String: return p.AsString();
                case StorageType.Double: return p.AsDouble();
                case StorageType.Integer: return p.AsInteger();
                default: return p.AsElementId();
            }
        }
    }

    public abstract class FilterRule : IDisposable {
        public void Dispose() { }

        internal abstract bool ElementPasses(Element e);
    }

    public abstract class FilterStringRuleEvaluator : IDisposable {
        public void Dispose() { }

        internal abstract bool Evaluate(string value, string ruleString, bool caseSensitive);
    }

    public class FilterStringEquals : FilterStringRuleEvaluator {
        internal override bool Evaluate(string value, string ruleString, bool caseSensitive) {
            return string.Equals(value, ruleString, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        }
    }

    public abstract class FilterNumericRuleEvaluator : IDisposable {
        public void Dispose() { }

        internal abstract bool Evaluate(double value, double ruleValue, double epsilon);
    }

    public class FilterNumericEquals : FilterNumericRuleEvaluator {
        internal override bool Evaluate(double value, double ruleValue, double epsilon) { return Math.Abs(value - ruleValue) <= epsilon; }
    }

    public class FilterStringRule : FilterRule {
        private readonly FilterableValueProvider provider;
        private readonly FilterStringRuleEvaluator evaluator;
        private readonly string value;
        private readonly bool caseSensitive;

        public FilterStringRule(FilterableValueProvider provider, FilterStringRuleEvaluator evaluator, string value, bool caseSensitive) {
            this.provider = provider;
            this.evaluator = evaluator;
            this.value = value;
            this.caseSensitive = caseSensitive;
        }

        internal override bool ElementPasses(Element e) { return provider.GetValue(e) is string s && evaluator.Evaluate(s, value, caseSensitive); }
    }

    public class FilterIntegerRule : FilterRule {
        private readonly FilterableValueProvider provider;
        private readonly FilterNumericRuleEvaluator evaluator;
        private readonly int value;

        public FilterIntegerRule(FilterableValueProvider provider, FilterNumericRuleEvaluator evaluator, int value) {
            this.provider = provider;
            this.evaluator = evaluator;
            this.value = value;
        }

        internal override bool ElementPasses(Element e) { return provider.GetValue(e) is int i && evaluator.Evaluate(i, value, 0); }
    }

    public class FilterDoubleRule : FilterRule {
        private readonly FilterableValueProvider provider;
        private readonly FilterNumericRuleEvaluator evaluator;
        private readonly double value;
        private readonly double epsilon;

        public FilterDoubleRule(FilterableValueProvider provider, FilterNumericRuleEvaluator evaluator, double value, double epsilon) {
            this.provider = provider;
            this.evaluator = evaluator;
            this.value = value;
            this.epsilon = epsilon;
        }

        internal override bool ElementPasses(Element e) { return provider.GetValue(e) is double d && evaluator.Evaluate(d, value, epsilon); }
    }

    public class FilterElementIdRule : FilterRule {
        private readonly FilterableValueProvider provider;
        private readonly FilterNumericRuleEvaluator evaluator;
        private readonly ElementId value;

        public FilterElementIdRule(FilterableValueProvider provider, FilterNumericRuleEvaluator evaluator, ElementId value) {
            this.provider = provider;
            this.evaluator = evaluator;
            this.value = value;
        }

        internal override bool ElementPasses(Element e) { return provider.GetValue(e) is ElementId id && evaluator.Evaluate(id.IntegerValue, value.IntegerValue, 0); }
    }
}
