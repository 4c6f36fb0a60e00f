  /*
   * Always throws an InvalidOperationException naming the property, for a builder setting that has
   * already been set.
   */
  using System;
  
  namespace Frontend.Controls.WPF.GridListView.Builders
  {
      internal static class ColumnBuilderThrowHelper
      {
          internal static void ThrowIfReusingBuilderInstance(string propertyName)
          {
              throw new InvalidOperationException($"Unable to set/modify {propertyName} - it has been set/modified alredy. This probably indicates that the builder is being reused, which will lead to problems.");
          }
      }
  }
