/*
 * Hosts a diagram control and lets the user rearrange it and request zoom changes. A queue holds
 * seven layout algorithms. Each PerformLayout call takes the front one, applies it, fits the zoom,
 * and puts it back at the end. Successive calls therefore cycle Circular, Grid, Layered,
 * Orthogonal, Spring, Tree, Anneal, then Circular again. Ctrl plus mouse wheel does not zoom
 * directly: it forwards the wheel delta to ChangeZoomFactor subscribers.
 */
using MindFusion.Diagramming.Wpf;
using MindFusion.Diagramming.Wpf.Layout;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Systems.SystemGraph
{
    public partial class SystemGraphView : UserControl, IView
    {
        private readonly Queue<Action<Diagram>> layoutActions;

        /// <summary>
        /// Subscribers receive the raw wheel delta, positive for rolling away from the user and
        /// negative toward; one notch is usually 120 or -120.
        /// </summary>
        public WeakEvent<int> ChangeZoomFactor = new WeakEvent<int>();

        public SystemGraphView ()
        {
            InitializeComponent();
            layoutActions = new Queue<Action<Diagram>>();
            layoutActions.Enqueue((Diagram diag) => new CircularLayout().Arrange(diag));
            layoutActions.Enqueue((Diagram diag) => new GridLayout().Arrange(diag));
            layoutActions.Enqueue((Diagram diag) => new LayeredLayout().Arrange(diag));
            layoutActions.Enqueue((Diagram diag) => new OrthogonalLayout().Arrange(diag));
            layoutActions.Enqueue((Diagram diag) => new SpringLayout().Arrange(diag));
            layoutActions.Enqueue((Diagram diag) => new TreeLayout().Arrange(diag));
            // Randomize is off, so this layout starts from the current node positions rather than
            // random ones.
            layoutActions.Enqueue((Diagram diag) => new AnnealLayout { Randomize = false }.Arrange(diag));
        }

        private void PerformLayout (object sender, RoutedEventArgs e)
        {
            Action<Diagram> layoutAction = layoutActions.Dequeue();
            layoutAction(diagram);
            diagram.ZoomToFit();
            // Re-enqueueing keeps all seven actions in the queue, so Dequeue never meets an empty
            // queue.
            layoutActions.Enqueue(layoutAction);
        }

        object IView.DataContext
        {
            set { DataContext = value; }
        }

        System.Windows.Threading.Dispatcher IView.Dispatcher
        {
            get { return Dispatcher; }
        }

        /// <summary>
        /// Fires only while Control is held; other wheel movement is left alone.
        /// </summary>
        private void UIElement_OnMouseWheel (object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                ChangeZoomFactor.Fire(e.Delta);
            }
        }
    }
}
