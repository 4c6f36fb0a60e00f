/*
 * Maps room-related report command names to dialog commands. The constructor fills a
 * name-to-delegate map, and CreateCommand looks a name up and invokes its delegate. That delegate
 * asks the injected command factory for one command type. ReportCommandFactory consults this class
 * after the article factory and before its own names.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;

namespace Desktop.Reports.Commands
{
    public class RoomReportCommandFactory : IReportCommandFactory
    {
        private readonly ICommandFactory commandFactory;
        private readonly Dictionary<string, Func<IDialogCommandBase>> stringToCommandMap;

        public RoomReportCommandFactory(ICommandFactory commandFactory)
        {
            this.commandFactory = commandFactory;
            // The map holds 17 names, matched case-sensitively: 'ChooseRfpView' and
            // 'ChooseRFPFlag' differ in casing and must be passed exactly as written. Several keys
            // differ from the names of their helpers and commands; 'ChooseZones', for example,
            // creates ChooseRoomGroupCommand and 'ChooseZoneType' creates
            // ChooseRoomGroupTypeCommand.
            stringToCommandMap = new Dictionary<string, Func<IDialogCommandBase>>
            {
                {"ChooseEquipmentList", () => CreateChooseItemListCommand()},
                {"ChooseEquipmentStandardRooms", () => CreateChooseItemListTemplateCommand()},
                {"ChooseFPFlag", () => CreateChooseFunctionProgramFlagCommand()},
                {"ChooseRFPSpesefication", () => CreateChooseRoomDataCommand()},
                {"ChooseRFPFlag", () => CreateChooseRoomDataFlagCommand()},
                {"ChooseRFPStandardRooms", () => CreateChooseRoomDataTemplateCommand()},
                {"ChooseRfpView", () => CreateChooseRoomDataViewFilterCommand()},
                {"ChooseRoomFunctionStructureDepth", () => CreateChooseRoomFunctionStructureLevelCommand()},
                {"ChooseRoomItemFuncNos", () => CreateChooseRoomCommand()},
                {"ChooseRoomClassification", () => CreateRoomClassificationCommand()},
                {"ChooseRoomItemWithEquipmentFuncNos", () => CreateChooseRoomWithItemListCommand()},
                {"ChooseRoomItemWithRFPFuncNos", () => ChooseRoomFunctionNumberCommand()},
                {"ChooseRoomLevel", () => CreateChooseRoomLevelCommand()},
                {"ChooseStandardRooms", () => CreateChooseRoomTemplateCommand()},
                {"ChooseStandardRoomsWithRFPTemplate", () => CreateChooseRoomTemplateWithRoomWithRoomDataTemplateCommand()},
                {"ChooseZones", () => CreateChooseRoomGroupCommand()},
                {"ChooseZoneType", () => CreateChooseRoomGroupTypeCommand()}
            };
        }

        public IDialogCommandBase CreateCommand(string commandName)
        {
            // Unknown names return null so the caller can try other sources. A null name makes
            // Dictionary.ContainsKey throw ArgumentNullException.
            return stringToCommandMap.ContainsKey(commandName)
                ? stringToCommandMap[commandName].Invoke()
                : null;
        }

        /// <summary>
        /// Used for 'ChooseEquipmentList'; it creates ChooseEquipmentListTypeCommand.
        /// </summary>
        private IDialogCommandBase CreateChooseItemListCommand()
        {
            return commandFactory.Create<ChooseEquipmentListTypeCommand>();
        }

        /// <summary>
        /// Used for 'ChooseEquipmentStandardRooms'.
        /// </summary>
        private IDialogCommandBase CreateChooseItemListTemplateCommand()
        {
            return commandFactory.Create<ChooseEquipmentListTemplateCommand>();
        }

        /// <summary>
        /// Used for 'ChooseFPFlag'.
        /// </summary>
        private IDialogCommandBase CreateChooseFunctionProgramFlagCommand()
        {
            return commandFactory.Create<ChooseFunctionProgramFlagCommand>();
        }

        /// <summary>
        /// Used for 'ChooseRFPSpesefication'.
        /// </summary>
        private IDialogCommandBase CreateChooseRoomDataCommand()
        {
            return commandFactory.Create<ChooseRoomDataCommand>();
        }

        private IDialogCommandBase CreateChooseRoomDataFlagCommand()
        {
            return commandFactory.Create<ChooseRoomDataFlagCommand>();
        }

        private IDialogCommandBase CreateChooseRoomDataTemplateCommand()
        {
            return commandFactory.Create<ChooseRoomDataTemplateCommand>();
        }

        private IDialogCommandBase CreateChooseRoomDataViewFilterCommand()
        {
            return commandFactory.Create<ChooseRoomDataViewFilterCommand>();
        }

        /// <summary>
        /// Used for 'ChooseRoomFunctionStructureDepth'.
        /// </summary>
        private IDialogCommandBase CreateChooseRoomFunctionStructureLevelCommand()
        {
            return commandFactory.Create<ChooseRoomFunctionStructureLevelCommand>();
        }

        /// <summary>
        /// Used for 'ChooseRoomItemFuncNos'.
        /// </summary>
        private IDialogCommandBase CreateChooseRoomCommand()
        {
            return commandFactory.Create<ChooseRoomCommand>();
        }

        private IDialogCommandBase CreateRoomClassificationCommand()
        {
            return commandFactory.Create<ChooseRoomClassificationCommand>();
        }

        /// <summary>
        /// Used for 'ChooseRoomItemWithEquipmentFuncNos'.
        /// </summary>
        private IDialogCommandBase CreateChooseRoomWithItemListCommand()
        {
            return commandFactory.Create<ChooseRoomWithItemListCommand>();
        }

        /// <summary>
        /// Used for 'ChooseRoomItemWithRFPFuncNos'. Its name lacks the Create prefix, but like the
        /// others it creates a command, here ChooseRoomWithRoomDataCommand.
        /// </summary>
        private IDialogCommandBase ChooseRoomFunctionNumberCommand()
        {
            return commandFactory.Create<ChooseRoomWithRoomDataCommand>();
        }

        private IDialogCommandBase CreateChooseRoomLevelCommand()
        {
            return commandFactory.Create<ChooseRoomLevelCommand>();
        }

        /// <summary>
        /// Used for 'ChooseStandardRooms'.
        /// </summary>
        private IDialogCommandBase CreateChooseRoomTemplateCommand()
        {
            return commandFactory.Create<ChooseRoomTemplateCommand>();
        }

        /// <summary>
        /// Used for 'ChooseStandardRoomsWithRFPTemplate'.
        /// </summary>
        private IDialogCommandBase CreateChooseRoomTemplateWithRoomWithRoomDataTemplateCommand()
        {
            return commandFactory.Create<ChooseRoomTemplateWithRoomWithRoomDataTemplateCommand>();
        }

        private IDialogCommandBase CreateChooseRoomGroupCommand()
        {
            return commandFactory.Create<ChooseRoomGroupCommand>();
        }

        private IDialogCommandBase CreateChooseRoomGroupTypeCommand()
        {
            return commandFactory.Create<ChooseRoomGroupTypeCommand>();
        }
    }
}
