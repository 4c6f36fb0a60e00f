/*
 * Decides whether the project has any models linked to enabled projects, using a database count
 * that is computed once and cached.
 */
using System;
using Domain;
using Infrastructure.Data;

namespace Desktop.Common.Commands
{
    public class ProjectHasCatendaModelsCheck : IStaticPermissionCheck
    {
        private readonly Lazy<bool> evaluateLazy;
        public ProjectHasCatendaModelsCheck(ISqlExecuter executer, IProject project) {
            // The query runs on the first HasPermission read, not at construction. Later reads
            // return the cached result, so this instance never sees models added afterwards.
            evaluateLazy = new Lazy<bool>(() => Evaluate(project, executer));
        }

        public bool HasPermission { get { return evaluateLazy.Value; } }

        private bool Evaluate(IProject project, ISqlExecuter executer)
        {
            string sql = "select count(*) from catenda_models m " +
                        "join catenda_projects cp on (cp.catenda_project_id = m.catenda_project_id) " +
                        "where cp.project_id = :pid and cp.enabled = true";
            var parameters = new ParamDictionary {["pid"] = project.Id};
            // Any count above zero gives true; the project id is bound to the :pid parameter.
            return executer.ExecuteScalar<int>(sql, parameters) > 0;
        }
    }
}
