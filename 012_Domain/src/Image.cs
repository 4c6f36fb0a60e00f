/*
 * Common base for stored images: bytes, note, position, creation time, uploader and an
 * object-typed owner key, so subtypes can hold integer or string keys.
 */
using System;
using Infrastructure.ORM;

namespace Domain
{

    public abstract class Image: DbParametricItem
    {
        public int Id { get; set; }
        public string Note { get; set; }
        public int Position { get; set; }
        public DateTime Created { get; set; }
        public GaltenixUser CreatedBy { get; set; }        
        public byte[] Data { get; set; }
        public virtual object EntityId { get; set; }

        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Compares concrete type and Id only: a RoomImage and a ProjectImage with Id 5 are
        /// unequal, while two same-type images with Id 0 are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
	        if (obj == null || GetType() != obj.GetType())
	        {
		        return false;
	        }

	        var image = (Image)obj;
            return Id == image.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
