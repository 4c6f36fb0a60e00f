/*
 * Keeps at most one IFC object store open and hands out the object handlers that sync database
 * items with it. OpenIfcFile and NewIfcFile first close any open store, then take the new store
 * from the file operations and reset the handler map. They then fire ConnectionChanged and tell
 * the file status that a file was opened; Close and Save notify the file status in the same way.
 * The handler map is built on the first request after each connect or clear, keyed by domain item
 * type and filtered by the user's read rights. IsConnected only means a store is held.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Domain;
using Ifc.Base;
using Infrastructure.Framework.Execution;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.Model;
using Integration.Ifc.Articles;
using Integration.Ifc.Occurrences;
using Integration.Ifc.Room;
using Integration.Ifc.Systems;

namespace Integration.Ifc
{
    [Singleton]
    public class IfcEngineDataSource : IIfcDataSource, IExternalDataSource
    {
        private readonly IIfcFileOperations fileOperations;
        private readonly IUserPermission userPermission;
        private readonly Func<IIfcFileStatus> fileStatusFunc;
        private readonly Func<IfcArticleHandler> articleHandler;
        private readonly Func<IfcOccurenceHandler> occurrenceHandler;
        private readonly Func<IfcRoomHandler> roomHandler;
        private readonly Func<IfcSystemHandler> systemHandler;
        /// <summary>
        /// Path of the open file. It is empty for a new file or after Close, and is set again by a
        /// successful Save.
        /// </summary>
        private string ifcFilePath;
        /// <summary>
        /// Built lazily by CreateHandlers and set to null whenever the store changes or is cleared,
        /// so the next GetObjectHandler call rebuilds it against the current store and permissions.
        /// </summary>
        private Dictionary<Type, IExternalObjectHandler> handlers;

        public IfcEngineDataSource(
            IIfcFileOperations fileOperations,
            IUserPermission userPermission,
            Func<IIfcFileStatus> fileStatusFunc,
            Func<IfcArticleHandler> articleHandler,
            Func<IfcOccurenceHandler> occurrenceHandler,
            Func<IfcRoomHandler> roomHandler,
            Func<IfcSystemHandler> systemHandler)
        {
            this.fileOperations = fileOperations;
            this.userPermission = userPermission;
            this.fileStatusFunc = fileStatusFunc;
            this.articleHandler = articleHandler;
            this.occurrenceHandler = occurrenceHandler;
            this.roomHandler = roomHandler;
            this.systemHandler = systemHandler;
            this.ConnectionChanged = new WeakEvent<IExternalDataSource>();
        }

        public WeakEvent<IExternalDataSource> ConnectionChanged { get; set; }

        public bool IsConnected => this.ObjectStore != null;

        public string Name => "IFC";

        public IIfcObjectStore ObjectStore { get; private set; }

        public IExternalObjectHandler<TItem, TExternalItem> GetObjectHandler<TItem, TExternalItem>()
            where TItem : DbParametricItem
            where TExternalItem : class, IExternalItem
        {
            // When no store is open, null is returned before any handler is built.
            if (!this.IsConnected)
            {
                return null;
            }

            if (this.handlers == null)
            {
                this.handlers = this.CreateHandlers();
            }

            // Null when the type has no handler, e.g. Article without equipment read rights, or
            // when the registered handler does not implement the requested item pair, because of
            // the as cast.
            return this.handlers.ContainsKey(typeof(TItem))
                       ? this.handlers[typeof(TItem)] as IExternalObjectHandler<TItem, TExternalItem>
                       : null;
        }

        public void OpenIfcFile(string filePath)
        {
            if (this.ObjectStore != null)
            {
                this.Close();
            }

            // The old store is already closed at this point, so a failed open leaves the source
            // disconnected while the exception propagates.
            IfcFileOpenResult result = this.fileOperations.OpenFile(filePath);
            if (!result.Success)
            {
                throw new OpenIfcFileFailedException(result.ErrorMessage);
            }

            this.ifcFilePath = filePath;
            this.ObjectStore = result.ObjectStore;
            this.handlers = null;
            // Fires only after the new store and the handler reset are in place, so listeners see
            // the new state; the file status is told afterwards.
            this.ConnectionChanged.Fire(this);
            this.fileStatusFunc().OnFileOpened();
        }

        public void NewIfcFile()
        {
            if (this.ObjectStore != null)
            {
                this.Close();
            }

            IfcFileOpenResult result = this.fileOperations.New();
            if (!result.Success)
            {
                throw new OpenIfcFileFailedException(result.ErrorMessage);
            }

            this.ifcFilePath = String.Empty;
            this.ObjectStore = result.ObjectStore;
            this.handlers = null;
            this.ConnectionChanged.Fire(this);
            this.fileStatusFunc().OnFileOpened();
        }

        public void Close()
        {
            this.fileOperations.Close(this.ObjectStore);
            // Runs after the store is handed to Close: it clears the store's cache and drops the
            // cached handlers before the reference itself is dropped.
            this.Clear();
            this.ifcFilePath = String.Empty;
            this.ObjectStore = null;

            this.ConnectionChanged.Fire(this);
            this.fileStatusFunc().OnFileClosed();
        }

        public bool Save(string filePath)
        {
            // The stored path and the file status change only when the save reports success.
            var saved = this.fileOperations.SaveFile(this.ObjectStore, filePath);

            if (saved)
            {
                this.ifcFilePath = filePath;
                this.fileStatusFunc().OnFileSaved();
            }

            return saved;
        }

        /// <summary>
        /// Prefills the confirmation with the directory and file name of the current path. A new
        /// file, or a path that FileInfo rejects, passes nulls, since any exception there is
        /// swallowed.
        /// </summary>
        public bool SaveConfirm()
        {
            string directory = null;
            string fileName = null;

            try
            {
                if(!string.IsNullOrEmpty(this.ifcFilePath))
                {
                    FileInfo fileInfo = new FileInfo(this.ifcFilePath);

                    directory = fileInfo.DirectoryName;
                    fileName = fileInfo.Name;
                }
            }
            catch(Exception)
            {
            }

            var saved = this.fileOperations.SaveFileConfirm(this.ObjectStore, directory, fileName);

            if (saved)
            {
                this.fileStatusFunc().OnFileSaved();
            }

            return saved;
        }

        /// <summary>
        /// Drops the store cache and the cached handlers without closing the store, so listeners
        /// rebuild their handlers from fresh data.
        /// </summary>
        public void FireConnectionChanged()
        {
            this.Clear();
            this.ConnectionChanged.Fire(this);
        }

        private void Clear()
        {
            var store = this.ObjectStore;

            store?.ClearCache();

            this.handlers = null;
        }

        /// <summary>
        /// Room is always registered. Article and Occurrence need equipment read rights, and System
        /// needs system read rights. Rights are read only here, so a change takes effect the next
        /// time the map is rebuilt.
        /// </summary>
        private Dictionary<Type, IExternalObjectHandler> CreateHandlers()
        {
            var dic = new Dictionary<Type, IExternalObjectHandler>
            {
                { typeof(Domain.Room), this.roomHandler() }
            };

            if (this.userPermission.EquipmentRights.HasReadPermission())
            {
                dic.Add(typeof(Article), this.articleHandler());
                dic.Add(typeof(Occurrence), this.occurrenceHandler());
            }

            if (this.userPermission.SystemRights.HasReadPermission())
            {
                dic.Add(typeof(Domain.System), this.systemHandler());
            }

            return dic;
        }
    }
}
