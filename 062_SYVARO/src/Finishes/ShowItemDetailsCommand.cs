/*
 * A delegate command that can also open item details for a single article. It does this by calling
 * a ShowItemDetails(int) method, found by reflection, on a shared window object.
 */
namespace SYVARO.Finishes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using Frontend.Infrastructure.Commands;

    public class ShowItemDetailsCommand : DelegateCommand
    {
        public ShowItemDetailsCommand(Action<object> execute): base(execute)
        {
        }

        public ShowItemDetailsCommand(Action<object> execute, Predicate<object> canExecute): base(execute, canExecute)
        {
        }

        /// <summary>
        /// Static, so it is shared by every instance; Show does nothing until it is set.
        /// </summary>
        public static object VulcanWindowSource { get; set; }

        public void Show(IList<Article> articles)
        {
            if (ShowItemDetailsCommand.VulcanWindowSource == null)
            {
                return;
            }

            // Details open only for exactly one article, so a list of zero or two articles is
            // ignored.
            if (articles.Count != 1)
            {
                return;
            }

            // The lookup runs on the object's runtime type for a public ShowItemDetails(int). If
            // there is no such method, GetMethod returns null and the call throws.
            ShowItemDetailsCommand.VulcanWindowSource.GetType()
                .GetMethod("ShowItemDetails", new[] { typeof(int) })
                .Invoke(ShowItemDetailsCommand.VulcanWindowSource, new object[] { articles.First().Id });
        }
    }
}
