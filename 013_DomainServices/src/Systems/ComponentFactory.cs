/*
 * Creates in-memory Occurrence components from articles, each with quantity 1 and the current
 * project's id, optionally placed in one system that becomes the primary one.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Systems
{
    public class ComponentFactory : IComponentFactory
    {
        private readonly IPrimarySystemService primarySystemService;
        private readonly IProject project;

        public ComponentFactory(IPrimarySystemService primarySystemService, IProject project)
        {
            this.primarySystemService = primarySystemService;
            this.project = project;
        }

        /// <summary>
        /// With a system, the occurrence belongs only to that system and the primary-system service
        /// marks it primary; without one, the membership list is empty rather than null.
        /// </summary>
        public Occurrence CreateComponentFromArticle(Article article, System system = null)
        {
            var result = new Occurrence
            {
                Article = article,
                Quantity = 1,
                ProjectId = project.Id
            };
            if (system != null)
            {
                result.MemberOfSystems = new List<System> { system };
                primarySystemService.SetPrimarySystem(result, system);
            }
            else
            {
                result.MemberOfSystems = new List<System>();
            }
            return result;
        }

        public IEnumerable<Occurrence> CreateComponentsFromArticles(IEnumerable<Article> articles, System system = null)
        {
            // ToList creates all occurrences right away, each sharing the same system, so
            // enumerating the result again does not create new ones.
            return articles.Select(article => CreateComponentFromArticle(article, system)).ToList();
        }
    }
}
