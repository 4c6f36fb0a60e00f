/*
 * Tracks where the selected image sits in a list, counting from 1, and exposes back/forward state
 * for the view. SetImages and SetSelected replace that state and re-notify every computed
 * property. The view's Back and Forward events pick the neighbouring image, raise SelectionChanged
 * and set it as the selection in the shared mediator scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Images.Views;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Language = Languages.Language;

namespace Desktop.Common.Images.ViewModels
{
public class BackForwardViewModel : ViewModelBase<BackForwardView>
{
	public WeakEvent<Image> SelectionChanged = new WeakEvent<Image>();

	private readonly Mediator scope;
	private IList<Image> images = new List<Image>();
	private Image selectedImage;

	public BackForwardViewModel(BackForwardView view, Mediator scope) : base(view)
	{
		this.scope = scope;
		View.Back += OnBack;
		View.Forward += OnForward;
	}

	public bool CanBack => Current != 1;
	public bool CanForward => Current < images.Count();
	public Visibility CanBackVisibility => CanBack ? Visibility.Visible : Visibility.Collapsed;
	public Visibility CanForwardVisibility => CanForward ? Visibility.Visible : Visibility.Collapsed;

	public int TotalCount => images.Count();

	/// <summary>
	/// Counts from 1 and falls back to 1 when nothing is selected or the selected Id is not in the
	/// list, which makes CanBack false. The selected image is matched by Id, not by reference.
	/// </summary>
	public int Current
	{
		get
		{
			if (selectedImage == null)
				return 1;
			var currentImage = images.FirstOrDefault(x => x.Id == selectedImage.Id);
			if (currentImage == null)
				return 1;
			return images.IndexOf(currentImage) + 1;
		}
	}

	public string Status => "{0} {1} {2}".FormatWith(Current, Language.GetLang("LANG_OF"), TotalCount);

	public void SetImages(IList<Image> images)
	{
		this.images = images;
		Refresh();
	}

	public void SetSelected(Image selectedImage)
	{
		this.selectedImage = selectedImage;
		Refresh();
	}

	private void OnBack()
	{
		// Current counts from 1, so Current - 2 is the zero-based index of the previous image;
		// e.g. Current 3 gives index 1, the second image.
		int index = Math.Max(Current - 2, 0);
		var image = images[index];
		SelectionChanged.Fire(image);
		scope.For<Image>().Selection.Set(image);
	}

	private void OnForward()
	{
		// Because Current counts from 1, it equals the zero-based index of the next image; e.g.
		// Current 2 gives index 2, the third image.
		var image = images[Current];
		SelectionChanged.Fire(image);
		scope.For<Image>().Selection.Set(image);
	}

	/// <summary>
	/// No property here has a backing field; each is computed on read, so every one must be
	/// re-announced whenever images or the selection change.
	/// </summary>
	private void Refresh()
	{
		Notify(() => TotalCount);
		Notify(() => Current);
		Notify(() => CanBack);
		Notify(() => CanForward);
		Notify(() => CanBackVisibility);
		Notify(() => CanForwardVisibility);
		Notify(() => Status);
	}
}
}
