/*
 * Hosts the property pane for the file selection: it listens to the File selection in the shared
 * Mediator and keeps PropertyPane as a FileViewModel for exactly one selected file, and null
 * otherwise. The constructor subscribes to selection changes and loads the current selection once
 * through the async helper. OnClose detaches the handlers registered for the pane and for this
 * object.
 */
namespace Desktop.Common.Files
{
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using MainViews;
using Property;
using File = Domain.File;

public class FileEditPropertiesViewModel
    : ViewModelBase<FilePropertiesEditView>,
        IDynamicPropertiesViewModel
{
    private readonly FileViewModelFactory fileViewModelFactory;
    private readonly IPerspectiveModule module;

    public FileEditPropertiesViewModel(
        FilePropertiesEditView view,
        Mediator scope,
        IAsyncHelper asyncHelper,
        FileViewModelFactory fileViewModelFactory,
        IPerspectiveModule module)
        : base(view)
    {
        Scope = scope;
        this.module = module;
        this.fileViewModelFactory = fileViewModelFactory;
        Scope.For<File>().Selection.Changed.After += OnFileSelectionChanged;

        System.Action loadData = () => OnFileSelectionChanged(Scope.For<File>().Selection.Get());
        asyncHelper.Async(view, () =>
        {
            return;
        }, loadData);
    }

    public event Action OnSelectionHandled;

    public FileViewModel PropertyPane { get; private set; }

    public Mediator Scope { get; private set; }

    public void ResumeUpdate()
    {
    }

    public void OnClose()
    {
        Scope.RemoveAllHandlersFor(PropertyPane);
        Scope.RemoveAllHandlersFor(this);
        module.Views.RemoveHandlersFor(PropertyPane);
        module.Views.RemoveHandlersFor(this);
    }

    /// <summary>
    /// Reports closing when there is no pane; otherwise the pane decides.
    /// </summary>
    public bool IsClosing()
    {
        return PropertyPane == null || PropertyPane.IsClosing();
    }

    public void SuspendUpdate()
    {
    }

    private void OnFileSelectionChanged(IEnumerable<File> files)
    {
        // Nulls are dropped and the result is materialized, so Count and First do not enumerate
        // the selection twice. With one file the old pane's handlers are detached before a new
        // pane is created; with zero or several files the pane is cleared.
        files = files.IgnoreNulls().AsList();
        if (files.Count() == 1)
        {
            Scope.RemoveAllHandlersFor(PropertyPane);
            module.Views.RemoveHandlersFor(PropertyPane);
            PropertyPane = fileViewModelFactory.Create(files.First(), DialogContext.Pane);
        }
        else
        {
            PropertyPane = null;
        }

        Notify(() => PropertyPane);

        OnSelectionHandled?.Invoke();
    }
}
}
