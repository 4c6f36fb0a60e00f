/*
 * Wraps one item offered for import. It keeps whether the item may be imported, whether it is to
 * be imported, and the default that choice started from. Subclasses override the virtual
 * properties to add conditions.
 */
using System;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport {

  public class ImportCandidate<TData> {
    protected bool canBeImportedImpl;
    protected bool toBeImportedImpl;


    public ImportCandidate(TData data, bool canBeImported = true, bool toBeImportedByDefault = false) {
      // Only the pair "cannot be imported" and "wanted by default" is rejected. Every other
      // combination passes.
      if (!canBeImported & toBeImportedByDefault) {
        throw new ArgumentException(string.Format("Can't not be imported. Set the \"{0}\" parameter first", "canBeImported"), "toBeImportedByDefault");
      }

      Data = data;
      ToBeImportedByDefault = toBeImportedByDefault;
      toBeImportedImpl = toBeImportedByDefault;
      canBeImportedImpl = canBeImported;
    }


    public TData Data { get; }
    public virtual bool ToBeImported {
      get { return toBeImportedImpl; }
      set { toBeImportedImpl = value; }
    }
    public bool ToBeImportedByDefault { get; private set; }
    public virtual bool CanBeImported { get { return canBeImportedImpl; } }


    /// <summary>
    /// Sets the current choice and the default together, so a later reset to the default gives the
    /// same value.
    /// </summary>
    public void SetToBeImportedByDefault(bool value) {
      ToBeImported = value;
      ToBeImportedByDefault = value;
    }

    public void SetCanBeImported(bool value) {
      canBeImportedImpl = value;
    }
  }
}
