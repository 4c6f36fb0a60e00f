using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The gross/net area figures of one room level (or of the top item, the project) while they are
    /// edited in the room level area window and the function planner. Three groups:
    /// - programmed: the net area of the rooms (the level's own rooms plus its sublevels' programmed
    ///   areas; a level with no such area takes its planner net area), and the gross area, each
    ///   level's own rooms' net times the level's gross/net factor (gross_net_factor; 0 or 1 is "no
    ///   factor", as RoomLevelService counts it) plus its sublevels' programmed gross;
    /// - function planner: the level's planned gross and net areas (gross_area, net_area) and their
    ///   factor, planned gross over programmed net. Of gross and factor one is locked (held): when
    ///   the net area changes the locked one stays and the other follows; an edit of the unlocked
    ///   one moves the level's own planner net area (which sizes the level's node in the planner);
    /// - designed: the rooms' designed (actual) net area and the designed gross area, which a
    ///   level with sublevels takes from them (as compute_designed_gross_area) and a leaf holds itself.
    /// The editable values are kept here until Save writes them to the level (Reload takes them back).
    /// </summary>
    public class GrossNetAreaData : INotifyPropertyChanged
    {
        private static readonly string[] aComputedNames = new string[]
        {
            "DesignedGrossArea", "DesignedNetArea", "DesignedGrossNetFactor", "FunctionPlannerGrossArea", "FunctionPlannerNetArea",
            "FunctionPlannerGrossNetFactor", "ProgrammedGrossArea", "ProgrammedNetArea", "ProgrammedGrossNetFactor",
            "SumProgrammedGrossArea", "SumProgrammedNetArea"
        };

        private readonly GrossNetAreaManager oManager;
        private readonly AbstractRoomLevel oLevel;
        private readonly GrossNetAreaData oParent;
        private readonly List<GrossNetAreaData> aChildren = new List<GrossNetAreaData>();

        // The level's own values (saved to it).
        private decimal nDesignedGrossArea;
        private decimal nFunctionPlannerGrossArea;
        private decimal nFunctionPlannerNetArea;
        private decimal nProgrammedGrossNetFactor;

        // The rooms placed on the level itself (the loaded sums less its sublevels' sums).
        private decimal nOwnRoomsProgrammedNetArea;
        private decimal nOwnRoomsDesignedNetArea;
        private int nOwnRoomCount;

        private decimal nFunctionPlannerGrossNetFactor;
        private bool lLockFunctionPlannerGrossArea;
        private bool lLockFunctionPlannerGrossNetFactor = true;

        private decimal[] aComputed = new decimal[aComputedNames.Length];

        public event PropertyChangedEventHandler PropertyChanged;

        public GrossNetAreaData(GrossNetAreaManager oManager, AbstractRoomLevel oLevel, GrossNetAreaData oParent)
        {
            this.oManager = oManager;
            this.oLevel = oLevel;
            this.oParent = oParent;
            this.TakeValuesFromLevel();
        }

        internal AbstractRoomLevel Level => this.oLevel;

        internal GrossNetAreaData Parent => this.oParent;

        internal List<GrossNetAreaData> Children => this.aChildren;

        /// <summary>
        /// Sublevels or rooms of its own.
        /// </summary>
        public virtual bool HasChildren => this.aChildren.Count > 0 || this.nOwnRoomCount > 0;

        private RoomLevel RoomLevel => this.oLevel as RoomLevel;

        #region Programmed

        public virtual decimal SumProgrammedNetArea { get; private set; }

        public virtual decimal SumProgrammedGrossArea { get; private set; }

        public virtual decimal ProgrammedNetArea => this.SumProgrammedNetArea != 0M ? this.SumProgrammedNetArea : this.nFunctionPlannerNetArea;

        public virtual decimal ProgrammedGrossArea =>
            this.SumProgrammedNetArea != 0M ? this.SumProgrammedGrossArea : this.nFunctionPlannerNetArea * GrossNetAreaData.Factor(this.nProgrammedGrossNetFactor);

        /// <summary>
        /// The level's gross/net factor; the top item has none of its own and shows its gross over its net.
        /// </summary>
        public virtual decimal ProgrammedGrossNetFactor =>
            this.RoomLevel != null ? this.nProgrammedGrossNetFactor : GrossNetAreaData.Ratio(this.ProgrammedGrossArea, this.ProgrammedNetArea);

        public virtual void ChangeProgrammedGrossNetFactor(decimal nValue)
        {
            this.nProgrammedGrossNetFactor = nValue;
            this.oManager.Recompute();
        }

        #endregion

        #region Function planner

        public virtual decimal FunctionPlannerGrossArea => this.nFunctionPlannerGrossArea;

        public virtual decimal FunctionPlannerGrossNetFactor => this.nFunctionPlannerGrossNetFactor;

        /// <summary>
        /// The planned net area; setting it keeps the locked one of gross and factor.
        /// </summary>
        public virtual decimal FunctionPlannerNetArea
        {
            get => this.nFunctionPlannerNetArea;
            set
            {
                this.nFunctionPlannerNetArea = value;
                this.oManager.Recompute();
                this.FollowNetArea();
            }
        }

        private void MoveNetArea(decimal nValue)
        {
            this.nFunctionPlannerNetArea = nValue;
            this.oManager.Recompute();
            this.RaiseChanged();
        }

        public virtual void ChangeFunctionPlannerGrossArea(decimal nValue)
        {
            this.nFunctionPlannerGrossArea = nValue;
            if (this.lLockFunctionPlannerGrossNetFactor && this.nFunctionPlannerGrossNetFactor != 0M && this.SumProgrammedNetArea == 0M)
            {
                this.MoveNetArea(Math.Round(nValue / this.nFunctionPlannerGrossNetFactor, 2));
            }
            else
            {
                this.nFunctionPlannerGrossNetFactor = GrossNetAreaData.Ratio(nValue, this.ProgrammedNetArea);
                this.oManager.Recompute();
            }
        }

        public virtual void ChangeFunctionPlannerGrossNetFactor(decimal nValue)
        {
            this.nFunctionPlannerGrossNetFactor = nValue;
            if (this.lLockFunctionPlannerGrossArea && nValue != 0M && this.SumProgrammedNetArea == 0M)
            {
                this.MoveNetArea(Math.Round(this.nFunctionPlannerGrossArea / nValue, 2));
            }
            else
            {
                this.nFunctionPlannerGrossArea = Math.Round(this.ProgrammedNetArea * nValue, 2);
                this.oManager.Recompute();
            }
        }

        /// <summary>
        /// The planned gross area is held; its factor follows the net area. One of the two locks is
        /// always set: setting one clears the other.
        /// </summary>
        public virtual bool LockFunctionPlannerGrossArea
        {
            get => this.lLockFunctionPlannerGrossArea;
            set => this.SetLocks(value);
        }

        /// <summary>
        /// The planned factor is held; the gross area follows the net area (the default).
        /// </summary>
        public virtual bool LockFunctionPlannerGrossNetFactor
        {
            get => this.lLockFunctionPlannerGrossNetFactor;
            set => this.SetLocks(!value);
        }

        private void SetLocks(bool lLockGrossArea)
        {
            if (this.lLockFunctionPlannerGrossArea == lLockGrossArea)
            {
                return;
            }
            this.lLockFunctionPlannerGrossArea = lLockGrossArea;
            this.lLockFunctionPlannerGrossNetFactor = !lLockGrossArea;
            this.OnPropertyChanged("LockFunctionPlannerGrossArea");
            this.OnPropertyChanged("LockFunctionPlannerGrossNetFactor");
        }

        private void FollowNetArea()
        {
            if (this.lLockFunctionPlannerGrossArea)
            {
                this.nFunctionPlannerGrossNetFactor = GrossNetAreaData.Ratio(this.nFunctionPlannerGrossArea, this.ProgrammedNetArea);
            }
            else if (this.nFunctionPlannerGrossNetFactor != 0M)
            {
                this.nFunctionPlannerGrossArea = Math.Round(this.ProgrammedNetArea * this.nFunctionPlannerGrossNetFactor, 2);
            }
            this.RaiseChanged();
        }

        #endregion

        #region Designed

        public virtual decimal DesignedNetArea { get; private set; }

        public virtual decimal DesignedGrossArea { get; private set; }

        /// <summary>
        /// The level's own designed gross area (what it holds; a level with sublevels shows theirs).
        /// </summary>
        public virtual decimal DesignedGrossAreaNotComputed => this.nDesignedGrossArea;

        public virtual decimal DesignedGrossNetFactor => GrossNetAreaData.Ratio(this.DesignedGrossArea, this.DesignedNetArea);

        public virtual void ChangeDesignedGrossArea(decimal nValue)
        {
            this.nDesignedGrossArea = nValue;
            this.oManager.Recompute();
        }

        #endregion

        /// <summary>
        /// Computes the sums of this level's subtree (sublevels first) and raises the changed figures.
        /// </summary>
        public virtual void ComputeAreaData()
        {
            decimal nProgrammedNet = this.nOwnRoomsProgrammedNetArea;
            decimal nProgrammedGross = this.nOwnRoomsProgrammedNetArea * GrossNetAreaData.Factor(this.nProgrammedGrossNetFactor);
            decimal nDesignedNet = this.nOwnRoomsDesignedNetArea;
            decimal nDesignedGross = 0M;
            foreach (GrossNetAreaData oChild in this.aChildren)
            {
                oChild.ComputeAreaData();
                nProgrammedNet += oChild.ProgrammedNetArea;
                nProgrammedGross += oChild.ProgrammedGrossArea;
                nDesignedNet += oChild.DesignedNetArea;
                nDesignedGross += oChild.DesignedGrossArea;
            }
            this.SumProgrammedNetArea = nProgrammedNet;
            this.SumProgrammedGrossArea = nProgrammedGross;
            this.DesignedNetArea = nDesignedNet;
            this.DesignedGrossArea = this.aChildren.Count > 0 ? nDesignedGross : this.nDesignedGrossArea;
            this.RaiseChanged();
        }

        /// <summary>
        /// Writes the edited values to the level and saves it (the top item is no row: nothing to save).
        /// </summary>
        public virtual bool Save()
        {
            RoomLevel oRoomLevel = this.RoomLevel;
            if (oRoomLevel == null)
            {
                return false;
            }
            oRoomLevel.DesignedGrossArea = this.nDesignedGrossArea;
            oRoomLevel.FunctionPlannerGrossArea = this.nFunctionPlannerGrossArea;
            oRoomLevel.FunctionPlannerNetArea = this.nFunctionPlannerNetArea;
            oRoomLevel.ProgrammedGrossNetFactor = this.nProgrammedGrossNetFactor;
            return oRoomLevel.Save();
        }

        /// <summary>
        /// Drops the unsaved edits: the values are taken from the level again.
        /// </summary>
        public virtual void Reload()
        {
            this.TakeValuesFromLevel();
            this.oManager.Recompute();
        }

        private void TakeValuesFromLevel()
        {
            RoomLevel oRoomLevel = this.RoomLevel;
            if (oRoomLevel == null)
            {
                return;
            }
            this.nDesignedGrossArea = oRoomLevel.DesignedGrossArea;
            this.nFunctionPlannerGrossArea = oRoomLevel.FunctionPlannerGrossArea;
            this.nFunctionPlannerNetArea = oRoomLevel.FunctionPlannerNetArea;
            this.nProgrammedGrossNetFactor = oRoomLevel.ProgrammedGrossNetFactor;
            this.nFunctionPlannerGrossNetFactor = oRoomLevel.FunctionPlannerGrossNetFactor;
        }

        /// <summary>
        /// The loaded level sums (level_sqm_sum) cover the level's whole subtree; what its sublevels
        /// don't hold belongs to rooms placed on the level itself. Called once the sublevels' data exist.
        /// </summary>
        internal virtual void TakeRoomsFromLoadedSums()
        {
            RoomLevel oRoomLevel = this.RoomLevel;
            if (oRoomLevel == null)
            {
                return;
            }
            this.nOwnRoomsProgrammedNetArea = oRoomLevel.SumProgrammedNetArea;
            this.nOwnRoomsDesignedNetArea = oRoomLevel.DesignedNetArea;
            this.nOwnRoomCount = oRoomLevel.NoMembers;
            foreach (GrossNetAreaData oChild in this.aChildren)
            {
                RoomLevel oChildLevel = oChild.RoomLevel;
                this.nOwnRoomsProgrammedNetArea -= oChildLevel.SumProgrammedNetArea;
                this.nOwnRoomsDesignedNetArea -= oChildLevel.DesignedNetArea;
                this.nOwnRoomCount -= oChildLevel.NoMembers;
            }
        }

        private void RaiseChanged()
        {
            decimal[] aNow = new decimal[]
            {
                this.DesignedGrossArea, this.DesignedNetArea, this.DesignedGrossNetFactor, this.FunctionPlannerGrossArea, this.FunctionPlannerNetArea,
                this.FunctionPlannerGrossNetFactor, this.ProgrammedGrossArea, this.ProgrammedNetArea, this.ProgrammedGrossNetFactor,
                this.SumProgrammedGrossArea, this.SumProgrammedNetArea
            };
            decimal[] aBefore = this.aComputed;
            this.aComputed = aNow;
            for (int i = 0; i < aNow.Length; i++)
            {
                if (aNow[i] != aBefore[i])
                {
                    this.OnPropertyChanged(aComputedNames[i]);
                }
            }
        }

        protected virtual void OnPropertyChanged(string cName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(cName));
        }

        /// <summary>
        /// A factor of 0 is "no factor": gross equals net.
        /// </summary>
        private static decimal Factor(decimal nFactor) => nFactor == 0M ? 1M : nFactor;

        private static decimal Ratio(decimal nGross, decimal nNet) => nNet == 0M ? 0M : Math.Round(nGross / nNet, 2);
    }
}
