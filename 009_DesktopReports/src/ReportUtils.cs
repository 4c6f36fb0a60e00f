namespace Desktop.Reports
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Text.RegularExpressions;

  using Desktop.Common.DynGui.GuiElements;
  using Desktop.Reports.ButtonValues;
  using Desktop.Reports.Commands;

  using Domain.DynGui;
  using Domain.Services.DynGUI;

  using Infrastructure;

  using Infrastructure.Extensions;

  /// <summary>
  /// Class for report helper methods.
  /// </summary>
  public static class ReportUtils
  {
    /// <summary>
    /// Sentinel value used when a field has no value for the current report generation query string.
    /// </summary>
    public const string NullParameter = "#NULL#";

    /// <summary>
    /// Option keys of the second value in multi value fields.
    /// </summary>
    private static readonly string[] MultiValueOptionKeys =
    {
      "zone-type-selection", "article-classification-selection", "occurrence-classification-selection",
      "room-classification-selection", "art-spec-spec-selection-text", "rds-spec-selection-text"
    };

    /// <summary>
    /// Replacement key -> dependant key
    /// For example combobox "zone-selection" has "zone-type-selection" that depends on it.
    /// </summary>
    private static readonly Dictionary<string, string> MainOptionKeyToSecondOptionKeyMap =
      new Dictionary<string, string>
      {
        { "zone-selection", "zone-type-selection" },
        { "article-classification-type-selection", "article-classification-selection" },
        { "occurrence-classification-type-selection", "occurrence-classification-selection" },
        { "room-classification-type-selection", "room-classification-selection" },
        { "art-spec-spec-selection", "art-spec-spec-selection-text" },
        { "rds-spec-selection", "rds-spec-selection-text" }
      };

    /// <summary>
    /// Creates buttonvalues for buttonfields(empty value)
    /// </summary>
    /// <param name="buttonFields">The button fields to create for</param>
    /// <param name="buttonValueFactory">The button value factory.</param>
    /// <param name="fieldDataManager">The field data manager.</param>
    public static void CreateButtonValueForButtonFields(
      IList<FieldCache> buttonFields,
      ButtonValueFactory buttonValueFactory,
      IReportFieldDataManager fieldDataManager)
    {
      // Each button field gets a value built with an empty option string, so every button starts
      // with a value object instead of null.
      buttonFields.ForEach(
        field =>
          {
            IButtonValue buttonValue = buttonValueFactory.GetButtonValue(field.GuiText, string.Empty);
            fieldDataManager.GetOrCreateField(field).ValueAsObject = buttonValue;
          });
    }

    /// <summary>
    /// Creates commands for button fields.
    /// </summary>
    /// <param name="buttonFields">The button fields to create for</param>
    /// <param name="commandFactory">The command factory.</param>
    public static void CreateCommandsForButtonFields(
      IList<FieldCache> buttonFields,
      IReportCommandFactory commandFactory)
    {
      // Fields for which the factory returns no command keep their current Command and
      // DisplayMemberPath.
      buttonFields.ForEach(
        field =>
          {
            IDialogCommandBase command = commandFactory.CreateCommand(field.GuiText);
            if (command == null)
            {
              return;
            }

            field.Command = command;
            // An empty DisplayMemberPath from the command leaves the field's own display path in
            // place.
            if (!string.IsNullOrEmpty(command.DisplayMemberPath))
            {
              field.DisplayMemberPath = command.DisplayMemberPath;
            }
          });
    }

    /// <summary>
    /// Creates the field data manager.
    /// </summary>
    /// <param name="flag">The flag.</param>
    /// <param name="fieldDataManagerFactory">The field data manager factory.</param>
    /// <returns></returns>
    public static IReportFieldDataManager CreateFieldDataManager(
      FlagCache flag,
      IFieldDataManagerFactory fieldDataManagerFactory)
    {
      // The flag is set on the new manager before it is returned, so callers always receive a
      // manager already bound to this report's flag.
      IReportFieldDataManager reportFieldDataManager = fieldDataManagerFactory.GetReportFieldDataManager();
      reportFieldDataManager.SetFlagCacheForReport(flag);
      return reportFieldDataManager;
    }

    /// <summary>
    /// Generates the name of the report.
    /// </summary>
    /// <param name="reportName">Name of the report.</param>
    /// <returns></returns>
    public static string GenerateReportName(string reportName)
    {
      // Only a parenthesised number at the very end counts, e.g. "Report (3)" becomes "Report
      // (4)", while "Report (3) draft" becomes "Report (3) draft (1)".
      Regex regex = new Regex(@"\((?<number>\d+)\)$");
      string newReportName;

      if (regex.IsMatch(reportName))
      {
        try
        {
          string incrementTarget = regex.Match(reportName).Groups["number"].Value;
          // A number too large for Int32 throws here and falls through to appending " (1)".
          int reportIncrement = Convert.ToInt32(incrementTarget);
          // Replace swaps every occurrence of the bracketed number, not only the trailing one, so
          // "A (2) B (2)" becomes "A (3) B (3)".
          newReportName = reportName.Replace("(" + incrementTarget + ")", $"({++reportIncrement})");
        }
        catch (Exception)
        {
          newReportName = reportName + " (1)";
        }
      }
      else
      {
        newReportName = reportName + " (1)";
      }

      return newReportName;
    }

    /// <summary>
    /// Gets all fields in the flag.
    /// </summary>
    /// <param name="flag">The flag.</param>
    /// <returns>All fields of all group elements in all groups.</returns>
    public static IList<FieldCache> GetAllFieldsInFlag(FlagCache flag)
    {
      IList<FieldCache> fields = new List<FieldCache>();
      // Fields are collected in group, element and field order, and duplicates are kept.
      flag.Groups.ForEach(
        group => group.GroupElements.ForEach(
          groupElement => groupElement.Fields.ForEach(field => fields.Add(field))));
      return fields;
    }

    /// <summary>
    /// Gets the button fields.
    /// </summary>
    /// <param name="fields">The fields.</param>
    /// <returns></returns>
    public static IList<FieldCache> GetButtonFields(IList<FieldCache> fields)
    {
      // Button fields without GuiText are excluded because the value and command factories are
      // keyed by GuiText.
      return fields.Where(field => IsButtonField(field) && !field.GuiText.IsNullOrEmpty()).ToList();
    }

    /// <summary>
    /// Determines whether [is button field] [the specified field].
    /// </summary>
    /// <param name="field">The field.</param>
    /// <returns>
    ///   <c>true</c> if [is button field] [the specified field]; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsButtonField(FieldCache field)
    {
      return field != null && (field.Type == FieldDataType.ButtonSingle || field.Type == FieldDataType.ButtonMulti);
    }

    /// <summary>
    /// Loads the report file.
    /// Actually works for any file type, not just a report file.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns>
    /// Null if problem with load path
    /// </returns>
    public static IReportFile LoadReportFile(string filePath)
    {
      try
      {
        // Any failure, such as an invalid path or denied access, yields null rather than an
        // exception.
        FileInfo fileInfo = new FileInfo(filePath);
        if (!fileInfo.Exists)
        {
          return null;
        }

        byte[] bytes = File.ReadAllBytes(filePath);
        return new ReportFileWithData(fileInfo.Name, bytes);
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Loads the report field values.
    /// </summary>
    /// <param name="staticFieldsWithGui">The static fields.</param>
    /// <param name="staticFieldsForMultiValue">The static fields multi value.</param>
    /// <param name="buttonValueFactory">Button value factory.</param>
    /// <param name="fieldDataManager">The field data manager.</param>
    public static void LoadReportFieldValues(
      Dictionary<string, FieldValue> staticFieldsWithGui,
      Dictionary<string, string> staticFieldsForMultiValue,
      ButtonValueFactory buttonValueFactory,
      IReportFieldDataManager fieldDataManager)
    {
      foreach (FieldValue fieldValue in staticFieldsWithGui.Values)
      {
        FieldCache field = fieldValue.FieldCache;
        if (IsButtonField(field))
        {
          IButtonValue buttonValue = buttonValueFactory.GetButtonValue(field.GuiText, fieldValue.OptionValue);
          IButtonMultiValue buttonMultiValue = buttonValue as IButtonMultiValue;
          // The second value of a multi value button is taken from the separate multi value
          // options, because it is never a flag field of its own.
          if (buttonMultiValue != null && staticFieldsForMultiValue.ContainsKey(buttonMultiValue.SecondKey))
          {
            buttonMultiValue.SecondReportOptionValue = staticFieldsForMultiValue[buttonMultiValue.SecondKey];
          }

          fieldDataManager.GetOrCreateField(field).ValueAsObject = buttonValue;
        }
        else if (field.Type == FieldDataType.Enum)
        {
          // Enum fields with no options leave the field value untouched.
          if (field.DataEnumCollection?.IsNullOrEmpty() == false)
          {
            // Items stored as object arrays are treated as display/value pairs: index 1 is matched
            // against the saved option, and index 0 is the display text.
            if (field.DataEnumCollection.OfType<object[]>().Any())
            {
              object[] item = field.DataEnumCollection.FirstOrDefault(x => x is object[] s && s[1].ToString() == fieldValue.OptionValue) as object[];

              if (item != null)
              {
                fieldDataManager.GetOrCreateField(field).ValueAsObject = new MultiValueViewModel(item[0].ToString(), item[1].ToString());
              }
            }
            else
            {
              object item = field.DataEnumCollection.FirstOrDefault(x => x.ToString() == fieldValue.OptionValue);

              if (item != null)
              {
                fieldDataManager.GetOrCreateField(field).ValueAsObject = item.ToString();
              }
            }
          }
        }
        else if (field.Type == FieldDataType.Boolean)
        {
          // Convert.ToBoolean throws for anything other than "True" or "False" in any case; a null
          // value gives false.
          fieldDataManager.GetOrCreateField(field).ValueAsObject = Convert.ToBoolean(fieldValue.OptionValue);
        }
        else
        {
          fieldDataManager.GetOrCreateField(field).ValueAsObject = fieldValue.OptionValue;
        }
      }
    }


    /// <summary>
    /// Parses the static choices.
    /// </summary>
    /// <param name="staticChoices">The static choices.</param>
    /// <returns>
    /// Dictionary with options
    /// </returns>
    public static Dictionary<string, string> ParseStaticChoices(string staticChoices)
    {
      Dictionary<string, string> reportTemplateDictionaryOptions = new Dictionary<string, string>();

      // Options are "key=value" pairs joined by "&"; empty segments are dropped.
      string[] options = staticChoices.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
      foreach (string option in options)
      {
        // Because empty parts are removed, "a=" and "=b" give one part and are skipped, while
        // "a==b" gives two parts and keeps "b".
        string[] keyvalue = option.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);

        if (keyvalue.Length < 2)
        {
          continue;
        }

        if (keyvalue.Length == 2 && (string.IsNullOrEmpty(keyvalue[0]) || string.IsNullOrEmpty(keyvalue[1])))
        {
          continue;
        }

        // When there are more than two parts, the split is made at the first '=' only, so "a=b=c"
        // keeps the value "b=c".
        if (keyvalue.Length > 2)
        {
          int index = option.IndexOf('=');
          string key = option.Substring(0, index);
          string value = option.Substring(index + 1);

          // A key seen again overwrites the earlier value, so the last occurrence wins.
          if (reportTemplateDictionaryOptions.ContainsKey(key))
          {
            reportTemplateDictionaryOptions[key] = value;
            continue;
          }

          reportTemplateDictionaryOptions.Add(key, value);
        }
        else
        {
          if (reportTemplateDictionaryOptions.ContainsKey(keyvalue[0]))
          {
            reportTemplateDictionaryOptions[keyvalue[0]] = keyvalue[1];
            continue;
          }

          reportTemplateDictionaryOptions.Add(keyvalue[0], keyvalue[1]);
        }
      }

      return reportTemplateDictionaryOptions;
    }


    /// <summary>
    /// Parses the static choices string and uses it to create FieldValue for all flag fields in a report that
    /// exists both in the flag and the query string. All flag fields that exists in the query string, but
    /// not in the flag will be added to a dictionary of string key/value pairs. Likewise all values in the
    /// query string that has no fieldhierarchy in the report, that flag options key/value pair, will also be added to a dictionary of strings.
    /// </summary>
    /// <param name="staticChoices">The static choices.</param>
    /// <param name="fieldsInReportFlag">The fields in report flag.</param>
    /// <returns>
    /// Returns a container object with FieldValue for flag field and string values for non FieldValue, that flag field and fields without fieldhierarchy in report.
    /// </returns>
    public static StaticChoicesSortResult SortStaticChoices(
      string staticChoices,
      IEnumerable<FieldCache> fieldsInReportFlag)
    {
      StaticChoicesSortResult staticChoicesSortResult = new StaticChoicesSortResult();
      var reportTemplateOptions = ParseStaticChoices(staticChoices);

      // A matched option is removed so that only options without a flag field remain for the loop
      // after this one.
      foreach (var field in fieldsInReportFlag)
      {
        var fieldKey = field.Label;
        if (reportTemplateOptions.ContainsKey(fieldKey))
        {
          string fieldValue = reportTemplateOptions[fieldKey];
          var fieldValueData = new FieldValue(field, fieldValue);
          staticChoicesSortResult.StaticFieldsWithGui.Add(fieldKey, fieldValueData);
          reportTemplateOptions.Remove(fieldKey);
        }
        else if (fieldKey.Contains('='))
        {
          int index = fieldKey.IndexOf('=');
          string key = fieldKey.Substring(0, index);

          // If the label has no '&', ampersandIndex is -1 and keyAfterAmpersand becomes the whole label.
          int ampersandIndex = fieldKey.IndexOf('&');
          string keyAfterAmpersand = fieldKey.Substring(ampersandIndex + 1, fieldKey.Length - ampersandIndex - 1);

          if (fieldKey.EndsWith(keyAfterAmpersand, StringComparison.InvariantCultureIgnoreCase) && reportTemplateOptions.ContainsKey(keyAfterAmpersand))
          {
            string fieldValue = reportTemplateOptions[keyAfterAmpersand];
            var fieldValueData = new FieldValue(field, fieldValue);
            // Add throws if two flag fields share a label.
            staticChoicesSortResult.StaticFieldsWithGui.Add(field.Label, fieldValueData);
            // Both the first key and keyAfterAmpersand are removed, so neither is routed into the leftover
            // dictionaries.
            reportTemplateOptions.Remove(key);
            reportTemplateOptions.Remove(keyAfterAmpersand);
          }
        }
      }

      foreach (KeyValuePair<string, string> fieldOption in reportTemplateOptions)
      {
        // Second keys of multi value fields are kept apart, so they can be restored into the
        // button value and not passed on as plain options.
        if (MultiValueOptionKeys.Contains(fieldOption.Key))
        {
          // Adds the MultiValue second key right away. It will be added to the Dictionary in text format, and not as a Field. Will be fetched later when popup windows is displayed
          staticChoicesSortResult.StaticFieldsForMultiValue.Add(fieldOption.Key, fieldOption.Value);
        }
        else
        {
          // Adds static fields not in flag to the separate Dictionary
          staticChoicesSortResult.StaticFieldsWithoutGui.Add(fieldOption.Key, fieldOption.Value);
        }
      }

      return staticChoicesSortResult;
    }

    /// <summary>
    /// Removes the image group elements.
    /// </summary>
    /// <param name="flagCache">The flag cache.</param>
    public static void RemoveImageGroupElements(FlagCache flagCache)
    {
      // Empty groups are collected and removed after the loop, because removing them inside the
      // foreach would modify the collection being enumerated.
      List<GroupCache> emptyGroups = new List<GroupCache>();
      foreach (GroupCache groupCache in flagCache.Groups)
      {
        var groupElementsToRemove = groupCache.GroupElements
          .Where(
            groupElement =>
              {
                // Any group element holding a "pictures" or "max-pictures" field is removed whole,
                // together with its other fields.
                var fieldNames = groupElement.Fields.Select(field => field.Label).ToList();
                bool containsPictures = fieldNames.Contains("pictures");
                bool containsMaxPictures = fieldNames.Contains("max-pictures");
                return containsPictures || containsMaxPictures;
              }).ToList();

        if (groupElementsToRemove.Any())
        {
          groupElementsToRemove.ForEach(groupElement => groupCache.RemoveChild(groupElement));
        }

        // A group left without elements, whether or not it lost any here, is removed from the
        // flag.
        if (!groupCache.GroupElements.Any())
        {
          emptyGroups.Add(groupCache);
        }
      }

      if (emptyGroups.Any())
      {
        emptyGroups.ForEach(group => flagCache.RemoveChild(group));
      }
    }

    /// <summary>
    /// Extracts the values from field data and puts them into a standard dictionary with key->value pairs.
    /// </summary>
    /// <param name="fieldData">The field data.</param>
    /// <returns>
    /// standard dictionary with key/value field data extracted.
    /// </returns>
    public static Dictionary<string, string> ExtractValuesFromFieldData(IDynamicFieldData[] fieldData)
    {
      Dictionary<string, string> fieldDataDictionary = new Dictionary<string, string>();
      foreach (IDynamicFieldData item in fieldData)
      {
        // Empty button values are left out entirely, so no key is written for them.
        if (item.ValueAsObject is IButtonValue buttonValue)
        {
          if (buttonValue.IsEmpty)
          {
            continue; // skip empty field data
          }

          // Button values use their own key, not the item label, and a multi value also writes its
          // second key; Add throws on a repeated key.
          fieldDataDictionary.Add(buttonValue.Key, buttonValue.ReportOptionValue);

          if (buttonValue is IButtonMultiValue multiVal)
          {
            fieldDataDictionary.Add(multiVal.SecondKey, multiVal.SecondReportOptionValue);
          }
        }
        else if (item.ValueAsObject is MultiValueViewModel multiValue)
        {
          // For a pair value, only the value is stored and not the display text.
          fieldDataDictionary.Add(item.Label, multiValue.Value.ToString());
        }
        else if (item.ValueAsObject != null)
        {
          object value = item.ValueAsObject;
          fieldDataDictionary.Add(item.Label, value.ToString());
        }
      }

      return fieldDataDictionary;
    }

    /// <summary>
    /// Extra check if a key has option value 'empty'. Done to remove null options for boolean
    /// checkboxes.
    /// </summary>
    /// <param name="currentOptions">The current options.</param>
    /// <param name="staticFieldsWithGui">The static fields.</param>
    /// <param name="staticFieldsForMultiValue"></param>
    /// <returns>Filter options dictionary.</returns>
    public static Dictionary<string, string> DetermineFilterOptionsForReportGeneration(
      Dictionary<string, string> currentOptions,
      Dictionary<string, FieldValue> staticFieldsWithGui,
      Dictionary<string, string> staticFieldsForMultiValue)
    {
      // Step 1, run through all pair values in template
      // If current value equals template value, remove key=value from currentOptions
      foreach (var staticFieldWithGui in staticFieldsWithGui)
      {
        // Does key exist in current options
        // Yes go on
        if (currentOptions.ContainsKey(staticFieldWithGui.Key))
        {
          // Is current option value equal to the option value in template
          // Yes remove key=value pair from currentOptions
          if (currentOptions[staticFieldWithGui.Key].CultureEquals(staticFieldWithGui.Value.OptionValue))
          {
            // An option that is unchanged from the template is removed, so only changes are sent
            // when the report is generated.
            currentOptions.Remove(staticFieldWithGui.Key);
          }

          // Step 1.b, does the field have a visibility governing hidden field, that needs to be removed at the same time (eg zone-type-selection & zone-selection)
          // If current value equals template value, remove key=value from currentOptions
          if (MainOptionKeyToSecondOptionKeyMap.ContainsKey(staticFieldWithGui.Key))
          {
            var relatedFieldKey = MainOptionKeyToSecondOptionKeyMap[staticFieldWithGui.Key];

            // Does key exist in current options
            // Yes go on
            if (currentOptions.ContainsKey(relatedFieldKey))
            {
              // Does key exist in static gui fields for multivalue dictionary
              // Yes go on
              if (staticFieldsForMultiValue.ContainsKey(relatedFieldKey))
              {
                // Is current option value equal to the option value in template
                // Yes remove key=value pair from currentOptions
                if (currentOptions[relatedFieldKey].CultureEquals(staticFieldsForMultiValue[relatedFieldKey]))
                {
                  currentOptions.Remove(relatedFieldKey);
                }
              }
            }
          }
        }
        else // key doesn't exist in current options, but exists in template, add empty option value missing from template
        {
          // A template option that is now missing is sent as the null sentinel, so the saved value
          // is cleared rather than reused. This mutates and returns the caller's dictionary.
          currentOptions.Add(staticFieldWithGui.Key, NullParameter);

          // Step 1.b, does the field have a visibility governing hidden field, that needs an empty option value at the same time (eg zone-type-selection & zone-selection)
          if (MainOptionKeyToSecondOptionKeyMap.ContainsKey(staticFieldWithGui.Key))
          {
            var relatedFieldKey = MainOptionKeyToSecondOptionKeyMap[staticFieldWithGui.Key];
            // Add throws if the dependent key is already among the current options.
            currentOptions.Add(relatedFieldKey, NullParameter);
          }
        }
      }

      return currentOptions;
    }
  }
}
