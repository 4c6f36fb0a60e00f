/*
 * Immutable id, description and count for the planned side of a row. IsEmpty accepts a null or
 * whitespace id, but it needs the description to be exactly empty and the count to be zero.
 */
using System;
using System.Windows.Controls;
using Infrastructure.Extensions;

namespace Galtenix.Components.UI.Views.Mapping
{
    public abstract class PlannedBase
    {
        protected PlannedBase(string id, string description, int count)
        {
            Id = id;
            Description = description;
            Count = count;
        }

        public string Id { get; private set; }
        public string Description { get; private set; }
        public int Count { get; private set; }

        public bool IsEmpty { get { return String.IsNullOrWhiteSpace(Id) && Description == string.Empty && Count == 0; } }
    }
}
