/*
 * Drives a modal dialog where the user picks articles and, as a SystemPickerRules value allows, an
 * existing system, a new system name, both or neither. The constructor builds an article chooser
 * and a system chooser, each as its own view model. It then hooks their change signals so the OK
 * command re-checks its enabled state whenever the article selection or the system chooser's
 * validity changes. OK and Cancel set DialogResult and close the window, and the choices stay
 * readable through ArticleSelector and SystemSelector afterwards.
 */
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using System.Linq;
using System.Windows;
using Domain;
using SYVARO.Components.Dialogs.SelectArticleAndSystem.Articles;
using SYVARO.Components.Dialogs.SelectArticleAndSystem.Systems;

namespace SYVARO.Components.Dialogs.SelectArticleAndSystem
{
    public class SelectArticleAndSystemViewModel : ViewModelBase<SelectArticleAndSystemView>
    {
        /// <summary>
        /// Fixed at construction; CanOk switches on it to decide which inputs OK requires.
        /// </summary>
        private readonly SystemPickerRules rule;
        public IArticleChooser ArticleSelector { get; private set; }
        public ISystemChooser SystemSelector { get; private set; }

        public string DialogTitle { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }
        public DelegateCommand OkCommand { get; private set; }
        public SystemPickerRules Rule { get { return rule; } }

        public SelectArticleAndSystemViewModel(Window owner, SystemPickerRules rule,
                                               System.Collections.Generic.IList<Domain.System> existingSystems,
                                               string title, 
                                               ItemListParameters<Article> suggestionListConfiguration)
            : base(new SelectArticleAndSystemView(owner))
        {
            this.rule = rule;
            ArticleSelector = new ArticleSelectorViewModel(owner,
                                                           suggestionListConfiguration);
            // The handler reads OkCommand when the event fires, not now, so the article collection
            // must not change before OkCommand is created below.
            ArticleSelector.SelectedArticles.CollectionChanged +=
                (sender, args) => OkCommand.RaiseCanExecuteChanged();

            // Gets the same rule as CanOk, so the chooser's starting state (first existing system,
            // or new-system mode) matches what OK checks.
            SystemSelector = new SystemSelectorViewModel(rule, existingSystems);
            SystemSelector.IsValidChanged += IsSystemChooserValidChanged;

            OkCommand = new DelegateCommand(OnOk, CanOk);
            CancelCommand = new DelegateCommand(OnCancel);
            DialogTitle = title;
        }

        private void IsSystemChooserValidChanged()
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        private void OnOk(object param)
        {
            DialogResult = true;
            View.Close();
        }

        /// <summary>
        /// Example: under SelectAndCreate, with CreateNewSystem false, two selected articles and no
        /// selected system, hasSelectedSystem is false and OK stays disabled; setting
        /// CreateNewSystem and typing a name switches to the name check and enables it.
        /// </summary>
        private bool CanOk(object param)
        {
            var hasArticles = ArticleSelector.SelectedArticles.Any();
            var hasSystemName = !string.IsNullOrEmpty(SystemSelector.NewSystemName);
            var hasSelectedSystem = SystemSelector.SelectedSystem != null;

            switch (rule)
            {
                case SystemPickerRules.OnlyCreate:
                    return hasArticles && hasSystemName;
                case SystemPickerRules.SelectAndCreate:
                    if (SystemSelector.CreateNewSystem)
                        return hasArticles && hasSystemName;

                    return hasSelectedSystem && hasArticles;
                case SystemPickerRules.Neither:
                    return hasArticles;
                case SystemPickerRules.OnlySelect:
                    return hasArticles && hasSelectedSystem;
            }
            // Reached only for a rule value outside the four handled cases.
            throw new System.InvalidOperationException();
        }

        private void OnCancel(object param)
        {
            DialogResult = false;
            View.Close();
        }
    }
}
