/*
 * Builds new in-memory occurrences from articles, deletes occurrences in bulk, and marks one
 * system as an occurrence's primary system. The factory relies on the primary-system service: when
 * a system is given, the new occurrence is first made a member of that one system, and only then
 * is that system set as primary. The primary-system service may reload the primary-system
 * attribute from the database before writing it, and it refuses a system the occurrence is not a
 * member of.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Domain.Services.Component
{
    public class ComponentFactory : IComponentFactory
    {
        private readonly IPrimarySystemService primarySystemService;

        public ComponentFactory(IPrimarySystemService primarySystemService)
        {
            this.primarySystemService = primarySystemService;
        }

        public Occurrence CreateComponentFromArticle(Article article, IProject project, System system = null)
        {
            // Quantity starts at 1 and the project id comes from the passed project; nothing is
            // saved to the database here.
            var occss = new Occurrence
            {
                Article = article,
                Quantity = 1,
                ProjectId = project.Id
            };

            if (system != null)
            {
                // Membership has to be set before SetPrimarySystem, which returns false without
                // writing anything unless the system is in MemberOfSystems; that return value is
                // ignored here.
                occss.MemberOfSystems = new List<System> { system };
                primarySystemService.SetPrimarySystem(occss, system);
            }
            
            return occss;
        }

        public IEnumerable<Occurrence> CreateComponentsFromArticles(IEnumerable<Article> articles, IProject project, System system = null)
        {
            // ToList runs the creation once, so enumerating the result again does not build new
            // Occurrence objects each time.
            return articles.Select(article => CreateComponentFromArticle(article, project, system)).ToList();
        }
    }
    
    public class DeleteComponentService : IDeleteComponentService
    {
        private readonly ISqlExecuter sqlExecuter;
        private readonly DbItemMapper<Occurrence> mapper;

        public DeleteComponentService(ISqlExecuter sqlExecuter, DbItemMapper<Occurrence> mapper)
        {
            this.sqlExecuter = sqlExecuter;
            this.mapper = mapper;
        }

        public bool DeleteComponents(IEnumerable<Occurrence> occurrences)
        {
            var deleter = new MultiDbItemPersister<Occurrence>(mapper, sqlExecuter);
            return deleter.Delete(occurrences);
        }
    }

    public class PrimarySystemService : IPrimarySystemService
    {
        private readonly ItemPropertyMapper<Occurrence> mapper;
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public PrimarySystemService(ItemPropertyMapper<Occurrence> mapper, ISqlExecuter executer, IProject project)
        {
            this.mapper = mapper;
            this.executer = executer;
            this.project = project;
        }

        public bool SetPrimarySystem(Occurrence occurrence, System system)
        {
            var primarySystemDef = mapper.GetExtraRelatedPropertyDefinition<PrimarySystem>();
            // When the primary-system attribute is not loaded on the occurrence, only that one
            // property is reloaded from the database, so SetValue below writes to a loaded
            // attribute.
            if (!occurrence.HasAttribute(primarySystemDef))
            {
                var reloader = new OccurrenceMapperBuilder(new OccurrenceMapper(), executer, project);
                reloader.Reload(occurrence, new []{ primarySystemDef } );
            }
            
            // A system the occurrence does not belong to is rejected with false, and the
            // occurrence is left unchanged.
            if (!occurrence.MemberOfSystems.Contains(system)) return false;
            
            // Only the system id is stored in the primary-system value.
            occurrence.SetValue(primarySystemDef, new PrimarySystem{Id = system.Id});
            return true;
        }
    }
}
