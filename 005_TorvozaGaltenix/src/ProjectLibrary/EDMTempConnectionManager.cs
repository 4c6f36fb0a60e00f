using soltaDex.edmiCOM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using System.Collections.Generic;
using Vo.Library;
using Infrastructure.Extensions;


namespace Torvoza.Galtenix.ProjectLibrary
{
  /// <summary>
  /// Wraps a fixed temporary model "temp" in workspace "DataRepository" and restores the previous
  /// connection settings on close. OpenTemporaryModel must run before any other member, since the
  /// connection manager and names are only set there.
  /// </summary>
  public class EDMTempConnectionManager
  {
    private readonly Project project;
    private string tmpWorkspaceName;
    private string tmpModelName;
    private EDMConnectionManager connectionManager;
    private string oldWorkSpace;
    private string oldModel;

    public EDMTempConnectionManager(Project project)
    {
      this.project = project;
    }

    /// <summary>
    /// opens the model for export
    /// </summary>
    /// <returns>the edm connection of the temporary model</returns>
    public EDMIConnection OpenTemporaryModel()
    {
      EDMConnectionManager requestedConnectionManager = EDMConnectionManager.CreateWithExistingProjectConnection(this.project);
      EDMLocalModelConnectionParameters connectionParameters = new EDMLocalModelConnectionParameters(this.project);

      // check if active connection is file-based (local database)
      // or not (e.g. constellation)
      this.connectionManager = EDMConnectionManager.CreateWithNewConnection(this.project);
      // A local database connection is reused, and its repository and model are saved so that
      // CloseTemporaryModel can point it back instead of closing it. Any other type gets a fresh
      // local database, and failure to create one throws.
      if (requestedConnectionManager.ConnectionType == EDMConnectionType.LocalDatabase)
      {
        // active connection is file-based: remember current connection settings for further use
        // and reuse the active connection
        this.oldWorkSpace = ((edmiCOMapi)requestedConnectionManager.Connection.Query).Repository;
        this.oldModel = ((edmiCOMapi)requestedConnectionManager.Connection.Query).Model;
        this.connectionManager = requestedConnectionManager;
      }
      else if (!connectionManager.InitializeLocalDatabase(connectionParameters))
      {
        // new connection manager shall be file-based: create connection, if not existing yet
        throw new EdmManagerException("Unable to create local connection for tmp epm model!");
      }

      // create model if not existing
      this.tmpWorkspaceName = "DataRepository";
      this.tmpModelName = "temp";
      // The model is created if missing and then cleared, so instances left from an earlier use
      // never leak into a new export.
      this.connectionManager.CreateModelIfNotExists(this.tmpWorkspaceName, this.tmpModelName);

      // delete instances but keep user settings
      this.connectionManager.ClearModel(this.tmpWorkspaceName, this.tmpModelName);

      // set internal connection to the temporary workspace and model
      this.connectionManager.SetModel(this.tmpWorkspaceName, this.tmpModelName);

      // return the connection
      return this.connectionManager.Connection;
    }

    public void LoadFileToTemporaryModel(string filePath)
    {
      this.connectionManager.AddSegment(filePath, this.tmpWorkspaceName, this.tmpModelName);
    }

    /// <summary>
    /// The new file is added before the old segments are deleted. The segment list is taken first,
    /// so the newly added segment is not in it and survives the cleanup.
    /// </summary>
    public void ReplaceFileInTemporaryModel(string filePath)
    {
      // get old refs
      IList<EDMConnectionManager.EDMModelSegmentInfo> oldRefs = this.connectionManager.GetAllModelSegments();

      // add new file
      this.connectionManager.AddSegment(filePath, this.tmpWorkspaceName, this.tmpModelName);

      // clean temp model
      foreach (EDMConnectionManager.EDMModelSegmentInfo oldRef in oldRefs)
      {
        this.connectionManager.DeleteSegment(oldRef.SegmentId, oldRef.ContainerId);
      }
    }

    public void CleanTemporaryModel()
    {
      // Deletes every segment the connection manager reports, leaving the temporary model empty
      // but still existing.
      foreach (EDMConnectionManager.EDMModelSegmentInfo oldRef in this.connectionManager.GetAllModelSegments())
      {
        this.connectionManager.DeleteSegment(oldRef.SegmentId, oldRef.ContainerId);
      }
    }

    public bool DownloadTemporaryModelToFile(string filePath, bool saveAsXML)
    {
      // Uses false for confirmReplaceAndSuccess.
      return this.DownloadTemporaryModelToFile(filePath, saveAsXML, false);
    }

    public bool DownloadTemporaryModelToFile(string filePath, bool saveAsXML, bool confirmReplaceAndSuccess)
    {
      return this.connectionManager.DownloadModelAsFile(filePath, saveAsXML, confirmReplaceAndSuccess);
    }

    public void CloseTemporaryModel()
    {
      // A non-null saved workspace means the connection was reused, so only its repository and
      // model are restored and the database stays open for its owner.
      if (this.oldWorkSpace != null)
      {
        ((edmiCOMapi)this.connectionManager.Connection.Query).Repository = this.oldWorkSpace;
        ((edmiCOMapi)this.connectionManager.Connection.Query).Model = this.oldModel;
        return;
      }
      ((edmiCOMapi)this.connectionManager.Connection.Query).CloseDatabase("db1");
      if (((edmiCOMapi)this.connectionManager.Connection.Query).GetLastError != 0)
      {
        throw new EdmManagerException("Unable to close EDM database: {0}".FormatWith(((edmiCOMapi)this.connectionManager.Connection.Query).GetLastErrorText));
      }
    }

  }
}
