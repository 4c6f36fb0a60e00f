/*
 * Edits the selected sub articles in a single modal property dialog, filled by a
 * SubArticlePropertyDialogDataProvider built from the selection. Only when the dialog returns true
 * are they saved with a multi-item persister using the injected executer. The sub-article edit
 * event is fired after that save.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Torvoza.Galtenix.Language;
using SYVARO.Articles.Dialogs.ArticleDialog;

namespace SYVARO.Articles.Commands
{
    public class ShowSubArticlePropertiesCommand : MidafenCommand
    {
        /// <summary>
        /// Used only for saving in Execute; the dialog's data provider loads through its own
        /// executer.
        /// </summary>
        private readonly ISqlExecuter executer;

        public ShowSubArticlePropertiesCommand(Mediator scope, ISqlExecuter executer) : base(scope)
        {
            this.executer = executer;
        }

        public override string Title
        {
            get
            {
                return Language.GetLang("LANG_PROPERTIES");
            }
        }

        public override bool CanExecute(object parameter)
        {
            return this.Scope.For<SubArticle>().Selection.Get().Any();
        }

        public override void Execute(object parameter)
        {
            ReadOnlyCollection<SubArticle> selection = this.Scope.For<SubArticle>().Selection.Get();

            // The same selection collection is shown in the dialog, saved and sent with the edit
            // event.
            if (this.ShowProperties(selection))
            {
                new MultiDbItemPersister<SubArticle>(DbItemMapperManager.GetInstance<SubArticle>(), executer).Save(selection);
                // Fired after Save returns, so listeners are told of the edit only once the save
                // call is done.
                this.Scope.For<SubArticle>().Edit.Fire(selection);
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>();
        }

        private bool ShowProperties(IList<SubArticle> subArticles)
        {
            PropertyDialog dialog = new PropertyDialog
            {
                Title = this.Title,
                WindowStyle = WindowStyle.SingleBorderWindow
            };

            // The cast expects PropertyDialog's DataContext to be a PropertyDialogViewModel and
            // throws InvalidCastException otherwise.
            PropertyDialogViewModel vm = (PropertyDialogViewModel)dialog.DataContext;
            vm.Load(new SubArticlePropertyDialogDataProvider(subArticles));

            WpfUtilWrapper util = new WpfUtilWrapper(this.Scope.Views.DialogOwner);
            // This result alone decides whether Execute saves and fires the edit event.
            bool result = util.ShowDialog(dialog, vm);

            return result;
        }
    }
}
