/*
 * Opens the shared property dialog over all selected sub-articles at once, with a data provider
 * built from that selection. Only after the user accepts does it write the whole list back in one
 * multi-item save and fire the Edit.After event for the same list. Cancelling returns before any
 * save or event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Articles.SubArticleDialog;
using Desktop.Common.Commands;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Articles.Commands
{
    /// <summary>
    /// Edits the selected sub items' properties (quantity, category...) in the property dialog;
    /// saved and announced as edited when the dialog is accepted.
    /// </summary>
    public class ShowSubArticlePropertiesCommand : DesktopCommand
    {
        private readonly ISqlExecuter executer;
        private readonly IDbItemBuilder<SubArticle> dbItemMapperBuilder;

        public ShowSubArticlePropertiesCommand(Mediator scope, ISqlExecuter executer, IDbItemBuilder<SubArticle> dbItemMapperBuilder) : base(scope)
        {
            this.executer = executer;
            this.dbItemMapperBuilder = dbItemMapperBuilder;
            RefreshCanExecuteWhenSelectionChange<SubArticle>();
        }

        public override string Title => Language.GetLang("LANG_PROPERTIES");

        protected override bool CanExecuteCore(object parameter) => Scope.For<SubArticle>().Selection.Get().Any();

        /// <summary>
        /// An empty array means no minimum permission, so the command depends only on having at
        /// least one sub-article selected.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => new IStaticPermissionCheck[0];

        protected override void ExecuteCore(object parameter)
        {
            IList<SubArticle> selection = Scope.For<SubArticle>().Selection.Get();

            var dialog = new PropertyDialog { Title = Title, WindowStyle = WindowStyle.SingleBorderWindow };
            // The dialog supplies its own view model as DataContext, and the cast expects a
            // PropertyDialogViewModel there.
            var viewModel = (PropertyDialogViewModel)dialog.DataContext;
            viewModel.Load(new SubArticlePropertyDialogDataProvider(selection, dbItemMapperBuilder));
            if (!new WpfUtilWrapper().ShowDialog(dialog, viewModel))
                return;

            // The list handed to the data provider is the same one saved and announced here, so
            // the dialog, the save and the event all act on the same instances.
            new MultiDbItemPersister<SubArticle>(DbItemMapperManager.GetInstance<SubArticle>(), executer).Save(selection);
            Scope.For<SubArticle>().Edit.After.Fire(selection);
        }
    }
}
