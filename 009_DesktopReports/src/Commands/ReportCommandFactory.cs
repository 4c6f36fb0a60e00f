/*
 * Resolves a report dialog command from its name. The article factory is asked first, then the
 * room factory, and only then this class's own map, so a name that an earlier factory resolves
 * hides any entry here. An unknown name gives null. Map values are delegates, so the command
 * factory creates a command only when its name is requested.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;

namespace Desktop.Reports.Commands
{
    public class ReportCommandFactory : IReportCommandFactory
    {
        private readonly Dictionary<string, Func<IDialogCommandBase>> stringToCommandMap;
        private readonly ICommandFactory commandFactory;
        private readonly ArticleReportCommandFactory articleCommandFactory;
        private readonly RoomReportCommandFactory roomCommandFactory;

        public ReportCommandFactory(ICommandFactory commandFactory, ArticleReportCommandFactory articleCommandFactory,
            RoomReportCommandFactory roomCommandFactory)
        {
            this.commandFactory = commandFactory;
            this.articleCommandFactory = articleCommandFactory;
            this.roomCommandFactory = roomCommandFactory;
            // Keys must match exactly, since the default string comparer is case-sensitive:
            // 'chooseorder' finds nothing.
            stringToCommandMap = new Dictionary<string, Func<IDialogCommandBase>>
            {
                {"ChooseAgreement", () => CreateChooseAgreementCommand()},
                {"ChooseBudgetGroup", () => CreateChooseBudgetGroupCommand()},
                {"ChooseOrder", () => CreateChooseOrderCommand()},
                {"ChooseTdbSystemClassification", () => CreateChooseMidafenSystemClassificationCommand()},
                {"ChooseTender", () => CreateChooseTenderCommand()},
                {"ChooseTenderGroup", () => CreateChooseTenderGroupCommand()},
                {"SelectRoomListColumns", () => CreateChooseRoomListColumnsCommand()},
            };
        }

        public IDialogCommandBase CreateCommand(string commandName)
        {
            // Null from a sub-factory means the name isn't its own, and the name is passed on.
            IDialogCommandBase command = articleCommandFactory.CreateCommand(commandName);
            if (command != null)
                return command;

            command = roomCommandFactory.CreateCommand(commandName);
            if (command != null)
                return command;

            // Each call invokes the delegate again, so every request goes back to the command
            // factory.
            return stringToCommandMap.ContainsKey(commandName)
                ? stringToCommandMap[commandName].Invoke()
                : null;
        }

        private IDialogCommandBase CreateChooseAgreementCommand()
        {
            return commandFactory.Create<ChooseAgreementCommand>();
        }

        private IDialogCommandBase CreateChooseBudgetGroupCommand()
        {
            return commandFactory.Create<ChooseBudgetGroupCommand>();
        }

        private IDialogCommandBase CreateChooseOrderCommand()
        {
            return commandFactory.Create<ChooseOrderCommand>();
        }

        private IDialogCommandBase CreateChooseMidafenSystemClassificationCommand()
        {
            return null;
        }

        private IDialogCommandBase CreateChooseTenderCommand()
        {
            return commandFactory.Create<ChooseTenderCommand>();
        }

        private IDialogCommandBase CreateChooseTenderGroupCommand()
        {
            return commandFactory.Create<ChooseTenderGroupCommand>();
        }

        private IDialogCommandBase CreateChooseRoomListColumnsCommand()
        {
            return commandFactory.Create<ChooseRoomListColumnsCommand>();
        }
    }
}
