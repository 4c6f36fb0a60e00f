/*
 * Builds the general note for operations that failed or were only partly completed, choosing its
 * icon and wording from the result severity. Every value is read from an injected result
 * container. The short description is a single span with no hint; its type and room phrases are
 * sorted, quoted and comma-joined labels. Nouns take the plural unless exactly one item failed.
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

    public class GeneralErrorsExceptionNote : ExceptionNote
    {
        /// <summary>
        /// Container queried by every property below on each access.
        /// </summary>
        private readonly IResultContainerTotal dataModel;

        public GeneralErrorsExceptionNote(IResultContainerTotal dataModel)
        {
            this.dataModel = dataModel;
        }

        public override bool HasExceptions
        {
            get { return this.dataModel.ContainsExceptions; }
        }

        /// <summary>
        /// Enumerating again builds fresh inline and image objects, since a WPF inline can have
        /// only one parent.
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
                        new InlineUIContainer(new Image { Source = this.ToImageSource(this.dataModel.Severity == ResultSeverity.Error ? SystemIcons.Error : SystemIcons.Warning), Width = 16, Height = 16, Stretch = Stretch.Uniform }),
                        " ",
                        "The following operations ",
                        new Underline(this.dataModel.Severity == ResultSeverity.Error ? new Run("have failed") : new Run("have not been fully completed")),
                        string.Format(" on the instance{2}{0}{1}.", this.ArticleReference, this.RoomReference, this.IsInstanceReferencePlural ? "s" : string.Empty),
                    }
                };
            }
        }

        public bool IsInstanceReferencePlural
        {
            // Any count other than one, zero included, gives the plural.
            get { return this.dataModel.FailedExternalInstances.Count() != 1; }
        }

        public string ArticleReference 
        {
            get
            {
                // Guards the unseeded Aggregate below, which throws on an empty sequence.
                if (!this.dataModel.FailedExternalArticles.Any())
                {
                    return string.Empty;
                }

                // Uses capitalised "Item" and "Room" labels. For example, "B" and "A" give " of
                // Items "A", "B"".
                return string.Format(
                    " of Item{1} {0}", 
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
                // HideRoomInfo drops the room phrase even when rooms are present.
                if (this.HideRoomInfo || !this.dataModel.FailedExternalRooms.Any())
                {
                    return string.Empty;
                }

                return string.Format(
                    " in Room{1} {0}",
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
