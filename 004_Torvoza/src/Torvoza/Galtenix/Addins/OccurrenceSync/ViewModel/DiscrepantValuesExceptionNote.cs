/*
 * Builds the note for instances whose values meant for the same galteNix parameter disagree, so
 * the operation was only partly carried out. Every value is read from an injected result
 * container. The short description yields a warning span naming the affected types and rooms, a
 * line break, and a hint span naming the option to split occurrences. Type and room phrases are
 * sorted, quoted and comma-joined labels, and nouns take the plural unless exactly one item
 * failed.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using Integration.Concepts.Model;
    using Model;
    using Image = System.Windows.Controls.Image;

    /// <summary>
    /// Note for instances whose values configured for the same galteNix parameter differ.
    /// </summary>
    public class DiscrepantValuesExceptionNote : ExceptionNote
    {
        /// <summary>
        /// Result container read by every property below on each access; nothing is cached in the
        /// note.
        /// </summary>
        private readonly IResultContainerTotal dataModel;

        public DiscrepantValuesExceptionNote(IResultContainerTotal dataModel)
        {
            this.dataModel = dataModel;
        }

        public override bool HasExceptions
        {
            get { return this.dataModel.ContainsExceptions; }
        }

        /// <summary>
        /// Each enumeration creates new inline and image objects, because a WPF inline can belong
        /// to only one parent at a time.
        /// </summary>
        public override IEnumerable<Inline> ShortDescription
        {
            get
            {
                yield return new Span
                {
                    FontSize = 12,
                    Inlines =
                    {
                        new InlineUIContainer(
                            new Image
                            {
                                Source = this.ToImageSource(SystemIcons.Warning),
                                Width = 16,
                                Height = 16,
                                Stretch = Stretch.Uniform
                            }),
                        " ",
                        string.Format("The operation has not been executed completely on the instance{2}{0}{1}.", this.ArticleReference, this.RoomReference, this.IsInstanceReferencePlural ? "s" : string.Empty),
                        " ",
                        string.Format("The instance{0} contain{1} ", this.IsInstanceReferencePlural ? "s" : string.Empty, this.IsInstanceReferencePlural ? string.Empty : "s"),
                        new Underline(new Run { Text = "different values configured to be written to the same parameter" }),
                        " in galteNix."
                    }
                };

                yield return new LineBreak();

                // The hint span carries a smaller question icon followed by a single text run.
                yield return new Span
                {
                    FontSize = 12,
                    Inlines =
                    {
                        new InlineUIContainer(
                            new Image
                            {
                                Source = this.ToImageSource(SystemIcons.Question),
                                Width = 12,
                                Height = 12,
                                Stretch = Stretch.Uniform
                            }),
                        " Hint: Enabling the flag \"Split occurrences in galteNix if needed when syncing data\" in the \"Options\" dialog would allow to resolve this issue automatically (NB! The corresponding record(s) in galteNix would then be split during the next sync)."
                    }
                };
            }
        }

        public bool IsInstanceReferencePlural
        {
            // Zero failed instances also counts as plural, so only a count of exactly one gives
            // the singular form.
            get { return this.dataModel.FailedExternalInstances.Count() != 1; }
        }

        public string ArticleReference
        {
            get
            {
                // Aggregate without a seed throws on an empty sequence, so an empty type list
                // returns an empty phrase first.
                if (!this.dataModel.FailedExternalArticles.Any())
                {
                    return string.Empty;
                }

                // Example: types "Valve" and "Duct" become " of the types "Duct", "Valve"", while
                // a single type produces "type" with no s.
                return string.Format(
                    " of the type{1} {0}",
                    this.dataModel.FailedExternalArticles
                        .Select(a => a.Label)
                        .OrderBy(label => label)
                        .Select(label => "\"" + label + "\"")
                        .Aggregate((s, next) => s + ", " + next),
                    this.IsArticleReferencePlural ? "s" : string.Empty);
            }
        }

        public bool IsArticleReferencePlural
        {
            get { return this.dataModel.FailedExternalArticles.Count() != 1; }
        }

        public string RoomReference
        {
            get
            {
                // HideRoomInfo from the base class removes the room phrase outright; otherwise the
                // check guards Aggregate against an empty room list.
                if (this.HideRoomInfo || !this.dataModel.FailedExternalRooms.Any())
                {
                    return string.Empty;
                }

                return string.Format(
                    " in the room{1} {0}",
                    this.dataModel.FailedExternalRooms
                        .Select(r => r.Label)
                        .OrderBy(label => label)
                        .Select(label => "\"" + label + "\"")
                        .Aggregate((s, next) => s + ", " + next),
                    this.IsRoomReferencePlural ? "s" : string.Empty);
            }
        }

        public bool IsRoomReferencePlural
        {
            get { return this.dataModel.FailedExternalRooms.Count() != 1; }
        }

        public override string DetailedDescriptionText
        {
            // The expanded details text comes directly from the container's complete note.
            get { return this.dataModel.CompleteNote; }
        }
    }
}
