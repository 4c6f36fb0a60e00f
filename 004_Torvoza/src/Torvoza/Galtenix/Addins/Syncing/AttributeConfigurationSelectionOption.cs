/*
 * Wraps either a plain label or a persisted attribute configuration as one entry of a selection
 * list: a label-only entry is by default a non-selectable header, while a configuration entry is
 * always selectable, never a header, and shows the configuration's name.
 */
using System;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public class AttributeConfigurationSelectionOption
    {
        public AttributeConfigurationSelectionOption(String label, Boolean isSelectable = false, Boolean isHeader = true)
        {
            Label = label;
            IsSelectable = isSelectable;
            IsHeader = isHeader;
        }

        public AttributeConfigurationSelectionOption(IAttributeConfigurationPersisted config)
        {
            Label = config.Name;
            Configuration = config;
            IsSelectable = true;
            IsHeader = false;
        }

        public Boolean IsHeader { get; private set; }

        public IAttributeConfigurationPersisted Configuration { get; private set; }

        public String Label { get; private set; }

        public Boolean IsSelectable { get; private set; }

        /// <summary>
        /// True only for entries built from a configuration that is itself flagged default;
        /// label-only entries have no Configuration and so always yield false.
        /// </summary>
        public Boolean IsDefault { get { return IsSelectable && Configuration != null && Configuration.IsDefault; } }
    }
}
