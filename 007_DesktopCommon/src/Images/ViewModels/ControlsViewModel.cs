/*
 * Holds the selected image and the owning entity for the image controls view, and derives edit,
 * upload and visibility flags from them and the user's permissions. Editing Note writes the text
 * onto the selected image and saves it through an image service chosen by the image's runtime
 * type. A dropped file is uploaded through a service chosen by the entity's runtime type. The new
 * image is then announced locally and to the mediator scope, and becomes the selection.
 */
using System.Windows;
using Desktop.Common.Images.Services;
using Desktop.Common.Images.Views;
using Domain;
using Domain.Services.Images;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Images.ViewModels
{
public class ControlsViewModel : ViewModelBase<ControlsView>
{
	public WeakEvent<Image> ImageAdded = new WeakEvent<Image>();
	public WeakEvent<Image> ImageMoved = new WeakEvent<Image>();

	private readonly Mediator scope;
	private readonly IDbItemBuilderFactory dbItemMapperBuilderFactory;
	private readonly ISqlExecuter sqlExecuter;
	private readonly IUserPermission userPermissions;
	private readonly IUserPreferenceService userPreferenceService;
	private Image selectedImage;

	public ControlsViewModel(ControlsView view, Mediator scope, ISqlExecuter sqlExecuter, IUserPermission userPermissions, IUserPreferenceService userPreferenceService, IDbItemBuilderFactory dbItemMapperBuilderFactory) : base(view)
	{
		this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;
		this.scope = scope;
		this.sqlExecuter = sqlExecuter;
		this.userPermissions = userPermissions;
		this.userPreferenceService = userPreferenceService;
	}

	public ISupportImage Entity { get; private set; }
	public string Note
	{
		get { return selectedImage?.Note; }
		set
		{
			// Dereferences selectedImage, so it is only valid while HasData is true, which
			// CanEditNote requires.
			selectedImage.Note = value;
			ImageServiceResolver.Instance.GetServiceFor(selectedImage.GetType(), dbItemMapperBuilderFactory).UpdateImageMetadata(selectedImage, sqlExecuter);
		}
	}
	public Visibility HasSelectionVisibility => HasData ? Visibility.Visible : Visibility.Collapsed;
	public bool CanEditNote => HasData && CanEdit;
	public bool CanUpload => CanEdit;
	public bool HasData => selectedImage != null;
	/// <summary>
	/// False until SetEntity supplies an entity; the entity itself decides whether these
	/// permissions allow image changes.
	/// </summary>
	public bool CanEdit => Entity != null && Entity.CanManipulateImage(userPermissions);

	public void SetSelected(Image image)
	{
		selectedImage = image;
		Refresh();
	}

	public void SetEntity(ISupportImage entity)
	{
		Entity = entity;
		Refresh();
	}

	public void FileDropped(byte[] file)
	{
		// Drops are ignored without feedback when there is no entity or the user lacks the right
		// to change its images.
		if (CanUpload)
			OnUpload(file);
	}

	private void OnUpload(byte[] data)
	{
		ImageUploadServiceResolver.Instance.GetUploadServiceFor(Entity.GetType(), dbItemMapperBuilderFactory, userPreferenceService).UploadNewImage(data, Entity, image =>
		{
			ImageAdded.Fire(image);
			scope.For<Image>().Add.FireAfter(image);
			scope.For<Image>().Selection.Set(image);
		}, sqlExecuter);
	}

	private void Refresh()
	{
		Notify(() => CanEditNote);
		Notify(() => CanUpload);
		Notify(() => HasData);
		Notify(() => HasSelectionVisibility);
		Notify(() => Note);
	}
}
}
