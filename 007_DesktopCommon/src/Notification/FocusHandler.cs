/*
 * Tracks which pane view model type and which entity type currently hold focus, and announces each
 * change through Changed, entity type first and pane view model type second. The Set overloads
 * differ in what they receive. A single type is paired with its counterpart through Mediator, two
 * types are stored as passed, and the source overloads also hand a source object to the event.
 * Each Set overload returns early when its compared value is unchanged, so handlers are not raised
 * again for the same focus. Clear has no such check and fires every time, with both values null.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Frontend.WPF.View;
using Infrastructure.Notification;
using Infrastructure.Extensions;
using Frontend.Infrastructure.Notification;
using Desktop.Common.ViewModels;
using Desktop.Common.Panes;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Notification
{
	/// <include file='doc/Handlers.xml' path='doc/members[@name="FocusHandler"]/*'/>
    public class FocusHandler : IHandlerHolder
    {
		#region Changed
		/// <include file='doc/Handlers.xml' path='doc/members[@name="Changed"]/*'/>

		public WeakEvent<Type, Type> Changed = new WeakEvent<Type, Type>();
        #endregion

        /// <summary>
        /// Both fields start null and become null again after Clear; every Set overload writes both
        /// before firing, so handlers and the two getters see a matching pair.
        /// </summary>
        private Type focusedPaneViewModelType;
        private Type focusedEntityType;

        #region Set

        /// <include file='doc/Handlers.xml' path='doc/members[@name="Set<TViewModel>"]/*'/>
        public void Set<TViewModel>() where TViewModel : IPaneViewModel { Set(typeof(TViewModel)); }

        /// <include file='doc/Handlers.xml' path='doc/members[@name="Set<TViewModel,TItem>"]/*'/>
        public void Set<TViewModel, TItem>()
            where TViewModel : IPaneViewModel
        {
            Set(typeof(TViewModel), typeof(TItem));
        }

        /// <include file='doc/Handlers.xml' path='doc/members[@name="Set(ViewModel)"]/*'/>
        public void Set(Type focusedPaneViewModelType)
        {
            // Only the pane view model type is compared; if it matches, the entity type is not
            // looked up again and nothing fires.
            if (focusedPaneViewModelType == this.focusedPaneViewModelType)
            {
                return;
            }
            this.focusedPaneViewModelType = focusedPaneViewModelType;
            // The entity type comes from Mediator.GetEntityType instead of a parameter, and unlike
            // the two-type overloads, no debug-only type check runs here.
            focusedEntityType = Mediator.GetEntityType(focusedPaneViewModelType);
            Changed.Fire(focusedEntityType, this.focusedPaneViewModelType);


            PrintTraceFocusChangedLine();
        }

        /// <include file='doc/Handlers.xml' path='doc/members[@name="Set(Entity),ViewModel"]/*'/>
        /// <include file='doc/Handlers.xml' path='doc/members[@name="ThrowIfTypeIsViewModel"]/*'/>
        public void Set(Type focusedPaneViewModelType, Type focusedEntityType)
        {
            // Both checks carry [Conditional("DEBUG")], so these calls are removed from release
            // builds and any pair of types is then stored as given.
            ThrowIfTypeIsViewModel(focusedEntityType);
            ThrowIfTypeIsNotViewModel(focusedPaneViewModelType);

            // Focus counts as unchanged only when both types match; a change in just one of them
            // still fires Changed.
            if (this.focusedEntityType == focusedEntityType && this.focusedPaneViewModelType == focusedPaneViewModelType)
            {
                return;
            }

            this.focusedPaneViewModelType = focusedPaneViewModelType;
            this.focusedEntityType = focusedEntityType;
            Changed.Fire(this.focusedEntityType, this.focusedPaneViewModelType);

            PrintTraceFocusChangedLine();
        }

        /// <include file='doc/Handlers.xml' path='doc/members[@name="Set(Entity),Source"]/*'/>
        public void Set(Type itemType, object source)
        {
            // Only the entity type is compared here, so a repeated item type fires nothing even
            // when the source differs.
            if (focusedEntityType == itemType)
            {
                return;
            }

            focusedEntityType = itemType;
            // The pane view model type is looked up from the item type, the reverse of the lookup
            // in Set(Type).
            focusedPaneViewModelType = Mediator.GetPaneViewModelType(itemType);
            Changed.Fire(focusedEntityType, focusedPaneViewModelType, source);
            PrintTraceFocusChangedLine();
        }

        /// <include file='doc/Handlers.xml' path='doc/members[@name="Set(View,Entity),Source"]/*'/>
        /// <include file='doc/Handlers.xml' path='doc/members[@name="ThrowIfTypeIsViewModel"]/*'/>
        public void Set(Type focusedPaneViewModelType, Type focusedEntityType, object source)
        {
            ThrowIfTypeIsViewModel(focusedEntityType);
            ThrowIfTypeIsNotViewModel(focusedPaneViewModelType);

            if (this.focusedEntityType == focusedEntityType && this.focusedPaneViewModelType == focusedPaneViewModelType)
            {
                return;
            }

            this.focusedPaneViewModelType = focusedPaneViewModelType;
            this.focusedEntityType = focusedEntityType;
            Changed.Fire(this.focusedEntityType, this.focusedPaneViewModelType, source);
            PrintTraceFocusChangedLine();
        }

        /// <include file='doc/Handlers.xml' path='doc/members[@name="Clear"]/*'/>
        public void Clear()
        {
            // No early return: Changed fires with (null, null) even when nothing was focused, and
            // the trace line is written each time.
            focusedEntityType = null;
            focusedPaneViewModelType = null;
            Changed.Fire(focusedEntityType, focusedPaneViewModelType);
            Trace.WriteLine("Clear", "Focus");
        }
        /// <include file='doc/Handlers.xml' path='doc/members[@name="GetFocusedPaneViewModelType"]/*'/>
        public Type GetFocusedPaneViewModelType() { return focusedPaneViewModelType; }

        /// <include file='doc/Handlers.xml' path='doc/members[@name="GetFocusedEntityType"]/*'/>
        public Type GetFocusedEntityType() { return focusedEntityType; }

        #endregion

        /// <include file='doc/Handlers.xml' path='doc/members[@name="RemoveHandlersFor"]/*'/>
        public void RemoveHandlersFor(object obj)
        {
            Changed.RemoveHandlerFor(obj);
        }

        #region Private
        [Conditional("DEBUG")]
        private static void ThrowIfTypeIsViewModel(
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Done on many time.")] 
            Type focusedEntityType)
        {
            // IsAssignableFrom returns false for a null argument, so a null entity type passes
            // this check.
            if (typeof(IViewModelBase).IsAssignableFrom(focusedEntityType))
            {
                throw new ArgumentException("This parameter should not be a viewmodel");
            }
        }

        [Conditional("DEBUG")]
        private static void ThrowIfTypeIsNotViewModel(
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Done on many time.")] 
            Type focusedPaneViewModelType)
        {
            // A null pane type is accepted, so an entity can be focused with no pane view model
            // type.
            if (focusedPaneViewModelType == null)
            {
                return;
            }
            if (!typeof(IViewModelBase).IsAssignableFrom(focusedPaneViewModelType))
            {
                throw new ArgumentException("This parameter needs to be a ViewModel");
            }
        }
        #endregion

        private void PrintTraceFocusChangedLine()
        {
            // Only the entity type goes into the trace text, under the "Focus" category.
            Trace.WriteLine("{0}: Set ".FormatWith(focusedEntityType), "Focus");
        }
    }
}
