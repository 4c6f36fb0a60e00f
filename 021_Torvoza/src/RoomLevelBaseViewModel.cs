/*
 * Base for room level rows whose area figures come from a shared GrossNetAreaData object. The
 * designed and programmed values are sealed pass-throughs. The function planner values stay
 * overridable, so a derived row can supply its own sums. Derived classes hook
 * AreaDataPropertyChanged to the area data's PropertyChanged event in their constructors. They
 * also supply Level, which RoomCount reads. The constructor sets the font size to the maximum and
 * the weight to bold.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.RoomClient;

public abstract class RoomLevelBaseViewModel : LevelItemAreaViewModel {
    protected GrossNetAreaData oAreaData;

    public RoomLevelBaseViewModel(RoomLevelAreaViewModel oRoomLevelAreaVM, GrossNetAreaData oAreaData) : base(oRoomLevelAreaVM) {
        this.oAreaData = oAreaData;
        nFontSize = LevelItemAreaViewModel.FONT_SIZE_MAX;
        oFontWeight = System.Windows.FontWeights.Bold;
    }

    public sealed override decimal DesignedGrossArea {
        get { return oAreaData.DesignedGrossArea; }
    }

    public sealed override decimal DesignedGrossNetFactor {
        get { return oAreaData.DesignedGrossNetFactor; }
    }

    /// <summary>
    /// Not sealed: the top item row returns its own summed value here instead.
    /// </summary>
    public override decimal FunctionPlannerNetArea {
        get { return oAreaData.FunctionPlannerNetArea; }
    }

    public sealed override decimal DesignedNetArea {
        get { return oAreaData.DesignedNetArea; }
    }

    public sealed override decimal ProgrammedGrossArea {
        get { return oAreaData.ProgrammedGrossArea; }
    }

    public override decimal FunctionPlannerGrossArea {
        get { return oAreaData.FunctionPlannerGrossArea; }
    }

    /// <summary>
    /// Returns the programmed net area, the same figure as ProgrammedNetArea.
    /// </summary>
    public virtual decimal NetArea {
        get { return oAreaData.ProgrammedNetArea; }
    }

    public override decimal FunctionPlannerGrossNetFactor {
        get { return oAreaData.FunctionPlannerGrossNetFactor; }
    }

    public sealed override decimal ProgrammedGrossNetFactor {
        get { return oAreaData.ProgrammedGrossNetFactor; }
    }

    public sealed override decimal ProgrammedNetArea {
        get { return oAreaData.ProgrammedNetArea; }
    }

    /// <summary>
    /// Reads the member count of whatever level item the derived class returns from Level.
    /// </summary>
    public sealed override int RoomCount {
        get { return Level.NoMembers; }
    }

    /// <summary>
    /// Forwards area-data changes under the same property names for binding. An area change also
    /// raises the differences that depend on it.
    /// Names not listed are ignored.
    /// </summary>
    protected virtual void AreaDataPropertyChanged(object oSender, System.ComponentModel.PropertyChangedEventArgs e) {
        // Names are compared exactly, with case.
        if (e.PropertyName == "DesignedGrossArea") {
            OnPropertyChanged("DesignedGrossArea");
            OnPropertyChanged("DiffDesignedGrossProgrammedGrossArea");
        } else if (e.PropertyName == "DesignedGrossNetFactor") {
            OnPropertyChanged("DesignedGrossNetFactor");
        } else if (e.PropertyName == "DesignedNetArea") {
            OnPropertyChanged("DesignedNetArea");
            OnPropertyChanged("DiffDesignedNetProgrammedNetArea");
        } else if (e.PropertyName == "FunctionPlannerGrossArea") {
            OnPropertyChanged("FunctionPlannerGrossArea");
        } else if (e.PropertyName == "FunctionPlannerGrossNetFactor") {
            OnPropertyChanged("FunctionPlannerGrossNetFactor");
        } else if (e.PropertyName == "FunctionPlannerNetArea") {
            OnPropertyChanged("FunctionPlannerNetArea");
        } else if (e.PropertyName == "ProgrammedGrossArea") {
            OnPropertyChanged("ProgrammedGrossArea");
            OnPropertyChanged("DiffDesignedGrossProgrammedGrossArea");
        } else if (e.PropertyName == "ProgrammedGrossNetFactor") {
            OnPropertyChanged("ProgrammedGrossNetFactor");
        } else if (e.PropertyName == "ProgrammedNetArea") {
            OnPropertyChanged("ProgrammedNetArea");
            OnPropertyChanged("DiffDesignedNetProgrammedNetArea");
            // Only a ProgrammedNetArea change raises DiffBimProgrammedNetArea; a DesignedNetArea
            // change does not.
            OnPropertyChanged("DiffBimProgrammedNetArea");
        }
    }
}
