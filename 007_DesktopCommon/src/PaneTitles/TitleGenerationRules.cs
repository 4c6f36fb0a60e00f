/*
 * Builds a lookup from entity types to rule sets that turn a list of selected items into a title
 * string. Each rule set supplies delegates for one, two or many items, and the rule picks which
 * properties to show and joins several values with ", ". The rule for occurrences is added only
 * when the user may read equipment. Register adds more rule sets later, and RuleSets exposes the
 * same dictionary read-only, so later additions show up through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Frontend.Infrastructure;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Desktop.Common.PaneTitles
{
    public sealed class TitleGenerationRules : ITitleGenerationRules
    {
        /// <summary>
        /// Keyed by the exact type from typeof, so a lookup with a derived runtime type does not
        /// find its base type's entry.
        /// </summary>
        private readonly Dictionary<Type, RuleSet> ruleSets;


        /// <summary>
        /// The permission is read once here, so a later change in equipment rights does not add or
        /// remove the occurrence rule for this instance.
        /// </summary>
        public TitleGenerationRules(IUserPermission userPermission,
            IInjectionFactory<IOccurrenceLabel> occurrenceLabelFactory)
        {
            // In every single-item rule, First() throws on an empty list and ignores all items
            // after the first. For articles, two items show their labels, as in "A, B", while
            // three or more show only their numbers to keep the title short.
            ruleSets = new Dictionary<Type, RuleSet>
                       {
                           { typeof(Article), new RuleSet<Article>
                                              {
                                                  WhenOneItem = list => list.First().Label,

                                                  WhenTwoItems = list => string.Join(", ",
                                                      list.Select(a => a.Label)),

                                                  WhenManyItems = list => string.Join(", ",
                                                      list.Select(a => a.Number))
                                              }
                           },

                           { typeof(ArticleLevel), new RuleSet<ArticleLevel>
                                                   {
                                                       WhenOneItem = list => list.First().NumberAndName,

                                                       WhenTwoItems = list => string.Join(", ",
                                                           list.Select(a => a.NumberAndName)),

                                                       WhenManyItems = list => string.Join(", ",
                                                           list.Select(a => a.Name))
                                                   }
                           },

                           { typeof(Product), new RuleSet<Product>
                                              {
                                                  WhenOneItem = list => list.First().NumberAndName,
                                                  WhenTwoItems = list => string.Join(", ",
                                                      list.Select(p => p.NumberAndName)),
                                                  WhenManyItems = list => string.Join(", ",
                                                      list.Select(p => p.NumberAndName))
                                              }
                           },

                           { typeof(Domain.System), new RuleSet<Domain.System>
                                             {
                                                 WhenOneItem = list => list.First().NumberAndName,
                                                 WhenTwoItems = list => string.Join(", ",
                                                     list.Select(s => s.NumberAndName)),
                                                 WhenManyItems = list => string.Join(", ",
                                                     list.Select(s => s.NumberAndName))
                                             }
                           },

                           { typeof(FileClassification), new RuleSet<FileClassification>
                                                         {
                                                             WhenOneItem = list => list.First().FullName,

                                                             WhenTwoItems = list => string.Join(", ",
                                                                 list.Select(o => o.FullName)),

                                                             WhenManyItems = list => string.Join(", ",
                                                                 list.Select(o => o.Name))
                                                         }
                           },
                           { typeof(ClassificationType), new RuleSet<ClassificationType>
                                                         {
                                                             WhenOneItem = list => list.First().Name,

                                                             WhenTwoItems = list => string.Join(", ",
                                                                 list.Select(c => c.Name)),

                                                             WhenManyItems = list => string.Join(", ",
                                                                 list.Select(c => c.Name))
                                                         }
                           },
                           { typeof(ClassificationEntry), new RuleSet<ClassificationEntry>
                                                          {
                                                              WhenOneItem = list => list.First().CodeAndName,

                                                              WhenTwoItems = list => string.Join(", ",
                                                                  list.Select(c => c.CodeAndName)),

                                                              WhenManyItems = list => string.Join(", ",
                                                                  list.Select(c => c.Name))
                                                          }
                           },

                           { typeof(Domain.Firm), new RuleSet<Firm>
                                                  {
                                                      WhenOneItem = list => list.First().Name,

                                                      WhenTwoItems = list => string.Join(", ",
                                                          list.Select(f => f.Name)),

                                                      WhenManyItems = list => string.Join(", ",
                                                          list.Select(f => f.Name))
                                                  }
                           },

                           { typeof(RoomLevel), new RuleSet<RoomLevel>
                                                {
                                                    WhenOneItem = list => list.First().NameAndNumber,

                                                    WhenTwoItems = list => string.Join(", ",
                                                        list.Select(r => r.Name)),

                                                    WhenManyItems = list => string.Join(", ",
                                                        list.Select(r => r.Name))
                                                }
                           },
                           { typeof(RoomGroup), new RuleSet<RoomGroup>
                                                {
                                                    WhenOneItem = list => list.First().Name,

                                                    WhenTwoItems = list => string.Join(", ",
                                                        list.Select(r => r.Name)),

                                                    WhenManyItems = list => string.Join(", ",
                                                        list.Select(r => r.Name))
                                                }
                           },
                           { typeof(Room), new RuleSet<Room>
                                           {
                                               WhenOneItem = list => list.First().RoomFunctionNumber+ " - " + list.First().Name,

                                               WhenTwoItems = list => string.Join(", ",
                                                   list.Select(r => r.RoomFunctionNumber)),

                                               WhenManyItems = list => string.Join(", ",
                                                   list.Select(r => r.RoomFunctionNumber))
                                           }
                           },
                           { typeof(RoomTemplate), new RuleSet<RoomTemplate>
                                                   {
                                                       WhenOneItem = list => list.First().RoomFunctionNumber+ " - " + list.First().Name,

                                                       WhenTwoItems = list => string.Join(", ",
                                                           list.Select(r => r.RoomFunctionNumber)),

                                                       WhenManyItems = list => string.Join(", ",
                                                           list.Select(r => r.RoomFunctionNumber))
                                                   }
                           },
                           { typeof(IExternalSpatialStructure), new RuleSet<IExternalSpatialStructure>
                                                                {
                                                                    WhenOneItem = list => list.First().Name ?? "",

                                                                    WhenTwoItems = list => string.Join(", ",
                                                                        list.Select(r => r.Name)),

                                                                    WhenManyItems = list => string.Join(", ",
                                                                        list.Select(r => r.Name))
                                                                }

                           },

                           { typeof(ProjectEntity), new RuleSet<ProjectEntity>
                                                    {
                                                        WhenOneItem = project => project.First().Name
                                                    }
                           }

                       };
            // Without equipment read permission there is no occurrence entry at all.
            // Register<Occurrence> can still add one later.
            if (userPermission.EquipmentRights.HasReadPermission())
            {
                // One label instance is created here, captured by all three delegates and shared
                // across every title they build.
                var occurrenceLabel = occurrenceLabelFactory.Create();
                // Add throws on a duplicate key, but at this point only the types listed above are
                // present and Occurrence is not among them.
                ruleSets.Add(typeof(Occurrence), new RuleSet<Occurrence>
                {
                    WhenOneItem = list => occurrenceLabel.GetLabel(list.First()),

                    WhenTwoItems = list => occurrenceLabel.GetLabel(list),

                    WhenManyItems = list => occurrenceLabel.GetLabel(list)
                });
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so entries added through Register later appear
        /// here too.
        /// </summary>
        public IReadOnlyDictionary<Type, RuleSet> RuleSets => ruleSets;

        /// <summary>
        /// The first rule set for a type wins: a second Register for the same type is ignored
        /// without error, so built-in rules cannot be replaced this way.
        /// </summary>
        public void Register<T>(RuleSet<T> ruleSet)
        {
            // The key is the static type argument T, not the runtime type of the object passed in.
            var type = typeof(T);
            if (ruleSets.ContainsKey(type))
                return;

            ruleSets.Add(type, ruleSet);
        }
    }

}
