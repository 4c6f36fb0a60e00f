/*
 * Code-behind for a file dialog user control that turns each button click into one of its public
 * weak events, so a controller subscribes per action instead of handling routed events. The events
 * cover confirming, undoing, cancelling, picking a type, and adding or removing classifications,
 * articles, systems, products and occurrences. No handler reads its arguments or changes any
 * state, so every decision lies with the subscribers.
 */
using Frontend.WPF.View;
using Infrastructure.Notification;
using System.Windows.Controls;

namespace SYVARO.Files.Views.New
{
    using System.Windows;

    public partial class FileDialogView : UserControl, IView
    {
        public WeakEvent Ok = new WeakEvent();
        public WeakEvent Undo = new WeakEvent();
        public WeakEvent RemoveClassification = new WeakEvent();
        public WeakEvent AddClassification = new WeakEvent();
        public WeakEvent AddArticles = new WeakEvent();
        /// <summary>
        /// The handlers pass no item with these events, so subscribers must work out the current
        /// selection themselves.
        /// </summary>
        public WeakEvent RemoveArticle = new WeakEvent();
        public WeakEvent AddSystems = new WeakEvent();
        public WeakEvent RemoveSystem = new WeakEvent();
        public WeakEvent AddProducts = new WeakEvent();
        public WeakEvent RemoveProduct = new WeakEvent();
        public WeakEvent AddOccurrences = new WeakEvent();
        public WeakEvent RemoveOccurrence = new WeakEvent();
        public WeakEvent SelectType = new WeakEvent();
        public WeakEvent Cancel = new WeakEvent();

        public FileDialogView()
        {
            InitializeComponent();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            Ok.Fire();
        }

        private void UndoButtonClick(object sender, RoutedEventArgs e)
        {
            Undo.Fire();
        }

        /// <summary>
        /// The Create button fires Ok as well, so subscribers cannot tell the two buttons apart.
        /// </summary>
        private void CreateButtonClick(object sender, RoutedEventArgs e)
        {
            Ok.Fire();
        }

        private void AddArticlesButtonClick(object sender, RoutedEventArgs e)
        {
            AddArticles.Fire();
        }

        /// <summary>
        /// The plural handler name still fires the singular RemoveArticle event.
        /// </summary>
        private void RemoveArticlesButtonClick(object sender, RoutedEventArgs e)
        {
            RemoveArticle.Fire();
        }

        private void RemoveSystemButtonClick(object sender, RoutedEventArgs e)
        {
            RemoveSystem.Fire();
        }

        private void AddSystemsButtonClick(object sender, RoutedEventArgs e)
        {
            AddSystems.Fire();
        }

        private void RemoveProductButtonClick(object sender, RoutedEventArgs e)
        {
            RemoveProduct.Fire();
        }

        private void AddProductsButtonClick(object sender, RoutedEventArgs e)
        {
            AddProducts.Fire();
        }

        private void AddOccurrencesButtonClick(object sender, RoutedEventArgs e)
        {
            AddOccurrences.Fire();
        }

        private void RemoveOccurrenceButtonClick(object sender, RoutedEventArgs e)
        {
            RemoveOccurrence.Fire();            
        }

        private void SelectTypeButtonClick(object sender, RoutedEventArgs e)
        {
            SelectType.Fire();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            Cancel.Fire();
        }

        private void AddClassificationClick(object sender, RoutedEventArgs e)
        {
            AddClassification.Fire();
        }

        private void RemoveClassificationClicked(object sender, RoutedEventArgs e)
        {
            RemoveClassification.Fire();
        }
    }
}
