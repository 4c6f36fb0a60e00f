/*
 * Describes one column of a grid list view: the member it binds to, an optional method name and
 * object path, its header label, group, width, position and whether it is shown. Setting a default
 * width or position also sets the current one, and setting the include option recomputes
 * IsIncluded, so the constructors start with current values that match the defaults.
 * PropertyChanged is raised only when CurrentPosition is set and when Reset runs. Equality and
 * hashing look only at BindingPath and ObjectPath. A static helper returns a new collection
 * ordered by group and then by label.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Torvoza.Wpf.Controls;

namespace Torvoza.Wpf.Controls {

  public class GridListColumnDefinition : IGridListViewColumnDefinition, IAttributeDefinition, INotifyPropertyChanged, IEquatable<GridListColumnDefinition> {
    private int _defaultWidth;
    private int _defaultPosition;
    private int _currentPosition;
    private string _groupName;
    private ListViewColumnIncludeOption _includeOption;
    private PropertyChangedEventHandler mPropertyChanged;

    #region Initalisation

    /// <summary>
    /// Sets DefaultWidth to 100, which also sets CurrentWidth to 100. The include option
    /// OPTIONAL_DEFAULT_ON makes IsIncluded start as true.
    /// </summary>
    public GridListColumnDefinition(string displayMemberPath, string headerLabel) {
      DefaultWidth = 100;
      DataFormat = ListViewColumnDataFormat.Text;
      IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON;
      BindingPath = displayMemberPath;
      Label = headerLabel;
    }

    public GridListColumnDefinition(string displayMemberPath, string headerLabel, ListViewColumnDataFormat dataFormat, int width, ListViewColumnIncludeOption includeOption)
      : this(displayMemberPath, headerLabel) {
      DataFormat = dataFormat;
      DefaultWidth = width;
      IncludeOption = includeOption;
    }

    /// <summary>
    /// The chained constructor stores methodParameter as BindingPath, so it takes part in equality
    /// and hashing.
    /// </summary>
    public GridListColumnDefinition(string methodName, string methodParameter, string headerLabel, string objectPath = null)
      : this(methodParameter, headerLabel) {
      MethodName = methodName;
      ObjectPath = objectPath;
    }

    public GridListColumnDefinition(string methodName, string methodParameter, string headerLabel, ListViewColumnDataFormat dataFormat, int width, ListViewColumnIncludeOption includeOption, string objectPath = null)
      : this(methodParameter, headerLabel, dataFormat, width, includeOption) {
      MethodName = methodName;
      ObjectPath = objectPath;
    }

    #endregion Initalisation
 
    public event PropertyChangedEventHandler PropertyChanged {
      add {
        var prevHandler = this.mPropertyChanged;
        PropertyChangedEventHandler currentHandler;
        // Lock-free subscribe: builds the combined delegate from a snapshot, then swaps it in with
        // CompareExchange only if the field still holds that snapshot. If another thread changed
        // it in between, the loop retries with the newer value, so no handler is lost.
        do {
          currentHandler = prevHandler;
          var newHandler = (PropertyChangedEventHandler)System.Delegate.Combine(currentHandler, value);
          prevHandler = System.Threading.Interlocked.CompareExchange(ref this.mPropertyChanged, newHandler, currentHandler);
        } while ((object)prevHandler != (object)currentHandler);
      }

      remove {
        var prevHandler = this.mPropertyChanged;
        PropertyChangedEventHandler currentHandler;
        do {
          currentHandler = prevHandler;
          var newHandler = (PropertyChangedEventHandler)System.Delegate.Remove(currentHandler, value);
          prevHandler = System.Threading.Interlocked.CompareExchange(ref this.mPropertyChanged, newHandler, currentHandler);
        } while ((object)prevHandler != (object)currentHandler);
      }
    }

    #region Interface implementation

    public string BindingPath {
      get;
      set;
    }

    public string MethodName {
      get;
      set;
    }

    public string ObjectPath {
      get;
      set;
    }

    public string GroupName {
      get {
        // An unset group reads as "All" here, but ColumnHelpText reads the field, so an unset
        // group adds no prefix there.
        return _groupName ?? "All";
      }
      set {
        _groupName = value;
      }
    }

    public string Label {
      get;
      set;
    }

    public string ColumnHelpText {
      get {
        // Example: group "Size" and label "Width" give "Size: Width"; with no group and a null
        // label the result is an empty string.
        return (_groupName != null ? _groupName + ": " : string.Empty) + (Label ?? string.Empty);
      }
    }

    public string HelpText {
      get;
      set;
    }

    public int CurrentWidth {
      get;
      set;
    }

    public int DefaultWidth {
      get {
        return _defaultWidth;
      }
      set {
        _defaultWidth = value;
        // Any CurrentWidth set earlier is overwritten, so assign DefaultWidth before applying a
        // user-chosen width.
        CurrentWidth = value;
      }
    }

    public ListViewColumnDataFormat DataFormat {
      get;
      set;
    }

    public int CurrentPosition {
      get {
        return _currentPosition;
      }
      set {
        _currentPosition = value;
        if (mPropertyChanged != null) {
          mPropertyChanged(this,
            new PropertyChangedEventArgs("CurrentPosition"));
        }
      }
    }

    public int DefaultPosition {
      get {
        return _defaultPosition;
      }
      set {
        _defaultPosition = value;
        // Passes through the CurrentPosition setter, so changing the default also raises the
        // CurrentPosition notification.
        CurrentPosition = value;
      }
    }

    public ListViewColumnIncludeOption IncludeOption {
      get {
        return _includeOption;
      }
      set {
        _includeOption = value; 
        // Only OPTIONAL_DEFAULT_ON and MANDATORY make the column included. Any other option sets
        // IsIncluded to false. IsIncluded can still be set directly afterwards, and that change
        // raises no notification.
        IsIncluded = value == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON || value == ListViewColumnIncludeOption.MANDATORY;                
      }
    }

    public bool IsIncluded {
      get;
      set;
    }

    public string VisibilityPath {
      get;
      set;
    }

    #endregion

    #region Equality and Reset
 
    public static bool operator ==(GridListColumnDefinition a, GridListColumnDefinition b) {      
      // Two nulls compare equal and a null compares unequal to a non-null. Otherwise the typed
      // Equals decides.
      return ReferenceEquals(null, a) ? ReferenceEquals(null, b) : a.Equals(b);
    }
 
    public static bool operator !=(GridListColumnDefinition a, GridListColumnDefinition b) {      
      return !(a == b);
    }

    /// <summary>
    /// Sorting Attribute Definitions.
    /// </summary>
    /// <param name="collection">Attribute Definitions Collection.</param>
    /// <returns>Sorted Attribute Definition collection</returns>
    public static ObservableCollection<IAttributeDefinition> SortAttributeDefinitions(
        ObservableCollection<IAttributeDefinition> collection)
    {
      // Builds a new collection and leaves the input unchanged. Column definitions without a group
      // sort under "All".
      return new ObservableCollection<IAttributeDefinition>(collection
          .OrderBy(x => x.GroupName).ThenBy(y => y.Label));    
    }

    /// <summary>
    /// Resets the Column to its original position and inclusion state
    /// </summary>
    public void Reset() {
      // Applies the same inclusion rule as the IncludeOption setter. The CurrentWidth value is not
      // reset.
      IsIncluded = IncludeOption == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON || IncludeOption == ListViewColumnIncludeOption.MANDATORY;
      // The CurrentPosition setter raises its own notification, so only IsIncluded needs an
      // explicit one below.
      CurrentPosition = _defaultPosition;
      if (mPropertyChanged != null) {
        mPropertyChanged(this, new PropertyChangedEventArgs("IsIncluded"));
      }
    }

    public override int GetHashCode() {
      unchecked {
        // Uses the same two fields as Equals, so equal definitions get equal hashes. A null path
        // counts as 0.
        return ((BindingPath != null ? BindingPath.GetHashCode() : 0) * 397) ^ (ObjectPath != null ? ObjectPath.GetHashCode() : 0);
      }
    }

    public override bool Equals(object obj) {
      return obj is GridListColumnDefinition && Equals((GridListColumnDefinition) obj);
    }

    public bool Equals(GridListColumnDefinition other) {
      // The static object.Equals treats two null paths as equal. Label, width and position are
      // ignored, so columns differing only in those are equal.
      return !ReferenceEquals(null, other) && Equals(ObjectPath, other.ObjectPath) && Equals(BindingPath, other.BindingPath);
    }
    #endregion

 
  }
}
