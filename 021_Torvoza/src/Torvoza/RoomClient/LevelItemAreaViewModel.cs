/*
 * Serves as the base view model for one level item's area figures. Callers or derived classes set
 * the raw areas and counts, and the getters derive differences and gross/net factors from them.
 * Each area setter raises change notifications for the derived values that read it, so bound views
 * refresh together. Color tracks edits in a change flag, and IsSelected reports every assignment
 * to the main area view model. Save and Reload do nothing here, so derived classes must supply
 * persistence and refresh.
 */
using System;
using System.Windows;

using Frontend.Infrastructure;
using Frontend.WPF.ViewModel;
using Infrastructure.Exceptions;
using System.Drawing;

namespace Torvoza.RoomClient
{
	public abstract class LevelItemAreaViewModel: ViewModelBase
	{
		/// <summary>
		/// Notified on every IsSelected assignment, so it must be non-null before selection is
		/// used.
		/// </summary>
		protected IMainAreaViewModel oMainAreaVM;
        /// <summary>
        /// Held as a string, such as the default "#FFFFFFFF", that GetSystemDrawingColor passes to
        /// ColorConverter.
        /// </summary>
        protected string				cColor = "#FFFFFFFF";
        /// <summary>
        /// Set only by the Color setter in this class; nothing here clears it again.
        /// </summary>
        protected bool					lHasChanged;
		protected bool					lIsSelected;
		protected static int			FONT_SIZE_DEFAULT = 10;
		protected static int			FONT_SIZE_MAX = 12;
        /// <summary>
        /// FontSize and FontWeight only read these fields, and nothing in this class assigns them,
        /// so they keep their default values unless a derived class sets them.
        /// </summary>
        protected int                   nFontSize;
        protected int                   nIfcSpaceCount;
        protected int                   nRoomCount;
        protected int                   nStdRoomCount;
        protected FontWeight			oFontWeight;
		
		/// <summary>
		/// The backing fields for the area properties; the derived differences and factors are
		/// computed from the properties on each read, not stored.
		/// </summary>
		protected decimal				nBimArea;
		protected decimal				nDesignedGrossArea;
		protected decimal				nDesignedNetArea;
		protected decimal				nFunctionPlannerGrossArea;
		protected decimal				nProgrammedGrossArea;
		protected decimal				nProgrammedGrossNetFactor;
		protected decimal				nProgrammedNetArea;
		
		public abstract string Label { get; }
		
      	public abstract Torvoza.Galtenix.Classes.LevelItem Level { get; }

        public LevelItemAreaViewModel(IMainAreaViewModel oMainAreaVM)
        {
            this.oMainAreaVM = oMainAreaVM;
            this.lHasChanged = false;
        }
		
		/// <summary>
		/// Parses Color again on every call, so a string ColorConverter cannot parse makes this
		/// throw.
		/// </summary>
		public virtual System.Drawing.Color GetSystemDrawingColor()
		{
			System.Drawing.ColorConverter c = new System.Drawing.ColorConverter();
			return (System.Drawing.Color)c.ConvertFromString(this.Color);
		}

		public virtual string Color 
		{
            get { return this.cColor; }
            set
            {
                // The comparison ignores case, so changing "#ffffffff" to "#FFFFFFFF" sets no flag
                // and raises no notification.
                if (String.Compare(this.cColor, value, true) != 0)
                {
                    this.cColor = value;
                    this.lHasChanged = true;
                    OnPropertyChanged("Color");
                }
            }
        }

        /// <summary>
        /// Does nothing here and leaves HasChanged as it was.
        /// </summary>
        public virtual void Save()
        {
        }

        public virtual int FontSize { get { return this.nFontSize; } }
        public virtual FontWeight FontWeight { get { return this.oFontWeight; } }
        public virtual bool IsSelected
        {
            get { return this.lIsSelected; }
            // Raises the notification and calls the main area view model even when the new value
            // equals the old one.
            set
            {
                this.lIsSelected = value;
                OnPropertyChanged("IsSelected");
                oMainAreaVM.HandleSelectedLevelItemsChanged();
            }
        }
        public virtual bool HasChanged { get { return this.lHasChanged; } }

        public virtual int IfcSpaceCount
        {
            set
            {
                this.nIfcSpaceCount = value;
            }
            get { return this.nIfcSpaceCount; }
        }

        public virtual decimal ProgrammedGrossNetFactor
        {
            get { return this.nProgrammedGrossNetFactor; }
        }

