/*
 * Wraps an ACFavorite record as an external item whose Id, Label, Name and KeyValue all return the
 * favorite's name. The thumbnail is generated on first read at 250 by 250 and then cached. Only
 * the "favorite_name" attribute can be read, and any other read throws, as does every write.
 * CommitChanges returns true without doing anything. Copy builds a new item with a new name that
 * shares the same thumbnail generator.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.ArchiCAD.Native.Methods;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class ACFavoriteItem : IArchiCadExternalItem
    {
        private readonly ACFavorite elemInfo;
        private readonly ICanGenerateThumbnailForFavorite thumbnailGenerator;
        /// <summary>
        /// Null until Thumbnail is first read.
        /// </summary>
        private ImageSource thumbnail;

        public ACFavoriteItem(ACFavorite elemInfo, ICanGenerateThumbnailForFavorite thumbnailGenerator)
        {
            this.elemInfo = elemInfo;
            this.thumbnailGenerator = thumbnailGenerator;
            // Both lists start empty and this class never adds to them.
            ReadOnlyAttributes = new List<IExternalAttributeDefinition>();
            MissingAttributes = new List<IExternalAttributeDefinition>();
        }

        public string Id => elemInfo.Name;

        public string Label => elemInfo.Name;

        public string Name => elemInfo.Name;

        public string ElementTypeName => elemInfo.ElemTypeName;

        public string LibPartName => elemInfo.LibPartName;

        public string AcTypeName => "Favorite";

        public string KeyValue => Name;

        public ImageSource Thumbnail
        {
            get {
                 // If the generator returns null, it is called again on the next read.
                 if (thumbnail == null)
                {
                    thumbnail = thumbnailGenerator.GenerateThumbnailForFavorite(
                        Name,
                        new Size {
                            Width = 250.0,
                            Height = 250.0
                        });
                }

                return thumbnail;
            }
        }

        public bool IsKeyParamDefined => true;

        public bool IsEditable => true;

        public bool IsVisible => true;

        public List<IExternalAttributeDefinition> ReadOnlyAttributes { get; }

        public List<IExternalAttributeDefinition> MissingAttributes { get; }

        /// <summary>
        /// The cached thumbnail is not carried over, so the copy generates its own from the new
        /// name.
        /// </summary>
        public ACFavoriteItem Copy(string newName)
        {
            return new ACFavoriteItem(
                new ACFavorite {
                    Name = newName,
                    ElemTypeName = elemInfo.ElemTypeName,
                    LibPartName = elemInfo.LibPartName,
                    HasLibPart = elemInfo.HasLibPart
                },
                thumbnailGenerator);
        }

        public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition)
        {
            // Only this id is supported, and ElementHasParam checks the same id, so callers can
            // test before they read.
            if (fromDefinition.StringId == "favorite_name")
            {
                return new ElementValue(elemInfo.Name);
            }

            throw new System.NotImplementedException();
        }

        /// <summary>
        /// The request type is ignored, and the value comes back as the same plain name.
        /// </summary>
        public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType)
            => GetElementValue(fromDefinition);

        public bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition)
        {
            return externalAttributeDefinition.StringId == "favorite_name";
        }

        public bool SetElementValue(ElementValue value, IExternalAttributeDefinition toDefinition, bool skipMissingParam = true, bool skipReadOnlyParam = true)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Nothing is ever staged, so there is nothing to commit.
        /// </summary>
        public bool CommitChanges(bool skipMissingAttributes = true, bool skipReadOnlyAttributes = true) => true;
    }
}
