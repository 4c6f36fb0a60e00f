using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.WPF.ViewModel;
using Library;
using Torvoza.Galtenix.Classes;
using Torvoza.RoomClient;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Presentation;

namespace renraVo
{
    /// <summary>
    /// This is the bold summary row at the top of the grid. Its values are the totals of all the
    /// zone rows shown with it.
    /// </summary>
    public class ZoneTypeViewModel : LevelItemAreaViewModel
    {
        // --- Member variables
        private ZoneType oZoneType;

        /// <summary>
        /// Constructor
        /// </summary>
        public ZoneTypeViewModel(ZoneTypeDetailViewModel oZoneTypeDetailVM) : base(oZoneTypeDetailVM)
        {
            // The zone type is read from the parent, so the parent's SelectedZoneType must be set
            // before this row is built.
            oZoneType = oZoneTypeDetailVM.SelectedZoneType;
            nFontSize = 13;
            oFontWeight = System.Windows.FontWeights.Bold;
        } // Constructor

        #region --- Properties

        /// <summary>
        /// The summary row has no classification of its own. Writes to this property are ignored
        /// and the column is hidden.
        /// </summary>
        public virtual string ClassificationReference { get { return string.Empty; } set { /* Do nothing */ } }

        #endregion

        #region --- Public methods
        /// <summary>
        /// Adds every non-summary row into this row's fields. For example, zones with designed net
        /// areas of 40.5 and 20 give a summary of 60.5.
        /// </summary>
        public virtual void SumData()
        {
            // LevelItemVMs is the parent's full list, which includes this row; it is skipped below
            // so that it is not added to itself.
            List<LevelItemAreaViewModel> oLevelItems = oMainAreaVM.LevelItemVMs;
            foreach (LevelItemAreaViewModel oLevelItemVM in oLevelItems)
            {
                if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLevelItemVM), "ZONETYPEVIEWMODEL"))
                    continue;

                nBimArea += oLevelItemVM.BimArea;
                nDesignedNetArea += oLevelItemVM.DesignedNetArea;
                nIfcSpaceCount += oLevelItemVM.IfcSpaceCount;
                nProgrammedNetArea += oLevelItemVM.ProgrammedNetArea;
                nProgrammedGrossArea += oLevelItemVM.ProgrammedGrossArea;
                nRoomCount += oLevelItemVM.RoomCount;
                nStdRoomCount += oLevelItemVM.StandardRoomCount;
            } // i

            OnPropertyChanged("BimArea");
            OnPropertyChanged("DesignedNetArea");
            OnPropertyChanged("IfcSpaceCount");
            OnPropertyChanged("ProgrammedNetArea");
            OnPropertyChanged("ProgrammedGrossArea");
            OnPropertyChanged("RoomCount");
        } // SumData

        public virtual System.Windows.Visibility ClassificationReferenceVisibility { get { return System.Windows.Visibility.Hidden; } }


        public override string Label { get { return oZoneType.Name; } }

        public override LevelItem Level { get { return oZoneType; } }
        #endregion
    } // ZoneTypeViewModel
}
