/*
 * Splits a sequence into picked and other items, testing each item once against a condition, and
 * returns both parts through a private container that implements IEnumerableDivided.
 */
namespace AddIns.Revit.Import.Instances.ContextSystem
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class Extentions
    {
        /// <summary>
        /// Divide list to others and the selected items.
        /// </summary>
        public static IEnumerableDivided<TPicked, T> Divide<TPicked, T>(this IEnumerable<T> items, Func<T, bool> condition, Func<T, TPicked> transform)
        {
            // The list is built here so that condition runs exactly once per item, and both parts
            // below reuse its result instead of calling condition again.
            var enumeratedItems = items.Select(x => new { Item = x, IsPicked = condition(x) }).ToList();

            // Others is copied into a list, but Picked stays lazy, so transform runs again each
            // time Picked is enumerated.
            return new Container<TPicked, T>()
            {
                Picked = enumeratedItems.Where(x => x.IsPicked).Select(x => x.Item).Select(x => transform(x)),
                Others = enumeratedItems.Where(x => !x.IsPicked).Select(x => x.Item).ToList()
            };
        }

        class Container<TPicked, T> : IEnumerableDivided<TPicked, T>
        {
            public IEnumerable<TPicked> Picked { get; set; }

            public IEnumerable<T> Others { get; set; }
        }
    }
}