        public virtual int RoomCount
        {
            set
            {
                this.nRoomCount = value;
                OnPropertyChanged("RoomCount");
            }
            get { return this.nRoomCount; }
        }

        public virtual decimal FunctionPlannerGrossArea
        {
            get { return this.nFunctionPlannerGrossArea; }
        }

        public virtual int StandardRoomCount
        {
            set
            {
                this.nStdRoomCount = value;
                OnPropertyChanged("StandardRoomCount");
            }
            get { return this.nStdRoomCount; }
        }

        public virtual decimal BimArea
        {
            set
            {
                this.nBimArea = value;
                OnPropertyChanged("BimArea");
                OnPropertyChanged("DiffBimProgrammedNetArea");
            }
            get { return this.nBimArea; }
        }

        public virtual decimal DesignedGrossArea
        {
            set
            {
                this.nDesignedGrossArea = value;
                OnPropertyChanged("DesignedGrossArea");
                OnPropertyChanged("DesignedGrossNetFactor");
                OnPropertyChanged("DiffDesignedGrossProgrammedGrossArea");
            }
            get { return this.nDesignedGrossArea; }
        }

        /// <summary>
        /// For example, gross 120 and net 100 give 1.20; a net area of 0 gives 0 instead of
        /// dividing by zero.
        /// </summary>
        public virtual decimal DesignedGrossNetFactor
        {
            get
            {
                if (this.DesignedNetArea == 0)
                    return 0;

                return Math.Round(this.DesignedGrossArea / this.DesignedNetArea, 2);
            }
        }

        public virtual decimal FunctionPlannerNetArea
        {
            // Always 0 at this level, and no setter exists.
            get { return 0; }
        }

        public virtual decimal DesignedNetArea
        {
            set
            {
                this.nDesignedNetArea = value;
                OnPropertyChanged("DesignedNetArea");
                OnPropertyChanged("DesignedGrossNetFactor");
                OnPropertyChanged("DiffDesignedNetProgrammedNetArea");
            }
            get { return this.nDesignedNetArea; }
        }

        /// <summary>
        /// For example, BimArea 95 and ProgrammedNetArea 100 give -5; the BimArea and
        /// ProgrammedNetArea setters both raise a notification for it.
        /// </summary>
        public virtual decimal DiffBimProgrammedNetArea
        {
            get
            {
                return this.BimArea - this.ProgrammedNetArea;
            }
        }
        public virtual decimal DiffDesignedGrossProgrammedGrossArea
        {
            get
            {
                return this.DesignedGrossArea - this.ProgrammedGrossArea;
            }
        }
        public virtual decimal DiffDesignedNetProgrammedNetArea
        {
            get
            {
                return this.DesignedNetArea - this.ProgrammedNetArea;
            }
        }

        /// <summary>
        /// For example, a function planner gross area of 130 over a programmed net area of 100
        /// gives 1.30. Only the ProgrammedNetArea setter raises a notification for it, because
        /// FunctionPlannerGrossArea has no setter here.
        /// </summary>
        public virtual decimal FunctionPlannerGrossNetFactor
        {
            get
            {
                if (this.ProgrammedNetArea == 0)
                    return 0;

                return Math.Round(this.FunctionPlannerGrossArea / this.ProgrammedNetArea, 2);
            }
        }

        public virtual decimal ProgrammedGrossArea
        {
            set
            {
                this.nProgrammedGrossArea = value;
                // The difference is computed from this area, so it is refreshed here as well.
                OnPropertyChanged("ProgrammedGrossArea");
                OnPropertyChanged("DiffDesignedGrossProgrammedGrossArea");
            }
            get { return this.nProgrammedGrossArea; }
        }

        public virtual decimal ProgrammedNetArea
        {
            set
            {
                this.nProgrammedNetArea = value;
                // The differences that use the programmed net area, and
                // FunctionPlannerGrossNetFactor, are refreshed by this setter as well.
                OnPropertyChanged("ProgrammedNetArea");
                OnPropertyChanged("DiffBimProgrammedNetArea");
                OnPropertyChanged("DiffDesignedNetProgrammedNetArea");
                OnPropertyChanged("FunctionPlannerGrossNetFactor");
            }
            get { return this.nProgrammedNetArea; }
        }
		
		/// <summary>
		/// Does nothing here; derived classes override it to refresh their values.
		/// </summary>
		public virtual void Reload()
		{
		}
	}
}
