/*
 * Shows a modal dialog where the user picks an article level, building it from the injected level
 * mapper builder and property mapper factory and passing a localized must-select message.
 */
using System;
using System.Windows;
using Desktop.Common.Dialogs.Articles;
using Domain;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Language = Languages.Language;

namespace Desktop.Systems.DialogServices
{
    public class ArticleLevelSelectionDialogService : IArticleLevelSelectionDialogService
    {
        private readonly DbItemMapperBuilderBase<ArticleLevel> levelBuilder;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public ArticleLevelSelectionDialogService(DbItemMapperBuilderBase<ArticleLevel> levelBuilder, IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.levelBuilder = levelBuilder;
            this.propertyMapperFactory = propertyMapperFactory;
        }
        /// <summary>
        /// The callback goes to the dialog. ShowDialog blocks until the dialog closes, and the
        /// casts throw if the dialog's View is not a Window.
        /// </summary>
        public void SelectArticleLevel(Action<ArticleLevel> onSelectedCallback)
        {
            ((Window)((ViewModelBase<SelectArticleLevelEntryView>)new ArticleLevelEntryDialog(onSelectedCallback, levelBuilder, propertyMapperFactory, Language.GetLang("LANG_YOU_MUST_SELECT_AN_ARTICLE_LEVEL"))).View).ShowDialog();
        }
    }
}
