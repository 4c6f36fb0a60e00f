using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.DynGUI;

namespace Domain.DynGui
{
    /// <summary>
    /// Root of a dynamic form layout: owns its tabs (flags), which own groups, group elements and
    /// fields. Built by DynamicCacheBuilder from the tables named in an IDynCacheSettings.
    /// </summary>
    public class WindowCache : DynDataCache, IDynGui
    {
        private readonly List<FlagCache> flags = new List<FlagCache>();
        private readonly bool drawTabs;

        public WindowCache(string name, bool drawTabs)
            : base(name, null, 0)
        {
            this.drawTabs = drawTabs;
        }

        public bool DrawTabs => drawTabs;

        public IList<FlagCache> Flags => flags;

        IList<IFlagDefinition> IDynGui.Flags => flags.Cast<IFlagDefinition>().ToList();

        public override IEnumerable<DynDataCache> Children => new List<DynDataCache>(flags);

        public override string Name
        {
            get { return Label; }
            set { Label = value; }
        }

        public void AddFlag(FlagCache flag)
        {
            flags.Add(flag);
        }

        /// <summary>
        /// A new, empty tab at the next free position, added to this window.
        /// </summary>
        public FlagCache CreateFlag()
        {
            return (FlagCache)CreateChild();
        }

        public FlagCache GetFlag(string flagNo)
        {
            return flags.FirstOrDefault(f => f.FlagNo == flagNo);
        }

        /// <summary>
        /// The tabs of one placement, in their order here; the flag objects are shared.
        /// </summary>
        public IList<FlagCache> GetFlagsWithPlacement(string placement)
        {
            return flags.Where(f => f.Placement == placement).ToList();
        }

        /// <summary>
        /// Null when the tab or the group is missing.
        /// </summary>
        public GroupCache GetGroup(string flagNo, string groupNo)
        {
            return GetFlag(flagNo)?.Groups.FirstOrDefault(g => g.GroupNo == groupNo);
        }

        public GroupElementCache GetGroupElement(string flagNo, string groupNo, string groupElementNo)
        {
            return GetGroup(flagNo, groupNo)?.GroupElements.FirstOrDefault(e => e.GroupElementNo == groupElementNo);
        }

        /// <summary>
        /// Resolves the element first, then its field by number; null if any level is missing.
        /// </summary>
        public FieldCache GetField(string flagNo, string groupNo, string groupElementNo, string fieldNo)
        {
            return GetGroupElement(flagNo, groupNo, groupElementNo)?.Fields.FirstOrDefault(f => f.FieldNo == fieldNo);
        }

        /// <summary>
        /// The field with this GUID (its IFD concept, which the IFC reader matches properties by); null if none has it.
        /// </summary>
        public FieldCache GetFieldByGuid(string guid)
        {
            return flags.SelectMany(f => f.Groups).SelectMany(g => g.GroupElements).SelectMany(e => e.Fields).FirstOrDefault(f => f.Guid == guid);
        }

        public void RemoveDeletedFlags()
        {
            flags.RemoveAll(f => f.IsDeleted);
        }

        public override void AppendChild(DynDataCache child)
        {
            var flag = (FlagCache)child;
            flag.Position = GetNextAvailablePosition();
            AddFlag(flag);
        }

        public override DynDataCache CopyCache(int copyIndex, EnableDisableManager manager)
        {
            // A window is the root of the tree and is never copied.
            throw new NotSupportedException();
        }

        public override void CopyFrom(DynDataCache copyFrom, EnableDisableManager manager)
        {
            throw new NotSupportedException();
        }

        public override DynDataCache CreateChild()
        {
            var flag = new FlagCache(this, null, null, true, GetNextAvailablePosition(), null) { IsNew = true };
            AddFlag(flag);
            return flag;
        }

        public override void PrintContent()
        {
            foreach (var flag in flags)
            {
                flag.PrintContent();
            }
        }

        public override void RemoveChild(DynDataCache child)
        {
            flags.RemoveAll(f => f == child);
        }

        public override void SetNewParent(DynDataCache newParent, EnableDisableManager manager)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Orders the tabs by position, then by tab number.
        /// </summary>
        public override void SortChildren()
        {
            flags.Sort((f1, f2) =>
            {
                int result = f1.Position.CompareTo(f2.Position);
                return result != 0 ? result : string.Compare(f1.FlagNo, f2.FlagNo, StringComparison.Ordinal);
            });
        }
    }
}
