/*
 * Defines a Ninject module whose Load override adds no bindings.
 */
using Ninject;
using Ninject.Modules;

namespace Desktop.Articles.Configuration
{
    public class ArticlesModule : NinjectModule
    {
        /// <summary>
        /// Ninject calls Load when a kernel loads this module.
        /// </summary>
        public override void Load()
        {
        }
    }
}
