using Integration.Components.Grouping;
using Integration.Components.Security;
using Ninject.Modules;

namespace Integration.Components
{
    /// <summary>
    /// Binds this part's own implementations that the host's modules leave open: the group factories
    /// of the grouper chain (the host binds the groupers), the occurrence and model-link services of
    /// the occurrence command handlers, and the article rule of their security descriptor.
    /// The add-ins load it after their container is built (RevitConfiguration.Configure).
    /// </summary>
    public class ImplementationsModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IOccurrenceGroupFactory>().To<OccurrenceGroupFactory>();
            Bind<IRoomGroupFactory>().To<RoomGroupFactory>();
            Bind<IArticleGroupFactory>().To<ArticleGroupFactory>();
            Bind<ISystemGroupFactory>().To<SystemGroupFactory>();

            Bind<Services.Domain.IOccurrenceService>().To<Services.Domain.OccurrenceService>();
            Bind<IModelLinkService>().To<ModelLinkService>();

            Bind<ArticleIsEditable>().ToMethod(c => new ArticleIsEditableImp().GetImplementation());
        }
    }
}
