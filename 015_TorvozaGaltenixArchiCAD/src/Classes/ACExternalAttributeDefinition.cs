/*
 * Builds the attribute definitions that describe one external parameter: its group, id, label,
 * read-only flag and whether the parameter was actually found. The first constructor maps a known
 * ExternalParameter. It falls back to the caller's default group when the parameter has none, and
 * to the id when it has no description. The second constructor builds a placeholder for a
 * parameter that was not found, filed under a fixed group and marked undefined.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public abstract class ACExternalAttributeDefinition : IExternalAttributeDefinition
    {
        protected ACExternalAttributeDefinition(ExternalParameter param, string defaultGroupName, IEnumerable<string> readOnlyAttribs)
        {
            GroupLabel = string.IsNullOrEmpty(param.Group) ? defaultGroupName : param.Group;
            StringId = param.Id;
            Label = string.IsNullOrEmpty(param.Description) ? param.Id : param.Description;
            // A parameter is read-only if it says so itself or if its id is in the subclass's
            // list, so zone "ROOM_AREA" is read-only even when param.ReadOnly is false.
            IsReadOnly = param.ReadOnly || readOnlyAttribs.Contains(param.Id);
            IsDefined = true;
            ExampleValue = null;
        }

        protected ACExternalAttributeDefinition(string keyStr, string label, bool isReadOnly)
        {
            GroupLabel = "Missing parameters";
            StringId = keyStr;
            Label = label;
            IsReadOnly = isReadOnly;
            IsDefined = false;
            ExampleValue = null;
        }

        public string GroupLabel { get; private set; }

        public bool IsReadOnly { get; private set; }

        public bool IsDefined { get; private set; }

        public string Label { get; private set; }

        public string LabelDescription { get; set; }

        public string LabelToolTipHint => Label;

        public string StringId { get; private set; }

        public string ExampleValue { get; private set; }

        public override int GetHashCode() => StringId.GetHashCode();

        /// <summary>
        /// Identity rests on StringId alone, compared case-sensitively, and the hash code matches
        /// that.
        /// </summary>
        public bool Equals(IExternalAttributeDefinition other) => StringId.Equals(other.StringId);
    }
}
