/*
 * Lets derived commands pick files from disk and attach them to a selection of entities.
 * OpenDialog shows a standard open-file dialog that allows several files only in Multi mode, and
 * it wraps the chosen paths. AddFilesToSelection turns each path into a File for the selection
 * through the generic file service. If at least one file results, it runs an edit over the
 * selection whose action passes the files to the file service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Microsoft.Win32;

namespace Desktop.Common.Files
{
	public abstract class AddFileCommandBase : FileCommandBase
	{
		private readonly Lazy<IGenericFileService> genericFileService;
		private readonly Lazy<IFileService> fileService;

		protected AddFileCommandBase(Mediator scope,
			Lazy<IGenericFileService> genericFileService,
			Lazy<IFileService> fileService,
			FileSelectionMode multiSelect)
			: base(scope, genericFileService)
		{
			this.Multiselect = multiSelect == FileSelectionMode.Multi;
			this.genericFileService = genericFileService;
			this.fileService = fileService;
		}

		public bool Multiselect { get; }

		protected IFileService FileService => this.fileService.Value;

		protected bool OnFilesCreated(IEnumerable<File> files)
		{
			this.FileService.AddFiles(files.AsReadOnly(), this.Scope);
			return true;
		}

		protected bool AddFilesToSelection<TEntity>(IEnumerable<TEntity> selection) where TEntity : DbParametricItem, ISupportFile, new()
		{
			var dialogResult = this.OpenDialog();
			// A cancelled dialog gives an empty FileAddData, so no files are built, and null
			// results from CreateFor are dropped.
			var files = dialogResult.Files.Select(fileInfo => this.genericFileService.Value.CreateFor<TEntity>(fileInfo.Name, fileInfo.PathAndFileName, selection)).IgnoreNulls().ToList();

			// If no file is left, the method returns false and no edit is started.
			if (!files.Any())
			{
				return false;
			}

			return this.Scope.For<TEntity>().Edit.ExecuteMany(selection, a => this.OnFilesCreated(files));
		}

		protected FileAddData OpenDialog(string title = null)
		{
			var openFileDialog = new OpenFileDialog {Multiselect = this.Multiselect, ValidateNames = true, Title = title ?? string.Empty};
			var showDialog = openFileDialog.ShowDialog();
			// ShowDialog returns a nullable bool, so both false and null count as a cancel.
			if (showDialog != true)
			{
				return new FileAddData();
			}
			return new FileAddData(openFileDialog.FileNames);
		}

		protected enum FileSelectionMode { Single, Multi }
	}
}
