using System.ComponentModel;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.SQL;
using Vo.Library;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class DBRecord : INotifyPropertyChanged {
		protected int nID;   // The database record id, if this is a new record then it won't have ID yet.
		protected Project oProject;
		protected bool lDeleted;
		protected bool lNew;		// not saved yet?
		protected bool lHasChanged;
		protected bool lEditable;
		protected string cName = "";

		protected PropertyChangedEventHandler oPropertyChanged;

		public virtual event PropertyChangedEventHandler PropertyChanged {
			add {
				oPropertyChanged += value;
			}
			remove {
				oPropertyChanged -= value;
			}
		}

		protected virtual void OnPropertyChanged(string name) {
			OnPropertyChanged(name, true);
		}

		/// <summary>
		/// Pass false to notify listeners without marking the record as changed, as the HasChanged
		/// setter does to avoid looping back on itself.
		/// </summary>
		protected virtual void OnPropertyChanged(string name, bool lDataHasChanged) {
			PropertyChangedEventArgs args;

			if (lDataHasChanged) {
				lHasChanged = true;
			}

			if (oPropertyChanged != null) {
				args = new PropertyChangedEventArgs(name);
				oPropertyChanged.Invoke(this, args);
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual DBRecord Copy(params __Usual[] args) {
			global::Library.Functions.DebugOutput((__Usual)"DBRecord:Copy must be overwritten");
			return null;
		}

		public abstract bool Load(SQLQuery oQuery);

		// VO's Load() with the query left out (NIL), as 021 TdbItemDetailWindow and RoomManager call it: what a record does
		// without a query is its own Load(SQLQuery)'s (RoomLevel and Order reload by their id).
		public bool Load() => Load(null);

		public abstract bool Save();

		[ClipperCallingConvention(new string[] { })]
		public virtual void Undelete(params __Usual[] args) {
			// This method can be overwritten in descendent classes!
			lDeleted = false;
		}

		public virtual void Delete() {
			// This method can be overwritten in descendent classes!
			lDeleted = true;
		}

		public virtual bool Editable {
			get { return lEditable; }
			set { lEditable = value; }
		}

		public virtual bool HasChanged {
			get { return lHasChanged; }
			set {
				lHasChanged = value;
				// Raised without setting the flag again, so setting false really clears it.
				OnPropertyChanged("HasChanged", false);
			}
		}

		public virtual int ID {
			get { return nID; }
			// (VO: the ASSIGN is declared by subclasses such as Occurrence; C# needs it here to be overridden.)
			set { nID = value; }
		}

		public DBRecord(int nId, Project oProject) {
			// An id of 0 marks an unsaved record: lNew is set and nID stays 0 until a save assigns
			// one.
			if (VulcanRTFuncs.Functions.Empty((__Usual)nId)) {
				lNew = true;
			} else {
				this.nID = nId;
			}
			this.oProject = oProject;
		}

		public virtual bool IsDeleted {
			get { return lDeleted; }
		}

		public virtual bool IsNew {
			get {
				return lNew;
			}
			set {
				lNew = value;
			}
		}

		public virtual string Name {
			get {
				return cName;
			}
			set {
				// Listeners are only notified, and the record only marked changed, when the name
				// really differs.
				if (!global::Library.Functions.StrEquals(cName, value)) {
					cName = value;
					OnPropertyChanged("Name");
				}
			}
		}

		public virtual Project Project {
			get {
				return oProject;
			}
			set {
				oProject = value;
			}
		}
	}
}
