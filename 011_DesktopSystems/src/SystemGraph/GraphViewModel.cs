/*
 * Draws a diagram of systems and their occurrences for whichever entity is selected in the shared
 * mediator scope. A selection change for occurrences or systems triggers a load, and if the pane
 * is visible the queries run through the async helper while a second delegate builds shape nodes
 * and links and arranges them with an annealing layout. The last focused entity type is remembered
 * so that showing the pane again reloads the matching selection. A list of object and node pairs,
 * built fresh for each draw, lets an occurrence reached from several systems share one node.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Panes;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Read;
using JetBrains.Annotations;
using MindFusion.Diagramming.Wpf.Layout;
using System.Windows;
using System.Windows.Media;
using MindFusion.Diagramming.Wpf;
using Frontend.Controls.WPF;
using Infrastructure.Extensions;
using System.Linq;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Frontend.WPF;
using Frontend.WPF.Multithreading;

namespace Desktop.Systems.SystemGraph
{
    public class GraphViewModel
         : BasePaneViewModel<SystemGraphView>
    {
        private readonly OccurrenceMapperBuilder builder;
        private readonly IAsyncHelper asyncHelper;
        private readonly IResourceLocator resourceLocator;
        private readonly ITitleGenerationRules titleGenerationRules;

        /// <summary>
        /// Set by LoadSystem, only for a non-empty selection, and by LoadOccurrence. Once set, it
        /// takes precedence over the scope's focused type in OnShown.
        /// </summary>
        private Type lastFocusedType;

        /// <summary>
        /// Plain system and occurrence nodes use 100x40; root nodes use the larger 120x60 below.
        /// </summary>
        private readonly Rect defaultSize = new Rect(0, 0, 100, 40);
        private readonly Rect systemComponentSize = new Rect(0, 0, 120, 60);

        public GraphViewModel(Mediator scope,
                              OccurrenceMapperBuilder builder,
                              IAsyncHelper asyncHelper,
                              IResourceLocator resourceLocator,
                              ITitleGenerationRules titleGenerationRules,
                              IPerspectiveModule module)
            : base(new SystemGraphView(), scope, module)
        {
            this.builder = builder;
            this.asyncHelper = asyncHelper;
            this.resourceLocator = resourceLocator;
            this.titleGenerationRules = titleGenerationRules;

            // Both handlers run after a selection change and receive the new selection list.
            this.Scope.For<Occurrence>().Selection.Changed.After += LoadOccurrence;
            this.Scope.For<Domain.System>().Selection.Changed.After += LoadSystem;

            // Each wheel event moves the zoom by a fixed 10 whatever its magnitude, so 100 becomes
            // 110 for any positive delta; a delta of 0 leaves it unchanged.
            this.View.ChangeZoomFactor += delta =>
            {
                if (delta > 0)
                    ZoomFactor += 10;
                if (delta < 0)
                    ZoomFactor -= 10;
            };
        }

        public double ZoomFactor
        {
            // Returns 0 while the view has no diagram yet.
            get { return this.View.diagram == null ? 0.0 : this.View.diagram.ZoomFactor; }
            set
            {
                this.View.diagram.ZoomFactor = value;
                this.OnPropertyChanged(nameof(ZoomFactor));
            }
        }

        protected sealed override string PaneName
        {
            get
            {
                return Languages.Language.GetLang("LANG_SYSTEMS_GRAPH");
            }
        }

        /// <summary>
        /// Reloads only when the pane becomes visible, because the load methods skip drawing while
        /// it is hidden.
        /// </summary>
        public override void OnIsVisibleChanged()
        {
            if (this.IsPaneVisible)
                OnShown();
        }

        protected override void OnShown()
        {
            // Prefers the type from the last selection change handled here and falls back to the
            // scope's current focus on first show.
            var typeThatIsFocused = lastFocusedType ?? Scope.Focus.GetFocusedEntityType();
            if (typeThatIsFocused == typeof(Occurrence))
            {
                LoadOccurrence(Scope.For<Occurrence>().Selection.Get());
                return;
            }

            if (typeThatIsFocused == typeof(Domain.System))
                LoadSystem(Scope.For<Domain.System>().Selection.Get());
        }

        protected override void Focused()
        {
        }

        protected override ITitleBuilder CreateTitleController()
        {
            return new PaneNameSelectionAndSearchTitleBuilder(this.PaneName, SupportsMultiSelection.No, this.titleGenerationRules);
        }

        /// <summary>
        /// The diagram is cleared and the title updated even when the pane is hidden or the
        /// selection is empty. An empty selection leaves lastFocusedType unchanged, and only the
        /// first selected system is drawn.
        /// </summary>
        private void LoadSystem(IList<Domain.System> obj)
        {
            View.diagram.ClearAll();
            TitleController.UpdateSelectionTitleBasedOn(obj);
            if (!obj.Any())
                return;

            lastFocusedType = typeof(Domain.System);

            if (!IsPaneVisible)
                return;

            var system = obj.First();
            // Filled by LoadSystemFromDb and then read by DisplaySystem; it holds one entry, the
            // selected system.
            var graphObjects = new Dictionary<Domain.System, IEnumerable<Occurrence>>();

            asyncHelper.Async(this.View,
                              () => LoadSystemFromDb(system, graphObjects),
                              () => DisplaySystem(system, graphObjects));
        }

        /// <summary>
        /// The system's component, if present, becomes the root and the system node links to it.
        /// Without a component the system node and its occurrences are drawn unconnected to any
        /// root.
        /// </summary>
        private void DisplaySystem(Domain.System system, Dictionary<Domain.System, IEnumerable<Occurrence>> graphObjects)
        {
            using (new WaitCursor())
            {
                var systemNodePairs = new List<KeyValuePair<object, ShapeNode>>();

                ShapeNode root = null;
                if (system.SystemComponent != null)
                {
                    root = RootShape(system.SystemComponent);
                    systemNodePairs.Add(new KeyValuePair<object, ShapeNode>(system.SystemComponent, root));
                }

                foreach (KeyValuePair<Domain.System, IEnumerable<Occurrence>> graphObject in graphObjects)
                {
                    DrawSystem(graphObject, root, systemNodePairs);
                }
                PerformLayout();
            }
        }

        /// <summary>
        /// Reloads the component with its Article so the root label can show the article name. It
        /// then stores the system's filtered occurrences, also with their articles, as the only
        /// dictionary entry.
        /// </summary>
        private void LoadSystemFromDb(Domain.System system, IDictionary<Domain.System, IEnumerable<Occurrence>> graphObjects)
        {
            if (system.SystemComponent != null)
            {
                Occurrence occ = system.SystemComponent;
                builder.Including(o => o.Article).Reload(occ);
            }
 
            graphObjects.Add(system,
                builder.Filter(system.OccurrencesFilter)
                    .Including(x => x.Article)
                    .Get());
        }

        /// <summary>
        /// Unlike LoadSystem, this records the focused type even for an empty selection and does
        /// not clear the diagram here; DisplayOccurences clears it instead.
        /// </summary>
        private void LoadOccurrence(IList<Occurrence> obj)
        {
            TitleController.UpdateSelectionTitleBasedOn(obj);
            lastFocusedType = typeof(Occurrence);

            if (!IsPaneVisible)
                return;
            var occ = obj.FirstOrDefault();
            if (occ == null)
                return;
            var graphObjects = new Dictionary<Domain.System, IEnumerable<Occurrence>>();

            asyncHelper.Async(this.View,
                              () => LoadOccurencesFromDb(occ, graphObjects),
                              () => DisplayOccurences(occ, graphObjects)
                              );
        }

        private void DisplayOccurences(Occurrence occ, Dictionary<Domain.System, IEnumerable<Occurrence>> graphObjects)
        {
            using (new WaitCursor())
            {
                var diagram = View.diagram;
                // Checks are turned off and the changes are bracketed by BeginInit and EndInit so
                // that the many node and link insertions are batched. EndInit comes after the
                // layout.
                diagram.ValidityChecks = false;
                diagram.BeginInit();
                diagram.ClearAll();

                var systemNodePairs = new List<KeyValuePair<object, ShapeNode>>();
                var root = RootShape(occ);
                // Registering the selected occurrence first means that when it appears in a
                // system's own occurrence list, that system links back to the root instead of
                // drawing a duplicate node.
                systemNodePairs.Add(new KeyValuePair<object, ShapeNode>(occ, root));
                foreach (KeyValuePair<Domain.System, IEnumerable<Occurrence>> graphObject in graphObjects)
                {
                    DrawSystem(graphObject, root, systemNodePairs);
                }
                PerformLayout();
                diagram.EndInit();
            }
        }

        /// <summary>
        /// Collects the first 20 occurrences by classification number for each system the
        /// occurrence is root in, then for each system it is a member of. Loading stops as soon as
        /// more than 100 systems are collected, that is, at the 101st.
        /// </summary>
        private void LoadOccurencesFromDb(Occurrence occ, Dictionary<Domain.System, IEnumerable<Occurrence>> graphObjects)
        {
            lock (graphObjects)
            {
                graphObjects.Clear();
                if (occ.RootInSystems != null)
                    foreach (Domain.System system in occ.RootInSystems)
                    {
                        ItemBuilderIncludingWithCondition<Occurrence> rootCountListQueryBuilder = builder
                            .Filter(system.OccurrencesFilter)
                            .Including(x => x.Article).SortBy(x => { x.OrderBy(s => s.ClassificationNumber); });
                        graphObjects.Add(system, rootCountListQueryBuilder.Get(20));

                        // Returning here also skips the member-system pass.
                        if (graphObjects.Count > 100) return;
                    }


                if (occ.MemberOfSystems == null) return;
                foreach (Domain.System system in occ.MemberOfSystems)
                {
                    // A system in both lists keeps its root-pass entry; without this check Add
                    // would throw on the duplicate key.
                    if (graphObjects.ContainsKey(system))
                        continue;
                    ItemBuilderIncludingWithCondition<Occurrence> memberCountListQueryBuilder = builder
                        .Filter(system.OccurrencesFilter)
                        .Including(x => x.Article).SortBy(x => { x.OrderBy(o => o.ClassificationNumber); });
                    graphObjects.Add(system, memberCountListQueryBuilder.Get(20));

                    if (graphObjects.Count > 100) return;
                }
            }
        }

        /// <summary>
        /// Creates the system node, links it from connectTo when one is given, registers it, and
        /// then attaches its occurrences.
        /// </summary>
        private void DrawSystem(KeyValuePair<Domain.System, IEnumerable<Occurrence>> system, [CanBeNull] ShapeNode connectTo, ICollection<KeyValuePair<object, ShapeNode>> nodes)
        {
            var systemNode = CreateSystemShape(system.Key);

            if (connectTo != null)
                View.diagram.Factory.CreateDiagramLink(connectTo, systemNode);
            nodes.Add(new KeyValuePair<object, ShapeNode>(system.Key, systemNode));

            DrawChildOccurrences(system.Value, systemNode, nodes);
        }

        private void DrawChildOccurrences(IEnumerable<Occurrence> children, DiagramNode systemNode, ICollection<KeyValuePair<object, ShapeNode>> nodes)
        {
            foreach (Occurrence child in children)
            {
                // Matches by Equals, so an occurrence already drawn, either the root or one under
                // an earlier system, gets an extra link instead of a second node. The lookup scans
                // every node added so far.
                if (nodes.Any(p => p.Key.Equals(child)))
                    View.diagram.Factory.CreateDiagramLink(systemNode, nodes.First(p => p.Key.Equals(child)).Value);
                else
                {
                    ShapeNode occ = CreateOccurrenceShape(child);
                    View.diagram.Factory.CreateDiagramLink(systemNode, occ);
                    nodes.Add(new KeyValuePair<object, ShapeNode>(child, occ));
                }
            }
        }

        private void PerformLayout()
        {
            // Positions every node in the diagram, then zooms so the whole graph fits the view.
            new AnnealLayout { Randomize = false }.Arrange(View.diagram);
            View.diagram.ZoomToFit();
        }

        /// <summary>
        /// Root nodes are larger, bold and brown. The label is the classification number over the
        /// article name, and the second line is empty when the article is null.
        /// </summary>
        private ShapeNode RootShape(Occurrence occ)
        {
            var shape = this.View.diagram.Factory.CreateShapeNode(systemComponentSize);
            shape.Text = "{0}\n{1}".FormatWith(occ.ClassificationNumber, occ.Article?.Name);
            shape.FontSize = 10;
            shape.FontWeight = FontWeights.Bold;
            shape.Brush = this.resourceLocator.TryFind<SolidColorBrush>("ProfileBrown");
            return shape;
        }

        /// <summary>
        /// Occurrence nodes are orange rectangles with the same two-line label as the root.
        /// </summary>
        private ShapeNode CreateOccurrenceShape(Occurrence child)
        {
            var shape = this.View.diagram.Factory.CreateShapeNode(this.defaultSize);
            shape.Text = "{0}\n{1}".FormatWith(child.ClassificationNumber, child.Article?.Name);
            shape.FontSize = 8;
            shape.Shape = Shapes.Rectangle;
            shape.Brush = this.resourceLocator.TryFind<SolidColorBrush>("ProfileOrange");
            return shape;
        }

        /// <summary>
        /// System nodes are blue ellipses labelled with the number over the name.
        /// </summary>
        private ShapeNode CreateSystemShape(Domain.System system)
        {
            var shape = this.View.diagram.Factory.CreateShapeNode(defaultSize);
            shape.Text = "{0}\n{1}".FormatWith(system.Number, system.Name);
            shape.FontSize = 8;
            shape.Shape = Shapes.Ellipse;
            shape.Brush = this.resourceLocator.TryFind<SolidColorBrush>("ProfileBlue");

            return shape;
        }
    }
}
