using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Frontend.WPF.Behaviors;
using Microsoft.Xaml.Behaviors;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// The dialog that links a model room, space or area to a galteNix room or room template
    /// (LinkRoomViewModelBase: the room levels tree, the rooms on the selected level, link/unlink/new).
    /// </summary>
    public partial class LinkRoomWindow : Window
    {
        public LinkRoomWindow()
        {
            InitializeComponent();
        }

        /// <summary>The tree's selected level is bound two-way to the view model's SelectedLevel.</summary>
        private void TreeViewLoaded(object sender, RoutedEventArgs e)
        {
            var behaviour = new BindableSelectedItemBehaviour();
            Interaction.GetBehaviors((TreeView)sender).Add(behaviour);
            BindingOperations.SetBinding(behaviour, BindableSelectedItemBehaviour.SelectedItemProperty, new Binding("SelectedLevel") { Mode = BindingMode.TwoWay }).UpdateTarget();
        }
    }
}
