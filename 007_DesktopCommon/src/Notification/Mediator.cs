/*
 * Acts as a shared hub that hands out one selection context per type, plus lazily built focus and
 * views handlers, so view models can register handlers and later drop them all in one call.
 * Contexts are created on first request, either generically or by reflection from a Type, and both
 * routes store a MediatorContext of that type under the same key. The static ViewModelMappings
 * table pairs view model types with entity types and must be assigned before its lookup methods
 * run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.ViewModels;
using Desktop.Common.Panes;
using Frontend.Infrastructure.Notification;
using Infrastructure.Framework.Configuration;
using Ninject;
using PGK.Extensions;

namespace Desktop.Common.Notification {
    public class Mediator {
        /// <summary>
        /// Keys are view model types and values are entity types; every lookup below scans it
        /// linearly.
        /// </summary>
        public static System.Collections.Generic.Dictionary<Type, Type> ViewModelMappings;
        private static Mediator instance;

        public static Mediator Instance
        {
            get { return instance ?? (instance = new Mediator()); }
        }

        private readonly IDictionary<Type, ISelectionHolder> contexts = new ConcurrentDictionary<Type, ISelectionHolder>();
        private FocusHandler focus;
        public FocusHandler Focus {
            get { return focus ?? (focus = new FocusHandler()); }
        }
        private ViewsHandler views;
        public ViewsHandler Views {
            // The pane factory is resolved from the DI container only on first access, then
            // reused.
            get { return views ?? (views = new ViewsHandler(Frontend.Infrastructure.DI.Container.Instance.Get<IPaneFactory>())); }
        }

        public static bool ContainsViewModelType(System.Type viewModelType) {
            return ViewModelMappings.Any(pair => pair.Key == viewModelType);
        }

        public static System.Type GetEntityType(System.Type viewModelType) {
            return
                ViewModelMappings.Where(x => x.Key == viewModelType).Select(x => x.Value).FirstOrDefault();
        }
        /// <summary>
        /// Reverse lookup by value: if several view models map to one entity type, the first in
        /// enumeration order wins, and null comes back when none matches.
        /// </summary>
        public static System.Type GetPaneViewModelType(System.Type itemType) {
            return
                ViewModelMappings.Where(x => x.Value == itemType).Select(x => x.Key).FirstOrDefault();
        }

        public MediatorContext<T> For<T>() {
            Type key = typeof(T);

            if (!contexts.ContainsKey(key)) {
                contexts[key] = new MediatorContext<T>();
            }

            // The cast holds even when For(Type) created the entry, since both paths store a
            // MediatorContext of the key type.
            return (MediatorContext<T>) contexts[key];
        }

        public ISelectionHolder For(Type type) {
            if (!contexts.ContainsKey(type)) {
                CreateMediatorContextFor(type);
            }

            return contexts[type];
        }

        public void RemoveAllHandlersFor(object baseMidafenViewModel) {
            if (baseMidafenViewModel == null) {
                return;
            }

            foreach (ISelectionHolder context in contexts.Values) {
                context.RemoveHandlersFor(baseMidafenViewModel);
            }

            // Reading Focus and Views here creates them if they do not exist yet.
            Focus.RemoveHandlersFor(baseMidafenViewModel);
            Views.RemoveHandlersFor(baseMidafenViewModel);
        }

        private void CreateMediatorContextFor(Type type) {
            object mediatorContext = Activator.CreateInstance(typeof (MediatorContext<>).MakeGenericType(type));
            contexts[type] = (ISelectionHolder) mediatorContext;
        }
    }
}
