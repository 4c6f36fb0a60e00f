using System;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Images.ViewModels
{
    /// <summary>
    /// The image pane's part that joins it to its scope (held nowhere; its handlers stand in
    /// ImagePaneViewModel.cs): it follows the focused entity type's selection, and the scope's image
    /// add, edit and delete events.
    /// </summary>
    public partial class ImagePaneViewModel
    {
        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();

            Scope.Focus.Changed += OnGlobalFocusChanged;
            Scope.For<Domain.Image>().Add.After += OnImageAddedGlobal;
            Scope.For<Domain.Image>().Edit.After += OnImageEdited;
            Scope.For<Domain.Image>().Delete.After += OnImageDeleted;

            // The entity types that have images (the image services' types).
            BindSupportImageEntityToScope<Article>();
            BindSupportImageEntityToScope<Occurrence>();
            BindSupportImageEntityToScope<Product>();
            BindSupportImageEntityToScope<Room>();
            BindSupportImageEntityToScope<RoomTemplate>();
            BindSupportImageEntityToScope<RoomLevel>();
            BindSupportImageEntityToScope<ProjectEntity>();

            BackForward.SelectionChanged += OnSelectionChanged;
        }

        /// <summary>
        /// While visible, the pane shows the images of the selection of the focused entity type; a
        /// focused type without images empties it, and focusing the pane itself keeps what it shows.
        /// </summary>
        private void OnGlobalFocusChanged(Type entityType)
        {
            if (!IsPaneVisible || entityType == typeof(Domain.Image))
                return;

            if (entityType == typeof(Article))
                SetToScopeSelection<Article>();
            else if (entityType == typeof(Occurrence))
                SetToScopeSelection<Occurrence>();
            else if (entityType == typeof(Product))
                SetToScopeSelection<Product>();
            else if (entityType == typeof(Room))
                SetToScopeSelection<Room>();
            else if (entityType == typeof(RoomTemplate))
                SetToScopeSelection<RoomTemplate>();
            else if (entityType == typeof(RoomLevel))
                SetToScopeSelection<RoomLevel>();
            else if (entityType == typeof(ProjectEntity))
                SetToScopeSelection<ProjectEntity>();
            else
                ClearImagesPane();
        }
    }
}
