/*
 * View configuration whose content is given by a view type.
 */
using System;

namespace Galtenix.Client.MainViews.Configuration
{
    interface ICustomViewConfiguration : IViewConfiguration
    {
        Type ViewType { get; }
    }
}
