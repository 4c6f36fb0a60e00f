/*
 * Holds the shapes for a base equipment occurrence, which may be absent, grouped with its systems,
 * each item flagged with whether it is selected in the model. It also adds a Divide extension that
 * splits a sequence into the transformed items that meet a condition and the untouched items that
 * do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galtenix.Components;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Torvoza.Galtenix.Revit.Systems;

namespace AddIns.Revit.Import.Instances.ContextSystem {
    /// <summary>
    /// Pairs an optional base equipment occurrence with the systems grouped under it.
    /// </summary>
    public class BaseEquipmentWithSystemsContainer {
        public Maybe<BaseEquipmentContainer> BaseEquipment { get; set; }
        public IEnumerable<SystemContainer> Systems { get; set; }
    }

    public class BaseEquipmentContainer {
        public IAmInModelComponent Occurrence { get; set; }
        public bool IsSelectedInModel { get; set; }
    }

    public class SystemContainer {
        public IAmInModelSystem System { get; set; }
        public bool IsSelectedInModel { get; set; }
    }

    public static class Extentions {
        /// <summary>
        /// The condition runs exactly once per item, because the pairs are built into a list up
        /// front. Others is also built into a list, but Picked stays lazy, so transform runs again
        /// each time Picked is enumerated. For example, items 1,2,3 with condition "odd" and
        /// transform x*10 give Picked 10,30 and Others [2].
        /// </summary>
        public static IEnumerableDivided<TPicked, T> Divide<TPicked, T>(this IEnumerable<T> items, Func<T, bool> condition, Func<T, TPicked> transform) {
            var l = items.Select(x => new PickCandidate<T, bool>(x, condition(x))).ToList();
            return new Container<TPicked, T>
            {
                Picked = l.Where(x => x.IsPicked).Select(x => x.Item).Select(x => transform(x)),
                Others = l.Where(x => !x.IsPicked).Select(x => x.Item).ToList()
            };
        }
        /// <summary>An item with the condition's answer for it (Divide pairs them).</summary>
        class PickCandidate<TItem, TPicked> {
            public PickCandidate(TItem item, TPicked isPicked) {
                Item = item;
                IsPicked = isPicked;
            }
            public TItem Item { get; }
            public TPicked IsPicked { get; }
        }
        /// <summary>
        /// Plain holder that Divide returns through the IEnumerableDivided interface.
        /// </summary>
        class Container<TPicked, T> : IEnumerableDivided<TPicked, T> {
            public IEnumerable<TPicked> Picked { get; set; }
            public IEnumerable<T> Others { get; set; }
        }
    }
}
