/*
 * Draws a diagram of systems and their occurrences, redrawn whenever the selected system or
 * occurrence changes in the shared mediator scope. Each selection change clears the diagram and
 * updates the title; if the pane is visible, a load step queries occurrences and a display step
 * builds nodes and links from them, both run through the async helper. A dictionary from each
 * system to its filtered occurrences carries data from the load step to the display step. The last
 * loaded entity type is remembered, so showing the pane again reloads the matching selection.
 */
namespace SYVARO.Systems.SystemGraph
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    using Desktop.Common.PaneTitles;

    using Domain;

    using Frontend.WPF.Multithreading;

    using Infrastructure.Data;
    using Infrastructure.ORM;

    using MindFusion.Diagramming.Wpf;
    using MindFusion.Diagramming.Wpf.Layout;

    using Torvoza.Galtenix.Language;
    using Infrastructure.Extensions;

    public class GraphViewModel : Desktop.Common.ViewModels.BasePaneViewModel<SystemGraphView>
    {
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly IAsyncHelper asyncHelper;
        /// <summary>
        /// Size used for occurrence and system nodes (100 by 40); the root node uses the larger 120
        /// by 60 size below.
        /// </summary>
        private readonly Rect defaultSize = new Rect(0, 0, 100, 40);
        private readonly Rect systemComponentSize = new Rect(0, 0, 120, 60);
        /// <summary>
        /// Set by LoadOccurrence on every call and by LoadSystem only for a non-empty selection;
        /// OnShown prefers it to the scope's current focus.
        /// </summary>
        private Type lastFocusedType;

        public GraphViewModel(Desktop.Common.Notification.Mediator scope, ISqlExecuter executer, IProject project, IAsyncHelper asyncHelper)
            : base(new SystemGraphView(), scope)
        {
            this.executer = executer;
            this.project = project;
            this.asyncHelper = asyncHelper;
            // These handlers run after the selection has changed, so they receive the new
            // selection list.
            this.Scope.For<Occurrence>().Selection.Changed.After += this.LoadOccurrence;
            this.Scope.For<System>().Selection.Changed.After += this.LoadSystem;
            // Only the sign of delta counts: any positive value raises the zoom by 10 and any
            // negative value lowers it by 10, so 100 becomes 110 or 90, and zero changes nothing.
            this.View.ChangeZoomFactor += delta =>
                {
                    if (delta > 0)
                    {
                        this.ZoomFactor += 10;
                    }

                    if (delta < 0)
                    {
                        this.ZoomFactor -= 10;
                    }
                };
        }

        public double ZoomFactor
        {
            get
            {
                // Reports 0 while the view has no diagram; the setter below has no such check.
                if (this.View.diagram == null)
                {
                    return 0;
                }
                return this.View.diagram.ZoomFactor;
            }
            set
            {
                this.View.diagram.ZoomFactor = value;
                this.OnPropertyChanged(nameof(ZoomFactor));
            }
        }

        protected sealed override string PaneName => Language.GetLang("LANG_SYSTEMS_GRAPH");

        public override void OnIsVisibleChanged()
        {
            if (this.IsPaneVisible)
            {
                this.OnShown();
            }
        }

        protected override void OnShown()
        {
            // The scope focus is used only until one of the load handlers has run once; after
            // that, the last loaded type wins.
            var lastFocus = this.lastFocusedType ?? this.Scope.Focus.GetFocusedEntityType();
            if (lastFocus == typeof(Occurrence))
            {
                this.LoadOccurrence(this.Scope.For<Occurrence>().Selection.Get());
            }
            else if (lastFocus == typeof(System))
            {
                this.LoadSystem(this.Scope.For<System>().Selection.Get());
            }
        }

        protected override void Focused()
        {
        }

        protected override ITitleBuilder CreateTitleController()
        {
            return new PaneNameSelectionAndSearchTitleBuilder(this.PaneName, SupportsMultiSelection.Single);
        }

        private void LoadSystem(IList<System> obj)
        {
            // Clearing comes before the empty check, so an empty selection leaves a blank diagram.
            this.View.diagram.ClearAll();
            this.TitleController.UpdateTitleBasedOn(obj);
            if (!obj.Any())
            {
                return;
            }

            this.lastFocusedType = typeof(System);
            // While hidden, nothing is queried; OnShown reloads the current selection when the
            // pane becomes visible.
            if (!this.IsPaneVisible)
            {
                return;
            }

            // Only the first selected system is drawn.
            var system = obj.First();
            var graphObjects = new Dictionary<System, IEnumerable<Occurrence>>();
            // The first action fills graphObjects and the second draws from it; both get the same
            // dictionary instance.
            this.asyncHelper.Async(this.View, () => this.LoadSystemFromDb(system, graphObjects), () => this.DisplaySystem(system, graphObjects));
        }

        private void DisplaySystem(System system, IDictionary<System, IEnumerable<Occurrence>> graphObjects)
        {
            var nodes = new List<KeyValuePair<object, ShapeNode>>();
            ShapeNode systemComponentHead = null;
            // Without a system component there is no head node, and DrawSystem then leaves the
            // system node unlinked.
            if (system.SystemComponent != null)
            {
                systemComponentHead = this.RootShape(system.SystemComponent);
                nodes.Add(new KeyValuePair<object, ShapeNode>(system.SystemComponent, systemComponentHead));
            }

            foreach (var group in graphObjects)
            {
                this.DrawSystem(group, systemComponentHead, nodes);
            }

            this.PerformLayout();
        }

        private void LoadSystemFromDb(System system, IDictionary<System, IEnumerable<Occurrence>> graphObjects)
        {
            var mapper = new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), this.executer, this.project);
            if (system.SystemComponent != null)
            {
                // Reloads the component with its Article, which RootShape needs for the node
                // label.
                mapper.Including(o => o.Article).Reload(system.SystemComponent);
            }
            // Adds exactly one entry, keyed by the selected system, holding the occurrences
            // matched by that system's filter.
            graphObjects.Add(system, mapper.Filter(system.OccurrencesFilter).Including(x => x.Article).Get());
        }

        private void LoadOccurrence(IList<Occurrence> obj)
        {
            this.View.diagram.ClearAll();
            this.TitleController.UpdateTitleBasedOn(obj);
            this.lastFocusedType = typeof(Occurrence);
            if (!this.IsPaneVisible)
            {
                return;
            }

            // Only the first selected occurrence becomes the root of the diagram.
            var occ = obj.FirstOrDefault();
            if (occ == null)
            {
                return;
            }

            var graphObjects = new Dictionary<System, IEnumerable<Occurrence>>();

            this.asyncHelper.Async(this.View, () => this.LoadOccurencesFromDb(occ, graphObjects), () => this.DisplayOccurences(occ, graphObjects));
        }

        private void DisplayOccurences(Occurrence occ, IDictionary<System, IEnumerable<Occurrence>> graphObjects)
        {
            var nodes = new List<KeyValuePair<object, ShapeNode>>();
            var head = this.RootShape(occ);
            nodes.Add(new KeyValuePair<object, ShapeNode>(occ, head));

            foreach (var system in graphObjects)
            {
                this.DrawSystem(system, head, nodes);
            }

            this.PerformLayout();
        }

        private void LoadOccurencesFromDb(Occurrence occ, IDictionary<System, IEnumerable<Occurrence>> graphObjects)
        {
            lock (graphObjects)
            {
                // The dictionary is emptied first, so every load starts from no entries.
                graphObjects.Clear();
                var mapper = new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), this.executer, this.project);
                if (occ.RootInSystems != null)
                {
                    foreach (var system in occ.RootInSystems)
                    {
                        graphObjects.Add(system, mapper.Filter(system.OccurrencesFilter).Including(x => x.Article).Get());
                    }
                }

                if (occ.MemberOfSystems != null)
                {
                    foreach (var system in occ.MemberOfSystems)
                    {
                        // A system that is both rooted at and a member of this occurrence is
                        // queried and drawn once; Dictionary.Add would throw on the repeated key.
                        if (!graphObjects.ContainsKey(system))
                        {
                            graphObjects.Add(system, mapper.Filter(system.OccurrencesFilter).Including(x => x.Article).Get());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the system node, links it from connectTo when one is given, registers it in
        /// nodes, then attaches its occurrences.
        /// </summary>
        private void DrawSystem(KeyValuePair<System, IEnumerable<Occurrence>> system, ShapeNode connectTo, ICollection<KeyValuePair<object, ShapeNode>> nodes)
        {
            var systemNode = this.CreateSystemShape(system.Key);
            if (connectTo != null)
            {
                this.View.diagram.Factory.CreateDiagramLink(connectTo, systemNode);
            }
            nodes.Add(new KeyValuePair<object, ShapeNode>(system.Key, systemNode));
            this.DrawChildOccurrences(system.Value, systemNode, nodes);
        }

        private void DrawChildOccurrences(IEnumerable<Occurrence> children, DiagramNode systemNode, ICollection<KeyValuePair<object, ShapeNode>> nodes)
        {
            // nodes is the record of everything drawn so far, so an occurrence already present
            // gets only a new link; if occurrence A is in systems S1 and S2, one A node is drawn
            // with links from both, and the root occurrence listed in its own system links back to
            // the head.
            foreach (var child in children)
            {
                if (nodes.Any(p => p.Key.Equals(child)))
                {
                    this.View.diagram.Factory.CreateDiagramLink(systemNode, nodes.First(p => p.Key.Equals(child)).Value);
                }
                else
                {
                    var node = this.CreateOccurrenceShape(child);
                    this.View.diagram.Factory.CreateDiagramLink(systemNode, node);
                    nodes.Add(new KeyValuePair<object, ShapeNode>(child, node));
                }
            }
        }

        private void PerformLayout()
        {
            // Arranges every node in the diagram, then zooms so the whole graph fits the view.
            var layout = new AnnealLayout
                             {
                                 Randomize = false
                             };
            layout.Arrange(this.View.diagram);

            this.View.diagram.ZoomToFit();
        }

        /// <summary>
        /// The root node is larger, bold, 10 point and light green; its label reads occ.Article, so
        /// the Article must already be loaded.
        /// </summary>
        private ShapeNode RootShape(Occurrence occ)
        {
            var head = this.View.diagram.Factory.CreateShapeNode(this.systemComponentSize);
            head.Text = "{0}\n{1}".FormatWith(occ.ClassificationNumber, occ.Article.Name);
            head.FontSize = 10;
            head.FontWeight = FontWeights.Bold;
            head.Brush = Brushes.LightGreen;
            return head;
        }

        /// <summary>
        /// Occurrences are 8 point dark orange rectangles labelled with classification number over
        /// article name.
        /// </summary>
        private ShapeNode CreateOccurrenceShape(Occurrence child)
        {
            var node = this.View.diagram.Factory.CreateShapeNode(this.defaultSize);
            node.Text = "{0}\n{1}".FormatWith(child.ClassificationNumber, child.Article.Name);
            node.FontSize = 8;
            node.Shape = Shapes.Rectangle;
            node.Brush = Brushes.DarkOrange;
            return node;
        }

        /// <summary>
        /// Systems are 8 point orange-red ellipses labelled with number over name.
        /// </summary>
        private ShapeNode CreateSystemShape(System system)
        {
            var systemShape = this.View.diagram.Factory.CreateShapeNode(this.defaultSize);
            systemShape.Text = "{0}\n{1}".FormatWith(system.Number, system.Name);
            systemShape.FontSize = 8;
            systemShape.Shape = Shapes.Ellipse;
            systemShape.Brush = Brushes.OrangeRed;
            return systemShape;
        }
    }
}
