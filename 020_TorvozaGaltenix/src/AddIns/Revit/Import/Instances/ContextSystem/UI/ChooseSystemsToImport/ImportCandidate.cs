/*
 * Wraps a value with an import permission, a current import choice and the default that choice
 * started from.
 */
using System;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport
{
    public class ImportCandidate<TData>
    {
        #region Fields
        protected bool canBeImportedImpl;
        protected bool toBeImportedImpl;
        #endregion
        
        public ImportCandidate(TData data, bool canBeImported = true, bool toBeImportedByDefault = false)
        {
            // A candidate checked by default must also be importable. For example, canBeImported
            // false with toBeImportedByDefault true throws an ArgumentException naming
            // toBeImportedByDefault.
            if (!canBeImported & toBeImportedByDefault)
                throw new ArgumentException(
                    string.Format("Can't not be imported. Set the \"{0}\" parameter first", nameof(canBeImported)),
                    nameof(toBeImportedByDefault));

            Data = data;
            ToBeImportedByDefault = toBeImportedByDefault;
            toBeImportedImpl = toBeImportedByDefault;
            this.canBeImportedImpl = canBeImported;
        }

        public TData Data
        {
            get;
        }

        public virtual bool ToBeImported
        {
            get { return toBeImportedImpl; }
            set { toBeImportedImpl = value; }
        }

        public bool ToBeImportedByDefault
        {
            get;
            private set;
        }

        public virtual bool CanBeImported
        {
            get { return canBeImportedImpl; }
        }

        #region Methods you should only change before the actual use

        public void SetToBeImportedByDefault(bool value)
        {
            // Sets the value through the virtual ToBeImported setter, so a subclass override
            // applies, then records the same value as the default.
            ToBeImported = value;
            ToBeImportedByDefault = value;
        }

        public void SetCanBeImported(bool value)
        {
            this.canBeImportedImpl = value;
        }
        #endregion
    }
}
