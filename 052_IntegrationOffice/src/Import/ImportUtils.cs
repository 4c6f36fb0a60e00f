/*
 * Matches the header row of an Excel sheet to the import attributes offered by a list of row view
 * models, and reports attributes that more than one column matched. Each non-null header is tested
 * against the rows and their attributes in order, and it goes to the first exact or partial label
 * match. A second pass writes the matches into the rows. A third pass clears the column of rows
 * that hold a twice-matched attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Integration.Concepts.Import;

namespace Integration.Office.Import {

    public static class ImportUtils {
        
        #region Utils

        public static string GetExcelColumnHeader (IAttributeDescriptor descriptor) => descriptor.ExtendedLabelNoGroupContext;

        /// <summary>
        /// The attribute's long label wins; the descriptor label is built only when LabelLong is
        /// null.
        /// </summary>
        public static string GetImportAttributeLabel (IImportAttribute attribute, IItemPropertyMapperAttributeDescriptorBuilder descriptorBuilder) =>
            attribute.LabelLong ?? descriptorBuilder.GetAttributeDescriptorForAttributeDefinition (attribute.AttributeDefinition).ExtendedLabelNoGroupContext;

        public static MatchingHeadersResult FindMatchingHeaders (object[] columnHeaders, IList<ImportAttributesRowViewModel> rowVms, IItemPropertyMapperAttributeDescriptorBuilder descriptorBuilder) {
            var exactMatchMap = new Dictionary<string, string>();
            var duplicateMatches = new Dictionary<string, DuplicateMatchedHeader>();

            for (var i = 0; i < columnHeaders.Length; i++) {
                var columnHeaderObj = columnHeaders[i];
                if (columnHeaderObj == null) continue;
                var columnHeader = columnHeaderObj.ToString();

                // Set once this header has matched, so the search stops across all rows and each
                // header goes to at most one attribute.
                var name = false;
                foreach (var rowVm in rowVms) {
                    foreach (var attribute in rowVm.Attributes) {
                        var headerMatchesAttributeLabel = false;
                        var label = GetImportAttributeLabel (attribute, descriptorBuilder);
                        // check exact match
                        var wasExactMatch = IsExactMatch (columnHeader, label);
                        if (!wasExactMatch) {
                            // check partial match
                            headerMatchesAttributeLabel = IsPartialMatch (columnHeader, label);
                        }
                        if (wasExactMatch || headerMatchesAttributeLabel) {
                            name = true;
                            // The column address is built from the 1-based column number, i + 1.
                            var excelColumn = ExcelWrapperBase.ColumnAddressFromNumber (i + 1);
                            var key = attribute.StringId;
                            // The first column matching an attribute is kept in exactMatchMap,
                            // partial matches included. A second match moves the attribute into
                            // duplicateMatches with both columns, and later matches are appended
                            // there.
                            if (duplicateMatches.ContainsKey (key)) {
                                duplicateMatches[key].AddExcelColumn (excelColumn);
                            } else if (exactMatchMap.ContainsKey (key)) {
                                var duplicateMatched = new DuplicateMatchedHeader (key, label);
                                duplicateMatched.AddExcelColumn (exactMatchMap[key]);
                                duplicateMatched.AddExcelColumn (excelColumn);
                                duplicateMatches.Add (duplicateMatched.AttributeId, duplicateMatched);
                            } else {
                                exactMatchMap.Add (key, excelColumn);
                            }

                            break;
                        }
                    }
                    if (name)
                        break;
                }
            }

            // Each row takes the first of its attributes that matched. A duplicated attribute
            // still has its first column in the map at this point.
            foreach (var rowVm in rowVms) {
                foreach (var attribute in rowVm.Attributes) {
                    var key = attribute.StringId;
                    if (exactMatchMap.ContainsKey (key)) {
                        rowVm.SelectedAttribute = attribute;
                        rowVm.ExcelColumn = exactMatchMap[key];
                        break;
                    }
                }
            }

            if (duplicateMatches.Any()) {
                foreach (var rowVm in rowVms) {
                    foreach (var attribute in rowVm.Attributes) {
                        var key = attribute.StringId;
                        if (duplicateMatches.ContainsKey (key)) {
                            // Clears only the column of a row that lists a duplicated attribute;
                            // SelectedAttribute keeps the value set in the previous pass.
                            rowVm.ExcelColumn = null;
                            break;
                        }
                    }
                }
                // One line per duplicated attribute, joined with newlines.
                var message = duplicateMatches.Values.Select(x => x.Print()).Aggregate((x,y) => x + "\n" + y);
                return new MatchingHeadersResult (true, message);
            }
            return new MatchingHeadersResult (false);
        }

        private static bool IsExactMatch (string columnHeader, string attributeLabel) {
            return columnHeader.CultureEquals (attributeLabel, true);
        }

        /// <summary>
        /// Only labels containing a colon qualify. A header matches when the label ends with it,
        /// ignoring case, e.g. header "Name" against label "Room: Name".
        /// </summary>
        private static bool IsPartialMatch (string columnHeader, string attributeLabel) {
            if (attributeLabel == null || !attributeLabel.Contains (':')) {
                return false;
            }
            return attributeLabel.EndsWith (columnHeader, StringComparison.CurrentCultureIgnoreCase);
        }
        #endregion
    }
    
    /// <summary>
    /// Message is null when no duplicates were found.
    /// </summary>
    public class MatchingHeadersResult {
        public MatchingHeadersResult (bool duplicateMatchedHeadersFound, string message = null) {
            DuplicateMatchedHeadersFound = duplicateMatchedHeadersFound;
            Message = message;
        }
        public bool DuplicateMatchedHeadersFound { get; }
        public string Message { get; }
    }
}
