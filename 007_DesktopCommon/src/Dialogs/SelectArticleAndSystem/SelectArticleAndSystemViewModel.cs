/*
 * Drives the dialog that asks for one or more articles and, depending on a SystemPickerRules
 * value, for an existing or a new system. It builds an article chooser and a system chooser, and
 * it enables OK only when CanOk finds the input complete for the rule in force. Any change to the
 * chosen articles, and each IsValidChanged from the system chooser, makes OkCommand query CanOk
 * again. OK and Cancel each set DialogResult and close the view.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Desktop.Common.Dialogs.SelectArticleAndSystem.Articles;
using Desktop.Common.Dialogs.SelectArticleAndSystem.Systems;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.SelectArticleAndSystem
{
    public class SelectArticleAndSystemViewModel : ViewModelBase<SelectArticleAndSystemView>
    {
        private readonly SystemPickerRules rule;

        public SelectArticleAndSystemViewModel(Window owner, SystemPickerRules rule, IList<Domain.System> existingSystems, string title, ItemListParameters<Article> suggestionListConfiguration, IInjectionFactory<IColumnBuilder<Article>> columnBuilderFactory, IDbItemBuilderFactory builderFactory)
            : base(new SelectArticleAndSystemView(owner))
        {
            this.rule = rule;
            ArticleSelector = new ArticleSelectorViewModel(owner, suggestionListConfiguration, columnBuilderFactory, builderFactory);
            ((INotifyCollectionChanged)ArticleSelector.SelectedArticles).CollectionChanged += (sender, args) => OkCommand.RaiseCanExecuteChanged();
            SystemSelector = new SystemSelectorViewModel(rule, existingSystems);
            SystemSelector.IsValidChanged += IsSystemChooserValidChanged;

            OkCommand = new DelegateCommand(OnOk, CanOk);
            CancelCommand = new DelegateCommand(OnCancel);

            DialogTitle = title;
        }

        public IArticleChooser ArticleSelector { get; private set; }
        public ISystemChooser SystemSelector { get; private set; }
        public string DialogTitle { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }
        public DelegateCommand OkCommand { get; private set; }
        public SystemPickerRules Rule { get { return rule; } }

        private void IsSystemChooserValidChanged()
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        private void OnOk(object param)
        {
            // True marks the dialog as confirmed; OnCancel sets false in the same way before
            // closing.
            DialogResult = true;
            View.Close();
        }

        private bool CanOk(object param)
        {
            var anySelectedArticles = ArticleSelector.SelectedArticles.Any();

            var hasNewSystemName = !string.IsNullOrEmpty(SystemSelector.NewSystemName);

            var hasSelectedSystem = SystemSelector.SelectedSystem != null;

            // Take SelectAndCreate with CreateNewSystem true, one article chosen and an empty
            // NewSystemName: OK stays disabled. With CreateNewSystem false, a selected system is
            // needed instead.
            switch (rule)
            {
                case SystemPickerRules.OnlyCreate:
                    return anySelectedArticles && hasNewSystemName;
                case SystemPickerRules.SelectAndCreate:
                    if (SystemSelector.CreateNewSystem)
                        return anySelectedArticles && hasNewSystemName;
                    return hasSelectedSystem && anySelectedArticles;
                // Neither needs only articles, and the system inputs are ignored.
                case SystemPickerRules.Neither:
                    return anySelectedArticles;
                case SystemPickerRules.OnlySelect:
                    return anySelectedArticles && hasSelectedSystem;
                default:
                    // Any value outside the four known rules throws.
                    throw new InvalidOperationException();
            }
        }


        private void OnCancel(object param)
        {
            DialogResult = false;
            View.Close();
        }
    }
}
