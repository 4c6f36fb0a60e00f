/*
 * Supplies the id translation table that the base translator asks for when handling occurrence
 * attribute configurations: a fixed set of renamed ids plus one entry for each dynamic field in
 * the current project's article instance and article type window caches. The table is rebuilt from
 * the current project instance on every call.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.DynGui;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public class OccurrenceAttributeConfigurationTranslator : ConfigurationAttributeIdTranslator
    {
        protected override Dictionary<string, string> GetTranslateIdsDictionary()
        {
            var translator = new Dictionary<string, string>
            {
                {"owner", "owner_name"},
                {"priority", "priority_priority"},
                {"article_name", "article_id_name"},
                {"article_func_no", "article_id_article_func_no"},
                {"bim_id", "article_id_bim_id"},
                {"price_reference", "article_id_price_reference"},
                {"bip", "article_id_bip"},
                {"in_procurement", "to_tender"},
                {"responsibility", "article_id_responsibility_responsibility"}
            };

            // Instance fields map to occurrence_data_ ids with underscore-separated numbers, while
            // the key concatenates the four numbers without separators, e.g. flag 1, group 2,
            // element 3, field 4 gives dyn_article_1234 mapped to occurrence_data_1_2_3_4.
            var allFields =
                ProjectBase.CurrentInstance.AppData.ArticleInstanceWindowCache.Flags
                    .SelectMany(f => f.Groups)
                    .SelectMany(g => g.GroupElements)
                    .SelectMany(e => e.Fields)
                    .ToList();

            foreach (var field in allFields)
            {
                // Dictionary.Add throws ArgumentException on a repeated key, so every concatenated
                // key built from the instance fields must be unique and must not equal any fixed
                // entry.
                translator.Add(
                    string.Format("dyn_article_{0}{1}{2}{3}", field.FlagNo, field.GroupNo,
                        field.GroupElementNo, field.FieldNo),
                    string.Format("occurrence_data_{0}_{1}_{2}_{3}", field.FlagNo, field.GroupNo, field.GroupElementNo,
                        field.FieldNo));
            }

            var allTypeFields =
                ProjectBase.CurrentInstance.AppData.ArticleTypeWindowCache.Flags
                    .SelectMany(f => f.Groups)
                    .SelectMany(g => g.GroupElements)
                    .SelectMany(e => e.Fields)
                    .ToList();

            // Type fields build the same "dyn_article_" key as instance fields, so a field number
            // present in both caches keeps the instance entry.
            foreach (var field in allTypeFields)
            {
                var typeKey = string.Format("dyn_article_{0}{1}{2}{3}", field.FlagNo, field.GroupNo,
                    field.GroupElementNo, field.FieldNo);
                if (translator.ContainsKey(typeKey))
                    continue;
                // Type fields map to article_id_dyn_article_ ids that keep the concatenated number
                // form, e.g. dyn_article_1234 becomes article_id_dyn_article_1234.
                translator.Add(
                    typeKey,
                    string.Format("article_id_dyn_article_{0}{1}{2}{3}", field.FlagNo, field.GroupNo,
                        field.GroupElementNo,
                        field.FieldNo));
            }

            return translator;
        }
    }
}
