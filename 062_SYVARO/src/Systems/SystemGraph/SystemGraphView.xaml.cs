/*
 * Code-behind for the system graph. A button handler cycles the diagram through seven layouts, and
 * Ctrl plus the mouse wheel asks listeners to change the zoom.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Frontend.WPF.View;
using Infrastructure.Notification;
using MindFusion.Diagramming.Wpf;
using MindFusion.Diagramming.Wpf.Layout;
using Diagram = MindFusion.Diagramming.Wpf.Diagram;
using KeyboardUIElement=System.Windows.Input.Keyboard;
using ModifierKeysEnum=System.Windows.Input.ModifierKeys;

namespace SYVARO.Systems.SystemGraph
{
	public partial class SystemGraphView : UserControl, IView
	{
		public WeakEvent<int> ChangeZoomFactor = new WeakEvent<int>();
		private readonly Queue<Action<Diagram>> layoutActions;

		public SystemGraphView()
		{
			InitializeComponent();

			// Layouts are applied in queue order: circular, grid, layered, orthogonal, spring,
			// tree, then anneal without randomizing.
			layoutActions = new Queue<Action<Diagram>>();

			layoutActions.Enqueue(diag => new CircularLayout().Arrange(diag));

			layoutActions.Enqueue(diag => new GridLayout().Arrange(diag));

			layoutActions.Enqueue(diag => new LayeredLayout().Arrange(diag));

			layoutActions.Enqueue(diag => new OrthogonalLayout().Arrange(diag));

			layoutActions.Enqueue(diag => new SpringLayout().Arrange(diag));

			layoutActions.Enqueue(diag => new TreeLayout().Arrange(diag));

			layoutActions.Enqueue(diag => new AnnealLayout(){Randomize = false}.Arrange(diag));
		}

		private void Laytout(object sender, System.Windows.RoutedEventArgs e)
		{
			// The used layout goes back to the end of the queue, so the click after anneal brings
			// circular again. ZoomToFit keeps the rearranged diagram in view.
			var action = layoutActions.Dequeue();
			action(diagram);
			diagram.ZoomToFit();
			layoutActions.Enqueue(action);
		}

	    private void UIElement_OnMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
	    {
	        if (KeyboardUIElement.Modifiers.HasFlag(ModifierKeysEnum.Control))
	        {
	           ChangeZoomFactor.Fire(e.Delta);
	        }
	    }
	}
}
