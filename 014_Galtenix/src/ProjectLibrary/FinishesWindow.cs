/*
 * Hosts the finishes view for one room or room template in a child window, and ties it to a list
 * window so the user can browse with next and previous. Init picks room or template services by
 * mode and rebinds them on the shared Ninject kernel, together with the list type. The constructor
 * resolves the ViewModel only after that. SetListWindow chooses a container by the list window's
 * class, and GoNext and GoPrev step through it. After every load or step, both commands re-query
 * CanExecute. FillDataSavingFirst loads the room id into the view model and builds the caption.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using Ninject;
using SYVARO.Configuration;
using SYVARO.Finishes;
using SYVARO.Finishes.Copy;
using SYVARO.Finishes.Reports;
using SYVARO.Finishes.SelectRoomTemplate;
using Frontend.WPF.Dialogs;
using Window = Vulcan.VO.Window;

namespace ProjectLibrary
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class FinishesWindow : WpfChildWindow, ICanSelectOccurrence
    {
        /// <summary>
        /// Stays null until SetListWindow runs. CanGoNext and CanGoPrev test it with Empty first,
        /// so both commands report false instead of dereferencing it.
        /// </summary>
        protected NextPrevContainer   oContainer;
        protected ViewModel  oViewModel;
        protected Domain.EquipmentListType    oListType;
        protected FinishesWindowMode oMode;

        public virtual Domain.EquipmentListType ListType
        {
            get
            {
                Domain.EquipmentListType result = oListType;

                return result;
            }
        }

        public virtual bool CanGoNext(object o)
        {
            int hasContainer = VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oContainer)) ? 0 : 1;

            return hasContainer != 0 && this.oContainer.CanGoNext();
        }

        /// <summary>
        /// Must run after oListType is assigned, because the report managers and the
        /// EquipmentListType binding both read it. The constructor assigns it just before calling
        /// here.
        /// </summary>
        private void Init(FinishesWindowMode mode)
        {
            IKernel k = ContainerCreator.Kernel;
            oMode = mode;

            IRooms rooms;
            IRoomOccurrences roomOccurrences;
            IRoomEquipmentTypes roomEquipmentTypes;
            IReportManager reportManager;
            ICopyItemsFrom copyItemsFrom;
            ICopyItemsTo copyItemsTo;

            // StandardRoom and Template share the template repositories and have no room equipment
            // types. They differ only in the quoted code passed to the report manager. Every other
            // mode uses the room services.
            if (mode == FinishesWindowMode.StandardRoom || mode == FinishesWindowMode.Template)
            {
                rooms = k.Get<Templates>();
                roomOccurrences = k.Get<RoomTemplateOccurrences>();
                roomEquipmentTypes = new NullRoomEquipmentTypes();
                reportManager = mode == FinishesWindowMode.StandardRoom ? new OccurrencesInRoomReportManager(this.oListType.Id, "'31'", k.Get<Desktop.Common.Reports.IReportGenerator>()) : new OccurrencesInRoomReportManager(oListType.Id, "'46'", k.Get<Desktop.Common.Reports.IReportGenerator>());
                
                k.Rebind<IRoomTemplatesWithItemList>().ToConstant(new RoomTemplatesWithItemList());
                copyItemsFrom = k.Get<CopyItemsFromRoomTemplate>();
                copyItemsTo = k.Get<CopyItemsToRoomTemplates>();
            }
            else
            {
                rooms = k.Get<Rooms>();
                roomOccurrences = k.Get<RoomOccurrences>();
                roomEquipmentTypes = k.Get<RoomEquipmentTypes>();
                reportManager = new OccurrencesInRoomReportManager(this.oListType.Id, "'25'", k.Get<Desktop.Common.Reports.IReportGenerator>());
                copyItemsFrom = k.Get<CopyItemsFromRoom>();
                copyItemsTo = k.Get<CopyItemsToRooms>();
            }

            // Rebind replaces any earlier binding on the shared kernel, so these constants also
            // serve any later resolution of the same interfaces.
            k.Rebind<IRooms>().ToConstant(rooms);
            k.Rebind<IRoomOccurrences>().ToConstant(roomOccurrences);
            k.Rebind<IRoomEquipmentTypes>().ToConstant(roomEquipmentTypes);
            k.Rebind<Domain.EquipmentListType>().ToConstant(oListType);
            k.Rebind<IDialogService>().ToConstant(DialogServiceBase.CommonDialogService);
            k.Rebind<IReportManager>().ToConstant(reportManager);
            k.Rebind<ICopyItemsTo>().ToConstant(copyItemsTo);
            k.Rebind<ICopyItemsFrom>().ToConstant(copyItemsFrom);
        }

        /// <summary>
        /// VO's Init(owner, mode, list type): binds this window's services (Init), then hosts 062's
        /// finishes view with its view model, whose next/previous commands move through the list
        /// window's container, as the item dialog's opener (ArticleManagerOpenArticle) does.
        /// </summary>
        public FinishesWindow(Window oOwner, FinishesWindowMode mode, Domain.EquipmentListType oListType)
            : base(oOwner, __Usual.op_Implicit(new SYVARO.Finishes.View.View()))
        {
            this.oListType = oListType;
            this.Init(mode);
            // Resolved after Init, so the kernel already holds this window's rebound constants
            // when the view model is built.
            this.oViewModel = ContainerCreator.Kernel.Get<ViewModel>();
            // At this point oContainer is still null, so both commands start out unable to execute
            // until a list window is attached and CanExecuteChanged is raised again.
            this.oViewModel.GoNextCommand = new Frontend.Infrastructure.Commands.DelegateCommand(this.GoNext, this.CanGoNext);
            this.oViewModel.GoPrevCommand = new Frontend.Infrastructure.Commands.DelegateCommand(this.GoPrev, this.CanGoPrev);
            this.WpfUserControl.DataContext = this.oViewModel;
        }

        public FinishesWindow(Window oOwner, FinishesWindowMode mode, Domain.EquipmentListType oListType, AbstractRoom oRoom, ListWindowCommon oListWindow)
            : this(oOwner, mode, oListType)
        {
            this.Size = new Dimension(650, 485);

            // FillDataSavingFirst raises CanExecuteChanged while oContainer is still null. The two
            // raises below repeat it once SetListWindow has attached the container.
            FillDataSavingFirst(__Usual.op_Implicit(oRoom));
            this.SetListWindow(oListWindow);
            Library.Functions.CenterWin(this);
            oViewModel.GoNextCommand.RaiseCanExecuteChanged();
            oViewModel.GoPrevCommand.RaiseCanExecuteChanged();
        }

        public virtual void SetListWindow(ListWindowCommon oWin)
        {
            // DBRECORDLISTWINDOW2 is tested first. A window that matches neither name gets the
            // plain NextPrevContainer.
            if (VulcanRTFuncs.Functions.IsInstanceOf(oWin, "DBRECORDLISTWINDOW2"))
            {
                this.oContainer = new DBRecord2NextPrevContainer(this);
            }
            else if (VulcanRTFuncs.Functions.IsInstanceOf(oWin, "DBRECORDLISTWINDOW"))
            {
                this.oContainer = new DBRecordNextPrevContainer(this);
            }
            else
            {
                this.oContainer = new NextPrevContainer(this);
            }

            this.oContainer.ListWindow = oWin;
        }

        public virtual FinishesWindowMode Mode
        {
            get
            {
                FinishesWindowMode result = oMode;

                return result;
            }
        }

        public virtual void SelectOccurrence(int nArticleId, int nOccurrenceId)
        {
            // The article id is not used; only the occurrence id reaches the view model.
            this.oViewModel.SelectOccurrence(nOccurrenceId);
        }

        public virtual void GoNext(object o)
        {
            this.oContainer.GoNext();
            oViewModel.GoNextCommand.RaiseCanExecuteChanged();
            oViewModel.GoPrevCommand.RaiseCanExecuteChanged();
        }

        public virtual void SelectOccurrences(Article oArticle)
        {
            this.oViewModel.SelectOccurrences(oArticle.ID);
        }

        public virtual void GoPrev(object o)
        {
            this.oContainer.GoPrev();
            oViewModel.GoNextCommand.RaiseCanExecuteChanged();
            oViewModel.GoPrevCommand.RaiseCanExecuteChanged();
        }

        public virtual bool CanGoPrev(object o)
        {
            int hasContainer = VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oContainer)) ? 0 : 1;

            return hasContainer != 0 && this.oContainer.CanGoPrev();
        }

        public virtual bool CheckListItemDesc(ListItemDesc oLID)
        {
            // A room descriptor passes if it skips checks, or if its Room is a ROOM with a
            // positive equipment type for this list. If its Room is anything else, it falls
            // through to false. Other descriptors decide through IncludeItem(2).
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLID), "ROOMLISTITEMDESC"))
            {
                RoomlistItemDesc roomDesc = (RoomlistItemDesc)oLID;
                if (roomDesc.SkipChecksOnValidity)
                {
                    return true;
                }
                else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(roomDesc.Room), "ROOM"))
                {
                    Room room = roomDesc.Room;

                    return room.EquipmentTypeFor(this.oListType) > 0;
                }
            }
            else
            {
                return oLID.IncludeItem(2);
            }
            return false;
        }

        public virtual bool FillDataSavingFirst(__Usual xin)
        {
            // nRoomId stays 0 when the input is not a number, an AbstractRoom, or an IfcSpace with
            // a room. Load(0) still runs and the caption is left as it was. A plain number also
            // sets only the id, not the caption.
            int nRoomId = 0;
            AbstractRoom room = null;
            if (VulcanRTFuncs.Functions.IsNumeric(xin))
            {
                nRoomId = (int) xin;
            }
            else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xin), "ABSTRACTROOM"))
            {
                nRoomId = (int) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(xin), "Id");
                room = (AbstractRoom)__Usual.ToObject(xin);
            }
            else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xin), "IFCSPACE"))
            {
                IfcSpace ifcSpace = (IfcSpace)__Usual.ToObject(xin);

                if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(ifcSpace.Room))==false)
                {
                    room = ifcSpace.Room;
                    nRoomId = (int) ifcSpace.Room.ID;
                }
            }

            oViewModel.Load(nRoomId);

            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(room))==false)
            {
                // For a ROOM with list name Floors, function number 2.01, architect number A7 and
                // full name Office, the caption is "Floors - 2.01 (A7) - Office". The bracketed
                // part is dropped when the architect number is empty. Any other AbstractRoom is
                // cast to StandardRoom and captioned with the language prefix.
                if (VulcanRTFuncs.Functions.IsInstanceOf(room, "ROOM"))
                {
                    Room rm = (Room)room;

                    this.Caption = this.oListType.Name + " - " + rm.RoomFunctionNumber + (VulcanRTFuncs.Functions.Empty(rm.ArcitectNumber)==false ? " (" + rm.ArcitectNumber + ")" : "") + " - " + rm.FullName;
                }
                else
                {
                    StandardRoom rm = (StandardRoom)room;

                    this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_STANDARD_ROOM") + " - " + this.oListType.Name + " - " + rm.RoomFunctionNumber + " - " + rm.Name;
                }
            }

            oViewModel.GoNextCommand.RaiseCanExecuteChanged();
            oViewModel.GoPrevCommand.RaiseCanExecuteChanged();

            // Returns true on every path, including when no input form was recognised.
            return true;
        }
    }
}
