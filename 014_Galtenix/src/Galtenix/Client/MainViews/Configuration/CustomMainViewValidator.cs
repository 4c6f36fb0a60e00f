/*
 * Rejects a custom view configuration whose ViewType does not implement IView, throwing
 * ArgumentException.
 */
using System;
using System.Linq;
using Frontend.WPF.View;

namespace Galtenix.Client.MainViews.Configuration
{
    class CustomMainViewValidator
    {
        internal void Validate(ICustomViewConfiguration customViewConfiguration)
        {
            // GetInterfaces includes interfaces inherited through base classes. A null
            // configuration or ViewType throws NullReferenceException here first.
            if (!customViewConfiguration.ViewType.GetInterfaces().Contains(typeof(IView)))
            {
                throw new ArgumentException("The custom view must implement IView", nameof(customViewConfiguration));
            }
        }
    }
}
