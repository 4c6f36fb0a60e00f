namespace Torvoza.Galtenix.Graph.View
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Frontend.Infrastructure.Commands;
    using MindFusion.Diagramming.Wpf;
    using Torvoza.Galtenix.Graph.ViewModel;

    /// <summary>
    /// The graphical function planner (the client's GraphicalPlannerViewConfiguration and ProjectWindow's drawing
    /// module show it over a MainViewModel): the level/room tree and the palette on the left, the diagram, and the selected
    /// object's properties on the right. The diagram's events go to the view model's commands with their event arguments,
    /// as its handlers take them; items are dragged from the tree or the palette in the "DragDropItemsControl" format its
    /// Drop reads.
    /// </summary>
    public partial class FunctionPlannerControl : UserControl, Frontend.WPF.View.IView
    {
        private const string DragFormat = "DragDropItemsControl";

        public FunctionPlannerControl()
        {
            InitializeComponent();
            Hook(h => diagram.NodeCreated += (s, e) => h(e), vm => vm.NodeCreatedCommand);
            Hook(h => diagram.NodeCreating += (s, e) => h(e), vm => vm.NodeCreatingCommand);
            Hook(h => diagram.NodeDeleted += (s, e) => h(e), vm => vm.NodeDeletedCommand);
            Hook(h => diagram.NodeDoubleClicked += (s, e) => h(e), vm => vm.SwitchContextCommand);
            Hook(h => diagram.NodeModifying += (s, e) => h(e), vm => vm.NodeModifyingCommand);
            Hook(h => diagram.NodePasted += (s, e) => h(e), vm => vm.NodePastedCommand);
            Hook(h => diagram.LinkCreated += (s, e) => h(e), vm => vm.LinkCreatedCommand);
            Hook(h => diagram.LinkCreating += (s, e) => h(e), vm => vm.LinkCreatingCommand);
            Hook(h => diagram.LinkDeleted += (s, e) => h(e), vm => vm.LinkDeletedCommand);
            Hook(h => diagram.LinkModifying += (s, e) => h(e), vm => vm.LinkModifyingCommand);
            Hook(h => diagram.LinkPasted += (s, e) => h(e), vm => vm.LinkPastedCommand);
            Hook(h => diagram.SelectionMoving += (s, e) => h(e), vm => vm.SelectionMovingCommand);
            Hook(h => diagram.ItemAdded += (s, e) => h(e), vm => vm.ItemAddedCommand);
            Hook(h => diagram.SelectionChanged += (s, e) => h(e), vm => vm.SelectionChangedCommand);
            Hook(h => diagram.DirtyChanged += (s, e) => h(e), vm => vm.DirtyChangedCommand);
            Hook(h => diagram.ActionUndone += (s, e) => h(e), vm => vm.ActionUndoneCommand);
            Hook(h => diagram.ActionRedone += (s, e) => h(e), vm => vm.ActionRedoneCommand);
        }

        // The client's planner module resolves the control from the container (GraphicalPlannerViewConfiguration.ViewType)
        // and hands it its view model here, as MidafenView takes its own; ProjectWindow sets DataContext itself.
        public FunctionPlannerControl(MainViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }

        private MainViewModel Model => DataContext as MainViewModel;

        private void Hook(Action<Action<object>> subscribe, Func<MainViewModel, DelegateCommand> command)
        {
            subscribe(args => Run(Model == null ? null : command(Model), args));
        }

        private static void Run(ICommand command, object parameter)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        // The diagram is handed over once it exists; the view model loads the selected diagram into it.
        private void DiagramLoaded(object sender, RoutedEventArgs e) => Run(Model?.DiagramLoadedCommand, diagram);

        private void DiagramPreviewDrop(object sender, DragEventArgs e) => Run(Model?.PreviewDropCommand, e);

        private void TreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) =>
            Run(Model?.TreeViewVM.TreeViewSelectedItemChangedCommand, e);

        private void TreeMouseDoubleClick(object sender, MouseButtonEventArgs e) =>
            Run(Model?.TreeViewVM.TreeViewItemMouseDoubleClickCommand, e);

        private void StartDrag(object sender, MouseEventArgs e)
        {
            object item = sender == tree ? tree.SelectedItem : palette.SelectedItem;
            if (e.LeftButton == MouseButtonState.Pressed && item != null)
            {
                DragDrop.DoDragDrop((DependencyObject)sender, new DataObject(DragFormat, item), DragDropEffects.Copy);
            }
        }

        object Frontend.WPF.View.IView.DataContext
        {
            set { DataContext = value; }
        }
    }
}
