using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Keeps the area figures (GrossNetAreaData) of one loaded room level tree, by level id; the
    /// top item (the project) has id 0. Used by the room level area window (021 RoomLevelAreaViewModel)
    /// and the graphical function planner (042 MainViewModel).
    /// </summary>
    public class GrossNetAreaManager
    {
        private readonly Dictionary<int, GrossNetAreaData> oAreaData = new Dictionary<int, GrossNetAreaData>();

        private GrossNetAreaData oTopData;

        /// <summary>
        /// Builds the area data of the tree below oTopItem (its levels as they hang in ChildrenArray);
        /// earlier data is dropped. The figures are computed by ComputeAreaData on the top data.
        /// </summary>
        public virtual void Load(AbstractRoomLevel oTopItem)
        {
            this.oAreaData.Clear();
            this.oTopData = this.Add(oTopItem, null);
        }

        /// <summary>
        /// The area data of a level, or null when the level is not in the loaded tree.
        /// </summary>
        public virtual GrossNetAreaData GetAreaData(int nLevelId)
        {
            GrossNetAreaData oData;
            return this.oAreaData.TryGetValue(nLevelId, out oData) ? oData : null;
        }

        /// <summary>
        /// A level just created under a loaded level (or under the top item) gets its data, and the
        /// sums above it are computed again.
        /// </summary>
        public virtual GrossNetAreaData CreateAreaData(RoomLevel oLevel)
        {
            GrossNetAreaData oParent = oLevel.Parent == null ? this.oTopData : this.GetAreaData(oLevel.Parent.ID);
            GrossNetAreaData oData = this.Add(oLevel, oParent ?? this.oTopData);
            this.Recompute();
            return oData;
        }

        /// <summary>
        /// A deleted level leaves the tree with its sublevels; the sums above it are computed again.
        /// </summary>
        public virtual void RemoveAreaData(RoomLevel oLevel)
        {
            GrossNetAreaData oData = this.GetAreaData(oLevel.ID);
            if (oData == null)
            {
                return;
            }
            if (oData.Parent != null)
            {
                oData.Parent.Children.Remove(oData);
            }
            this.Forget(oData);
            this.Recompute();
        }

        /// <summary>
        /// Computes the whole tree again from the top (a change on one level moves every sum above it).
        /// </summary>
        internal virtual void Recompute()
        {
            if (this.oTopData != null)
            {
                this.oTopData.ComputeAreaData();
            }
        }

        private GrossNetAreaData Add(AbstractRoomLevel oLevel, GrossNetAreaData oParent)
        {
            GrossNetAreaData oData = new GrossNetAreaData(this, oLevel, oParent);
            this.oAreaData[oLevel.ID] = oData;
            if (oParent != null)
            {
                oParent.Children.Add(oData);
            }
            LevelItem[] aChildren = oLevel.ChildrenArray;
            if (aChildren != null)
            {
                foreach (LevelItem oChild in aChildren)
                {
                    if (oChild is RoomLevel)
                    {
                        this.Add((RoomLevel)oChild, oData);
                    }
                }
            }
            oData.TakeRoomsFromLoadedSums();
            return oData;
        }

        private void Forget(GrossNetAreaData oData)
        {
            this.oAreaData.Remove(oData.Level.ID);
            foreach (GrossNetAreaData oChild in oData.Children)
            {
                this.Forget(oChild);
            }
        }
    }
}
