/*
 * Describes one stored picture: its row metadata, an optional PictureData attached later, and its
 * position among the pictures. Equality and hashing use only Id, so two instances with the same Id
 * match in sets and dictionaries whatever their other values.
 */
using System;
using Torvoza.Galtenix.Library;

namespace SYVARO.Pictures.Models
{
    public class PictureInfo : IEquatable<PictureInfo>
    {
        public PictureInfo(int id)
        {
            Id = id;
        }

        public int Id { get; }

        public DateTime Time { get; private set; }

        public string Username { get; private set; }

        public string Fullname { get; private set; }

        public string Note { get; set; }

        public int Position { get; private set; }

        public PictureData Picture { get; private set; }

        public bool Readonly { get; private set; }

        /// <summary>
        /// Reads the current row of the query by column name. Picture is not loaded here and stays
        /// null until SetPicture is called.
        /// </summary>
        public static PictureInfo FromRow(CSQLQuery query)
        {
            return new PictureInfo(query.FieldGetIntByName("id"))
                       {
                           Time = query.FieldGetDateTimeByName("time"),
                           Username = query.FieldGetStringByName("username"),
                           Fullname = query.FieldGetStringByName("full_name"),
                           Note = query.FieldGetStringByName("note"),
                           Position = query.FieldGetIntByName("position"),
                           Readonly = query.FieldGetBoolByName("readonly"),
                       };
        }

        public void SetNote(string note)
        {
            Note = note;
        }

        public void SetPicture(PictureData picture)
        {
            Picture = picture;
        }

        public bool Equals(PictureInfo other)
        {
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            var pictureInfo = obj as PictureInfo;

            if (pictureInfo == null)
            {
                // Objects that are not a PictureInfo fall back to the base reference comparison.
                return base.Equals(obj);
            }

            return Equals(pictureInfo);
        }

        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// Sets Position directly without touching any other picture.
        /// </summary>
        internal void ForcePosition(int newPosition)
        {
            Position = newPosition;
        }

        /// <summary>
        /// Exchanges the positions of both pictures: with this at 3 and previous at 2, this ends at
        /// 2 and previous at 3.
        /// </summary>
        internal void SwapWith(PictureInfo previous)
        {
            var temp = Position;
            Position = previous.Position;
            previous.Position = temp;
        }
    }
}
