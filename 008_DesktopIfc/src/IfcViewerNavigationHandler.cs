/*
 * Drives a 3D IFC viewer: it switches preset view types, viewpoints and zoom, and it marks,
 * colors, isolates or hides objects by GUID. Two sets of state sit side by side. MarkedObjects
 * holds the highlighted GUIDs, and coloredObjects groups other GUIDs by the color they were
 * painted. Reset, highlight and isolate read both sets to repaint or filter the viewer.
 * SetViewType records the chosen type, and ToggleIsolate reuses it when it resets.
 */
using Infrastructure.Extensions;
using Integration.IfcViewer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Desktop.Ifc
{
	[CLSCompliant(false)]
	public class IfcViewerNavigationHandler : IIfcViewerNavigationHandler
	{
		private static readonly Color MarkColor = Color.FromArgb(255, 241, 97, 38);
		private static readonly Color LightColor = Color.FromArgb(51, 241, 97, 38);
		private static readonly Color TransparentColor = Color.FromArgb(51, 147, 149, 152);
		private readonly EvrevelViewerForm viewer;
		/// <summary>
		/// GUIDs grouped by paint color. ColorObjects fills it, ReColorObjects repaints from it,
		/// and ClearHighlightedAndColoredObjects empties it.
		/// </summary>
		private readonly Dictionary<Color, IList<string>> coloredObjects = new Dictionary<Color, IList<string>>();
		private ViewType currentViewType;

		public IfcViewerNavigationHandler(EvrevelViewerForm viewer)
		{
			this.viewer = viewer;
			MarkedObjects = new Dictionary<string, Color>();

			// Applies the navigation style when the viewer signals it is ready, rather than at
			// construction.
			this.viewer.ViewerReady += ViewerOnViewerReady;
		}

		/// <summary>
		/// Passes subscriptions straight to the viewer's own event, so the viewer holds the
		/// handlers, not this object.
		/// </summary>
		public event EvrevelViewerForm.ViewerReadyHandler ViewerReady
		{
			add { viewer.ViewerReady += value; }
			remove { viewer.ViewerReady -= value; }
		}

		public ViewType CurrentViewType
		{
			get { return currentViewType; }
		}

		public Dictionary<string, Color> MarkedObjects { get; }
		public bool SpacesHidden { get; private set; }
		public bool Isolate { get; set; }

		private IEnumerable<string> ColoredObjects => coloredObjects.Values.SelectMany(i => i);

		public void SetViewType(ViewType type, IEnumerable<string> filterGuids = null)
		{
			// Materialized once, so the sequence is enumerated a single time and can be both
			// tested and passed on.
			string[] filter = filterGuids?.ToArray();
			switch (type)
			{
				case ViewType.All:
					SetViewPoint(ViewPoints.Perspective);
					viewer.ShowAllObjects();
					viewer.ResetAllBuildingColors();

					if (filter != null && filter.Any())
					{
						viewer.ShowOnlyObjects(filter);
					}
					break;
				case ViewType.Spaces:
					SetViewPoint(ViewPoints.Perspective);
					viewer.ShowOnlyInstancesOfClasses(new[] { "IfcSpace" });
					viewer.ColorAllObjects(TransparentColor);
					break;
				case ViewType.Systems:
					SetViewPoint(ViewPoints.Perspective);
					viewer.ShowAllObjects();
					viewer.ColorAllObjects(TransparentColor);
					break;
				case ViewType.SpaceDetails:
					SetViewPoint(ViewPoints.SpaceDetail);
					viewer.ShowAllObjects();
					viewer.ResetAllBuildingColors();
					if (MarkedObjects.Any())
					{
						viewer.LookAtObjectClipTop(MarkedObjects.Keys.FirstOrDefault(), MarkColor);
					}
					break;
				case ViewType.Storey:
					SetViewPoint(ViewPoints.Plan);
					viewer.ShowAllObjects();
					viewer.ResetAllBuildingColors();
					if (filter != null && filter.Any())
					{
						viewer.ShowOnlyObjects(filter);
					}

                    // Coverings are hidden after the filter is applied, so they stay hidden even
                    // if the filter lists them.
                    viewer.HideInstancesOfClasses(new[] { "IfcCovering" });
					break;
				default:
					// An unknown type throws before currentViewType is updated, so the recorded
					// type stays the previous one.
					throw new ArgumentOutOfRangeException("type", type, null);
			}

			currentViewType = type;
		}

		public void SetViewPoint(ViewPoints point)
		{
			viewer.SetViewPoint(point.ToString());
		}

		public void ZoomInTop()
		{
			viewer.LookAtObjectsFromTop(MarkedObjects.Keys);
		}

		public void ZoomInTopOnColoredObjects()
		{
			viewer.LookAtObjectsFromTop(ColoredObjects);
		}

		public void ZoomIn()
		{
			viewer.LookAtObjects(MarkedObjects.Keys);
		}

		public void ZoomInClip()
		{
			if (MarkedObjects.Any())
			{
				viewer.LookAtObjectClipTop(MarkedObjects.Keys.First(), Color.Empty);
			}
		}

		public void ZoomOut()
		{
			viewer.SetViewPoint(ViewPoints.Home.ToString());
		}

		public void Reset(ViewType resetViewType)
		{
			viewer.ShowAllObjects();
			viewer.ResetAllBuildingColors();
			viewer.ColorAllObjects(TransparentColor);
			// Marked objects are painted MarkColor here. The next call repaints them transparent
			// and empties both sets, and SetViewType then applies the view's own colors.
			viewer.ColorObjects(MarkedObjects.Keys, MarkColor, false);
			ClearHighlightedAndColoredObjects();
			SetViewType(resetViewType);
		}

		public void ClearHighlightedAndColoredObjects()
		{
			viewer.ColorObjects(MarkedObjects.Keys.Union(ColoredObjects), TransparentColor, false);
			MarkedObjects.Clear();
			coloredObjects.Clear();
		}

		public void SetOnlyTheseObjectsHighlighted(IEnumerable<string> guids, HighlightMode mode)
		{
			// Distinct keeps the later MarkedObjects.Add from throwing on duplicate keys. A null
			// sequence throws here.
			List<string> newGuids = guids.Distinct().ToList();
			// Restores the colors the viewer saved for the previously marked objects before they
			// lose their mark, then clears those saved colors.
			if (viewer.OldColors.Any())
			{
				foreach (var markedObject in MarkedObjects)
				{
					string guid = markedObject.Key;
					if (viewer.OldColors.ContainsKey(guid))
					{
						Color color = viewer.OldColors[guid];
						viewer.ColorObjects(new List<string> { guid }, color, false);
					}
				}
				viewer.OldColors.Clear();
			}

			// Repaints the colored groups so that objects marked before get their group color
			// back. The new GUIDs are then shown and painted MarkColor, which overrides any group
			// color.
			ReColorObjects();
			viewer.ShowObjects(newGuids);
			viewer.ColorObjects(newGuids, MarkColor, false);
			MarkedObjects.Clear();
			newGuids.ForEach(g => MarkedObjects.Add(g, MarkColor));

			if (Isolate)
			{
				IsolateMarkedAndColored();
			}
		}

		public void ToggleShowSpaces()
		{
			if (SpacesHidden)
			{
				viewer.ShowInstancesOfClasses(new[] { "IfcSpace" });
			}
			else
			{
				viewer.HideInstancesOfClasses(new[] { "IfcSpace" });
			}
			SpacesHidden = !SpacesHidden;
		}

		public void ToggleIsolate()
		{
			Isolate = !Isolate;
			if (Isolate)
			{
				IsolateMarkedAndColored();
			}
			else
			{
				viewer.ShowAllObjects();
				// Reset ends with SetViewType(currentViewType), so turning isolation off returns
				// to the last chosen view type.
				Reset(currentViewType);
			}
		}

		public void ColorObjects(Color color, IEnumerable<string> guids)
		{
			List<string> guidList = guids.AsList();
			if (guidList.Empty())
			{
				return;
			}

			// An unset color becomes LightColor. For example, ColorObjects(default, ["a"]) paints
			// "a" LightColor and files it under the LightColor key.
			if (color == default(Color))
			{
				color = LightColor;
			}
			viewer.ColorObjects(guidList, color, false);

			// An existing color group is extended. A new color stores the list itself as its
			// group.
			if (coloredObjects.ContainsKey(color))
			{
				coloredObjects[color].AddRangeUnique(guidList);
			}
			else
			{
				coloredObjects.Add(color, guidList);
			}
		}

		public void ReColorObjects()
		{
			foreach (Color color in coloredObjects.Keys)
			{
				viewer.ColorObjects(coloredObjects[color], color, false);
			}
		}

		public void ShowOnly(IEnumerable<string> guids)
		{
			viewer.ShowOnlyObjects(guids.ToArray());
		}

		private void IsolateMarkedAndColored()
		{
			viewer.ShowOnlyObjects(MarkedObjects.Keys.Union(coloredObjects.Values.SelectMany(i => i)).ToArray());
		}

		private void ViewerOnViewerReady()
		{
            viewer.NavigationStyle = EvrevelViewerForm.NavigationType.RightMouseOrbit;
		}

		public enum ViewType
		{
			All,
			Spaces,
			SpaceDetails,
			Storey,
			Systems
		}

		public enum ViewPoints
		{
			Home,
			Perspective,
			Plan,
			SpaceDetail
		}

		public enum HighlightMode
		{
			Mark
		}
	}
}
