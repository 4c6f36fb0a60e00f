/*
 * Resolves a dialog command from a string name for article reports. The constructor fills a table
 * that maps each name to a creator method once. CreateCommand looks the name up and invokes that
 * creator, which asks the injected ICommandFactory for the matching command type. Unknown names
 * give null rather than an exception, so callers must check the result.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common;
using Desktop.Common.Reports;

namespace Desktop.Reports.Commands
{
    public class ArticleReportCommandFactory :IReportCommandFactory
    {
        /// <summary>
        /// Uses the default string comparer, so keys match case-sensitively and must be written
        /// exactly as listed, "ChooseArticleSpesefication" included. Each value is a method group,
        /// so no command is built until CreateCommand invokes it.
        /// </summary>
        private readonly Dictionary<string, Func<IDialogCommandBase>> stringToCommandMap;

        private readonly ICommandFactory commandFactory;

        public ArticleReportCommandFactory(ICommandFactory commandFactory)
        {
            this.commandFactory = commandFactory;
            this.stringToCommandMap = new Dictionary<string, Func<IDialogCommandBase>>()
            {
                { "ChooseArticleClassification" , CreateChooseArticleClassificationCommand },
                { "ChooseArticleFlag" , CreateChooseArticleDataFlagCommand },
                { "ChooseArticleItems" , CreateChooseArticleCommand },
                { "ChooseArticleSpesefication" , CreateChooseArticleDataCommand },
                { "ChooseArticleLevel" , CreateChooseArticleLevelCommand },
                { "ChooseArticleWithSubArticleItems" , CreateChooseArticleWithSubArticlesCommand },
                { "ChooseOccurrenceClassification" , CreateChooseOccurrenceClassificationCommand },
                { "ChooseOwner" , CreateChooseOwnerCommand },
                { "ChoosePriority" , CreateChoosePriorityCommand },
                { "ChooseResponsibility" , CreateChooseResponsibilityCommand },
            };
        }
        /// <summary>
        /// Example: "ChooseOwner" runs CreateChooseOwnerCommand, which returns
        /// commandFactory.Create&lt;ChooseOwnerCommand&gt;(). "chooseowner" or any unlisted name
        /// returns null, and a null name makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public IDialogCommandBase CreateCommand(string commandName)
        {
            if (!stringToCommandMap.ContainsKey(commandName))
            {
                return null;
            }

            // The creator runs on every call, so the factory is asked again each time; whether
            // instances are shared is decided by ICommandFactory, not here.
            return stringToCommandMap[commandName].Invoke();
        }

        private IDialogCommandBase CreateChooseArticleClassificationCommand()
        {
            return commandFactory.Create<ChooseArticleClassificationCommand>();
        }

        private IDialogCommandBase CreateChooseArticleDataFlagCommand()
        {
            return commandFactory.Create<ChooseArticleDataFlagCommand>();
        }

        /// <summary>
        /// The "ChooseArticleItems" key is served by ChooseItemCommand, whose name does not follow
        /// the Article pattern of the other types.
        /// </summary>
        private IDialogCommandBase CreateChooseArticleCommand()
        {
            return commandFactory.Create<ChooseItemCommand>();
        }

        private IDialogCommandBase CreateChooseArticleDataCommand()
        {
            return commandFactory.Create<ChooseArticleDataCommand>();
        }

        private IDialogCommandBase CreateChooseArticleLevelCommand()
        {
            return commandFactory.Create<ChooseArticleLevelCommand>();
        }

        private IDialogCommandBase CreateChooseArticleWithSubArticlesCommand()
        {
            return commandFactory.Create<ChooseArticleWithSubArticlesCommand>();
        }

        private IDialogCommandBase CreateChooseOccurrenceClassificationCommand()
        {
            return commandFactory.Create<ChooseOccurrenceClassificationCommand>();
        }

        private IDialogCommandBase CreateChooseOwnerCommand()
        {
            return commandFactory.Create<ChooseOwnerCommand>();
        }

        private IDialogCommandBase CreateChoosePriorityCommand()
        {
            return commandFactory.Create<ChoosePriorityCommand>();
        }

        private IDialogCommandBase CreateChooseResponsibilityCommand()
        {
            return commandFactory.Create<ChooseResponsibilityCommand>();
        }
    }
}
