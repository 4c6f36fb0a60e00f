/*
 * Keeps a responsibility property in line with a checkbox. When the checkbox turns true and the
 * target's current responsibility matches none that the user may write, the target definition's
 * value options are refreshed, the target is reset, and the first writable responsibility, if
 * there is one, is assigned to it.
 */
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Property;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Property.PropertyChangedActions
{
    internal class UpdateResponsibilityOnCheckboxChanged<T> : IPropertyChangedAction
        where T : DbParametricItem, new()
    {
        private readonly Func<IList<Responsibility>> writableResponsibilitiesForCurrentUser;

        public UpdateResponsibilityOnCheckboxChanged(IDisplayableAttributeDefinition sourceDefinition, IDisplayableAttributeDefinition targeDefinition, Func<IList<Responsibility>> writableResponsibilitiesForCurrentUser)
        {
            this.writableResponsibilitiesForCurrentUser = writableResponsibilitiesForCurrentUser;
            SourceDefinitions = new List<IDisplayableAttributeDefinition> { sourceDefinition };
            TargetDefinition = targeDefinition;
        }

        public IEnumerable<IDisplayableAttributeDefinition> SourceDefinitions { get; }

        public IDisplayableAttributeDefinition TargetDefinition { get; }

        public bool PropertyShouldNowBeReadOnly { get; }

        public void SourceChanged(IProperty source, IProperty target, IEnumerable<IProperty> relatedProperties, bool isSaving, bool hasChanged)
        {
            // Nothing happens while saving or while the checkbox has no value, and a false value
            // leaves the target unchanged.
            if (isSaving || source.Value == null) return;

            // The cast assumes the source value is a bool. new T[1] is an array holding one null
            // entry, not a T instance.
            if ((bool)source.Value && !UserHasAccssToCurrentResponsibility(target))
            {
                (TargetDefinition as IRefreshValueOptions)?.RefreshValueOptions(new T[1]);
                target.Reset();
                // The target stays reset if the user has no writable responsibility.
                var responsibility = writableResponsibilitiesForCurrentUser().FirstOrDefault();
                if (responsibility != null) target.Value = responsibility;
            }
        }

        /// <summary>
        /// Matches on Code, and the delegate is called again for each check. An empty target has a
        /// null code, so it counts as accessible only if the writable list holds a null entry or
        /// one whose Code is null.
        /// </summary>
        private bool UserHasAccssToCurrentResponsibility(IProperty target) => 
            writableResponsibilitiesForCurrentUser().Any(i => i?.Code == ((Responsibility)target.Value)?.Code);

        /// <summary>
        /// Loading takes no action; only checkbox changes drive this behaviour.
        /// </summary>
        public void PropertyHasBeenLoaded(IProperty target, IEnumerable<IProperty> relatedProperties)
        {
        }
    }
}
