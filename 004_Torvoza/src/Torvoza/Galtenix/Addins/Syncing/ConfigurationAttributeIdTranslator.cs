/*
 * Translates attribute ids both ways through a dictionary supplied by subclasses, which is rebuilt
 * on every call.
 */
using Integration.Concepts.Syncing;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Addins.Syncing
{
  public abstract class ConfigurationAttributeIdTranslator : IConfigAttributeIdTranslator
  {
    protected abstract Dictionary<string, string> GetTranslateIdsDictionary();

    public string TranslateId(string oldId)
    {
      var translateIds = this.GetTranslateIdsDictionary();

      // Ids missing from the dictionary are returned unchanged.
      return translateIds.ContainsKey(oldId) ? translateIds[oldId] : oldId;
    }

    public string InverseTranslateId(string newId)
    {
      var translateIds = GetTranslateIdsDictionary();

      // The reverse lookup scans the values. When several keys share a value, the first one
      // enumerated wins. A miss gives a default pair with a null Key, so newId is returned as is.
      return translateIds.FirstOrDefault(t => t.Value == newId).Key ?? newId;
    }
  }
}
