/*
 * Builds unsaved Occurrence objects from articles for a project, each with quantity 1. When a
 * system is passed, the occurrence is also placed in that system and the injected primary-system
 * service marks it as primary.
 */
namespace Domain.Services.Components
{
    using global::System.Collections.Generic;
    using global::System.Linq;

    public class ComponentFactory : IComponentFactory
    {
        private readonly IPrimarySystemService primarySystemService;

        public ComponentFactory(IPrimarySystemService primarySystemService)
        {
            this.primarySystemService = primarySystemService;
        }

        /// <summary>
        /// Creates one occurrence; without a system it gets an empty membership list, never null.
        /// </summary>
        public Occurrence CreateComponentFromArticle(Article article, IProject project, System system = null)
        {
            var component = new Occurrence
            {
                Article = article,
                Quantity = 1,
                ProjectId = project.Id
            };

            if (system != null)
            {
                component.MemberOfSystems = new List<System> { system };
                // Membership must be assigned first, because SetPrimarySystem only writes the
                // value when the system is already in MemberOfSystems; its boolean result is
                // ignored here.
                this.primarySystemService.SetPrimarySystem(component, system);
            }
            else
            {
                component.MemberOfSystems = new List<System>();
            }

            return component;
        }

        public IEnumerable<Occurrence> CreateComponentsFromArticles(IEnumerable<Article> articles, IProject project, System system = null)
        {
            // ToList runs the factory for every article at once, so every SetPrimarySystem call
            // happens here and not on later enumeration; all results share the same system
            // instance.
            return articles.Select(article => this.CreateComponentFromArticle(article, project, system)).ToList();
        }
    }
}
