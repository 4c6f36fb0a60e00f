/*
 * Maps a LinkedInstancesGroup to a UI Group, with mapChild passed in for mapping further groups.
 * CanMap tests whether this mapper applies to a group.
 */
using System;
using Integration.Components;

namespace Galtenix.Components.UI.Views.Mapping
{
    public interface IMapGroups
    {
        Group MapFrom(LinkedInstancesGroup group, Func<LinkedInstancesGroup, Group> mapChild);

        bool CanMap(LinkedInstancesGroup instance);
    }
}
