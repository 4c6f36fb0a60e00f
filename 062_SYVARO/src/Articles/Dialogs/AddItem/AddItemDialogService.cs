/*
 * Creates a new article through a modal property dialog and stores it once the dialog is
 * confirmed. Show takes the current user's writable responsibilities and builds an Article with
 * the requested level and the first of those responsibilities. It then loads the dialog's view
 * model with a NewArticlePropertyDialogDataProvider and an ArticlePropertyDialogValidator over
 * that article. Only a confirmed dialog leads to a save through DbItemPersister, and the callback
 * runs only after that save succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Language;
using SYVARO.Mappers;

namespace SYVARO.Articles.Dialogs.AddItem
{
    public class AddItemDialogService : IAddItemDialogService
    {
        private readonly Mediator scope;
        private readonly IWpfUtilWrapper utilsWrapper;
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public AddItemDialogService(Mediator scope, IWpfUtilWrapper utilsWrapper, ISqlExecuter executer, IProject project)
        {
            this.scope = scope;
            this.utilsWrapper = utilsWrapper;
            this.executer = executer;
            this.project = project;
        }


        public void Show(Action<Article> callBackAction, ArticleLevel defaultArticleLevel)
        {
            var dialog = new PropertyDialog {Title = Language.GetLang("LANG_NEW_ARTICLE")};
            var dataContext = dialog.DataContext as PropertyDialogViewModel;

            var writableResponsibilities = new ArticlePropertyMapperSettings(this.executer, () => project).WritableResponsibilitiesForCurrentUser;
            // Only null is rejected here; a non-null but empty collection passes this check and
            // makes First() below throw InvalidOperationException.
            ThrowIfNoWriteableResponsibilitiesForCurrentUser(writableResponsibilities);
            var newArticle = new Article
                                 {
                                     Level = defaultArticleLevel,
                                     Responsibility = writableResponsibilities.First()
                                 };

            var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>();
            dataContext.Load(new NewArticlePropertyDialogDataProvider(scope, newArticle), new ArticlePropertyDialogValidator(mapper, DbItemMapperManager.GetInstance<Article>()));
            
            // Nothing is saved and the callback is not called unless ShowDialog returns true.
            if (utilsWrapper.ShowDialog(dialog, dataContext, true))
            {
                var persister = new DbItemPersister<Article>();
                var isSaved = persister.Save(newArticle);
                // A null callback is allowed, and a failed save leaves the callback uncalled.
                if (callBackAction != null && isSaved)
                    callBackAction(newArticle);
            }
        }

        private static void ThrowIfNoWriteableResponsibilitiesForCurrentUser(IEnumerable<Responsibility> writableResponsibilities)
        {
            if (writableResponsibilities == null)
            {
                throw new ArgumentException("writableResponsibilitites");
            }
        }
    }
}
