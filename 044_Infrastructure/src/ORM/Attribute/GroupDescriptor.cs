using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Infrastructure.Extensions;

namespace Infrastructure.ORM.Attribute
{
    /// <summary>
    ///     Informational type describing a group. E.g. for Excel documents, where columns are groupped by their group label.
    /// </summary>
    [DebuggerDisplay("GroupDescriptor: {Label}, {GroupLabel} ({DesiredPosition})")]
    class GroupDescriptor : IGroupDescriptor
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="GroupDescriptor" /> class.
        /// </summary>
        public GroupDescriptor(IEnumerable<IAttributeDescriptor> descriptors, string label, string groupLabel) :
            this(descriptors, Enumerable.Empty<IGroupDescriptor>(), label, groupLabel)
        {
        }

        /// <summary>
        /// Formatted labels are turned into strings right away, in the current culture; a null
        /// label stays null.
        /// </summary>
        public GroupDescriptor(IEnumerable<IAttributeDescriptor> descriptors, FormattableString label,
                               FormattableString groupLabel) :
            this(descriptors, Enumerable.Empty<IGroupDescriptor>(), label?.ToString(), groupLabel?.ToString())
        {
        }

        public GroupDescriptor(IEnumerable<IGroupDescriptor> subGroups, FormattableString label,
                               FormattableString groupLabel) :
            this(Enumerable.Empty<IAttributeDescriptor>(), subGroups, label?.ToString(), groupLabel?.ToString())
        {
        }

        public GroupDescriptor(IEnumerable<IGroupDescriptor> subGroups, string label, string groupLabel) :
            this(Enumerable.Empty<IAttributeDescriptor>(), subGroups, label, groupLabel)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="GroupDescriptor" /> class.
        /// </summary>
        public GroupDescriptor(IEnumerable<IAttributeDescriptor> descriptors,
                               IEnumerable<IGroupDescriptor> subGroups,
                               string label,
                               string groupLabel)
        {
            Label = label;
            GroupLabel = groupLabel;
            // Attributes and subgroups are stored read-only, so the group cannot be changed after
            // it is built.
            AttributeDescriptors = descriptors.AsReadOnly();
            SubGroups = subGroups.AsReadOnly();
            // Groups can be compacted by default; this is switched off when other fields depend on
            // the group.
            CanCompactGroup = true;
        }

        public string Label { get; }
        public IEnumerable<IAttributeDescriptor> AttributeDescriptors { get; }
        public IEnumerable<IGroupDescriptor> SubGroups { get; }
        internal string GroupLabel { get; }
        internal int DesiredPosition { get; set; }

        /// <summary>
        ///     When false, indicates that this group cannot be compacted, because other fields depends on it.
        /// </summary>
        internal bool CanCompactGroup { get; set; }
    }
}
