using Desktop.Common.Property;
using Desktop.Common.Property.Providers;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using System;

namespace Desktop.Common.Files
{
    /// <summary>
    /// Describes a displayable properties view-model provider for files.
    /// </summary>
    public class FileDisplayablePropertiesProvider : PropertyPanelTypeViewModelProviderBase
    {
        private readonly Func<FileEditPropertiesViewModel> fileEditPropertiesViewModelFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDisplayablePropertiesProvider" /> class.
        /// </summary>
        /// <param name="scope">The scoped mediator.</param>
        /// <param name="fileEditPropertiesViewModelFactory">The file edit properties view-model factory.</param>
        public FileDisplayablePropertiesProvider(Mediator scope, Func<FileEditPropertiesViewModel> fileEditPropertiesViewModelFactory)
            : base(scope)
        {
            this.fileEditPropertiesViewModelFactory = fileEditPropertiesViewModelFactory;
        }

        /// <summary>
        /// Determines whether the specified type is eligible for provideing.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>
        /// <c>true</c> if the specified type is eligible for provideing; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanProvideFor(Type type)
        {
            // Exact type match, so panels for concrete file subclasses are not served by this
            // provider.
            return type == typeof(File);
        }

        /// <summary>
        /// Creates a properties view-model for the given type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="view">The view.</param>
        /// <returns>
        /// The properties viewmodel
        /// </returns>
        public override IDynamicPropertiesViewModel CreateViewModelForType(Type type, IView view)
        {
            // Each call creates a new view model; the type and view arguments are not used.
            return this.fileEditPropertiesViewModelFactory();
        }
    }
}
