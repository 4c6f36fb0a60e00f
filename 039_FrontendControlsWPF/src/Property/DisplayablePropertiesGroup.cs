using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;

namespace Frontend.Controls.WPF.Property
{
    /// <summary>
    ///     Class used to group properties together
    /// </summary>
    public class DisplayablePropertiesGroup : IDisplayablePropertiesGroup
    {
        private readonly List<IDisplayablePropertiesRow> rows;

        /// <summary>
        ///     Creates a group with no rows, add the rows with AddRow
        /// </summary>
        /// <param name="label">The label to show in the header</param>
        public DisplayablePropertiesGroup(string label)
        {
            rows  = new List<IDisplayablePropertiesRow>();
            Label = label;
        }

        public DisplayablePropertiesGroup(string label, IEnumerable<IDisplayablePropertiesRow> rows)
        {
            // The rows are copied into a new list, so later changes to the source sequence do not
            // reach this group, and rows added with AddRow do not reach the source.
            this.rows = rows.ToList();
            Label     = label;
        }


        /// <summary>
        ///     The label for this group
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        ///     The rows for this group
        /// </summary>
        public IList<IDisplayablePropertiesRow> Rows => rows;

        /// <summary>
        /// This is rebuilt as a flat list of every field in every row on each read, so it reflects
        /// rows added after construction.
        /// </summary>
        public IEnumerable<IDisplayablePropertyDefinition> Definitions =>
                Rows.SelectMany(g => g.Fields)
                    .ToList();

        /// <summary>
        /// A row is kept when any of its fields is in the list, or when a field is a
        /// DisplayableAttributeDefinitionProxy whose wrapped Definition is in the list. This lets a
        /// row match a selection through the proxy as well as through the field itself.
        /// </summary>
        public IEnumerable<IDisplayablePropertiesRow> GetRowsFor(IEnumerable<IDisplayablePropertyDefinition> definitions)
        {
            // The input is copied once so the Contains checks below do not enumerate it again for
            // every field.
            IList<IDisplayablePropertyDefinition> defList = definitions.ToList();
            return Rows.Where(g => g.Fields.Any(defList.Contains) ||
                                   g.Fields.Where(f => f is DisplayableAttributeDefinitionProxy)
                                    .Any(f => defList.Contains(((DisplayableAttributeDefinitionProxy) f).Definition)))
                       .ToList();
        }

        /// <summary>
        /// A group with no rows is never added to a collection.
        /// </summary>
        public bool CanAddToPropertyPanel()
        {
            return Rows.Any();
        }

        public bool CanShowInPropertyPanel(IEnumerable<IDisplayablePropertyDefinition> definitions)
        {
            // DisplayablePropertyUtils.ContainsPropertyDefinition decides the match here, not
            // plain list equality as in GetRowsFor.
            return Definitions.Any(definition => DisplayablePropertyUtils.ContainsPropertyDefinition(definition, definitions));
        }

        public void AddRow(IDisplayablePropertyDefinition def)
        {
            // A null definition is ignored, so no row is made for it.
            if (def == null) return;
            rows.Add(new DisplayablePropertiesRow(def));
        }

        public void AddRow(params IDisplayablePropertyDefinition[] defs)
        {
            // The row is skipped only when every definition is null. If at least one is present,
            // the whole array is added, including any nulls.
            if (!defs.IgnoreNulls().Any()) return;
            rows.Add(new DisplayablePropertiesRow(defs));
        }

        /// <summary>
        ///     Adds a row of controls to the group
        /// </summary>
        /// <param name="row">The row of controls to add to the group</param>
        public void AddRow(IDisplayablePropertiesRow row)
        {
            // This overload adds the row as given, without any null or empty check.
            rows.Add(row);
        }
    }
}
