/*
 * Builds the note for instances that were left unlinked because several galteNix occurrences match
 * them, reading every value from an injected result container. The short description yields two
 * spans separated by a line break. The first is a warning that names the affected types and rooms,
 * and the second is a hint pointing to the automatic matching option. Type and room phrases are
 * built by sorting, quoting and comma-joining labels, and each noun takes the plural unless its
 * count is exactly one.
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
    /// Note for instances that could not be linked because several galteNix occurrences match them.
    /// </summary>
    public class AmbiguityExceptionNote : ExceptionNote
    {
        /// <summary>
        /// Result container read by every property below; counts and labels are taken from it on
        /// each access and nothing is cached here.
        /// </summary>
        private readonly IResultContainerTotal dataModel;

        public AmbiguityExceptionNote(IResultContainerTotal dataModel)
        {
            this.dataModel = dataModel;
        }

        public override bool HasExceptions
        {
            get { return this.dataModel.ContainsExceptions; }
        }

        /// <summary>
        /// Each enumeration builds new Span, Image and bitmap objects, which matters because a WPF
        /// inline can have only one parent at a time.
        /// </summary>
        public override IEnumerable<Inline> ShortDescription
        {
            get
            {
                // Format slots: {2} adds the plural s, {0} the type phrase and {1} the room
                // phrase. For example, two instances give "on the instances of the type "Pump" in
                // the room "R1".".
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
                        string.Format("The opertaion has not been executed on the instance{2}{0}{1}.", this.ArticleReference, this.RoomReference, this.IsInstanceReferencePlural ? "s" : string.Empty),
                        " ",
                        "There are ",
                        new Underline(new Run("multiple occurrences in galteNix")),
                        string.Format(" that the instance{0} can be linked to.", this.IsInstanceReferencePlural ? "s" : string.Empty)
                    }
                };

                yield return new LineBreak();

                // Second span, after the line break: a hint naming the option that resolves
                // ambiguous matches automatically, shown with a smaller question icon.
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
                        " Hint: Enabling the flag \"Match instances automatically when syncing data\" in the \"Options\" dialog would allow to resolve this issue automatically ",
                        " ",
                        string.Format("(NB! The instance{0} would then be linked ", this.IsInstanceReferencePlural ? "s" : string.Empty),
                        new Underline(new Run("randomly")),
                        " to the occurrences in galteNix)."
                    }
                };
            }
        }

        /// <summary>
        /// Any count other than one, including zero, selects the plural wording.
        /// </summary>
        public bool IsInstanceReferencePlural
        {
            get { return this.dataModel.FailedExternalInstances.Count() != 1; }
        }

        public string ArticleReference
        {
            get
            {
                // This check is needed because Aggregate without a seed throws on an empty
                // sequence; with no types the sentence simply leaves out the phrase.
                if (!this.dataModel.FailedExternalArticles.Any())
                {
                    return string.Empty;
                }

                // Labels are sorted, quoted and comma-joined. Types "Pump" and "Fan" give " of the
                // types "Fan", "Pump"", and a single type drops the s.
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
                // HideRoomInfo, a switch on the base class, suppresses the room phrase even when
                // rooms are known; the empty check again protects Aggregate.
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
            get { return this.dataModel.CompleteNote; }
        }
    }
}
