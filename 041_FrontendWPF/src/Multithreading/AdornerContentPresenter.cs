namespace Frontend.WPF.Multithreading {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Represents a <see cref="ContentPresenter"/> that is used in an <see cref="Adorner"/>.
    /// </summary>
    public class AdornerContentPresenter : Adorner {
        /// <summary>
        /// A collection that holds the child.
        /// </summary>
        private readonly VisualCollection visuals;

        /// <summary>
        /// A <see cref="ContentPresenter"/> that holds the content.
        /// </summary>
        private readonly ContentPresenter contentPresenter;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdornerContentPresenter"/> class.
        /// </summary>
        /// <param name="adornedElement">The element that is being decorated.</param>
        public AdornerContentPresenter(UIElement adornedElement) : base(adornedElement) {
            // Setup the visual collection.
            this.visuals = new VisualCollection(this);

            // Setup the content presenter.
            this.contentPresenter = new ContentPresenter();

            // Add the content visual to the collection.
            this.visuals.Add(this.contentPresenter);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AdornerContentPresenter"/> class.
        /// </summary>
        /// <param name="adornedElement">The element that is being decorated.</param>
        /// <param name="content">The visual element to present.</param>
        public AdornerContentPresenter(UIElement adornedElement, Visual content) : this(adornedElement) {
            // OnRender casts Content to FrameworkElement to size it, so a Visual passed here must
            // be a FrameworkElement.
            this.Content = content;
        }

        /// <summary>
        /// Gets or sets the visual content.
        /// </summary>
        public object Content {
            get {
                // Content lives on the inner presenter, so replacing it swaps what is shown
                // without changing the visual tree of the adorner.
                return this.contentPresenter.Content;
            }
            set {
                // Setting a new value re-templates the single presenter; no extra visual child is
                // ever added.
                this.contentPresenter.Content = value;
            }
        }

        /// <summary>
        /// Gets the number of child elements.
        /// </summary>
        protected override int VisualChildrenCount {
            get {
                // Always 1, since the constructor adds only the presenter, so GetVisualChild
                // accepts only index 0.
                return this.visuals.Count;
            }
        }

        /// <summary>
        /// Handles the desired size.
        /// </summary>
        /// <param name="constraint">The available size.</param>
        /// <returns>The desired size of the content.</returns>
        protected override Size MeasureOverride(Size constraint) {
            // Compute desired size for content.
            this.contentPresenter.Measure(constraint);

            // Return desired size.
            return this.contentPresenter.DesiredSize;
        }

        /// <summary>
        /// Assigns the render size of the content.
        /// </summary>
        /// <param name="drawingContext">A <see cref="DrawingContext"/> for rendering.</param>
        protected override void OnRender(DrawingContext drawingContext) {
            // Assign width and height to the content.
            if (this.Content != null) {
                ((FrameworkElement)this.Content).Width = this.AdornedElement.RenderSize.Width;
                ((FrameworkElement)this.Content).Height = this.AdornedElement.RenderSize.Height;
            }

            // Call the base handler.
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Positions child elements and determines a size for a <see cref="FrameworkElement"/> derived class. 
        /// </summary>
        /// <param name="finalSize">The final area that is used to position and size the children.</param>
        /// <returns>The actual size that is used after the element is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size finalSize) {
            // Assign the arrange size.
            this.contentPresenter.Arrange(new Rect(0, 0, finalSize.Width, finalSize.Height));

            // Return the render size of the content.
            return this.contentPresenter.RenderSize;
        }

        /// <summary>
        /// Overrides <see cref="GetVisualChild"/>, and returns a child at the specified index from a collection of child elements.
        /// </summary>
        /// <param name="index">The zero-based index of the requested child element in the collection.</param>
        /// <returns>The requested child element.</returns>
        protected override Visual GetVisualChild(int index) {
            // Return the child from the collection.
            return this.visuals[index];
        }
    }
}
