/*
 * Maps pairs of an entity type and a view model type to the ribbon tab that belongs to them in the
 * room templates perspective. The table is filled once in the constructor, and the class is itself
 * the dictionary, so lookups work directly on it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Desktop.Common.Focus;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.RoomTemplateList;
using Desktop.Common.Files;
using Desktop.Common.Images.ViewModels;
using Desktop.Rooms.TemplateOccurrences;
using Desktop.Rooms.TemplateUsageList;
using Domain;

namespace Galtenix.Client.MainViews.RoomTemplates
{
    /// <summary>
    /// The key pairs an entity type with a view model type, so the same entity shown in a different
    /// view model needs its own entry.
    /// </summary>
    internal class RoomTemplatesPerspectiveFocusRules : Dictionary<Tuple<Type, Type>, TabType>, IFocusRules
    {
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each pair may appear only once.
        /// </summary>
        public RoomTemplatesPerspectiveFocusRules()
        {
            // This pair matches the type arguments of the open-template command on the templates
            // tab.
            Add(Tuple.Create(typeof(RoomTemplate), typeof(RoomTemplateListViewModel)), TabType.RoomTemplates);
            Add(Tuple.Create(typeof(Image), typeof(ImagePaneViewModel)), TabType.Images);
            Add(Tuple.Create(typeof(File), typeof(FilePanelViewModel)), TabType.Documents);
            // A room in the template usage list also leads to the templates tab, so two entries
            // share that tab.
            Add(Tuple.Create(typeof(Room), typeof(TemplateUsageListViewModel)), TabType.RoomTemplates);
            // This pair points to the equipment/occurrence tab.
            Add(Tuple.Create(typeof(TemplateOccurrence), typeof(TemplateOccurrenceList)), TabType.RoomTemplateOccurrences);
        }
    }
}
