/*
 * Loads surface texture rows. IfcSurfaceTexture reads the RepeatS and RepeatT flags, a TextureType
 * enum and a TextureTransform id, and IfcBlobTexture adds RasterFormat and RasterCode after
 * calling the base loader. Unlike the other references here, TextureTransform is stored as a new
 * EdmUnknown built from the raw id rather than obtained from ObjectStore.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;

    /// <summary>
    /// Derives directly from EdmInstance, and its LoadValues calls no base method, so this is where
    /// column reading starts for every texture subclass.
    /// </summary>
    public abstract class IfcSurfaceTexture : EdmInstance
    {
        /// <summary>
        /// Holds an EdmUnknown wrapping the raw TextureTransform id; it stays null when that column
        /// is DBNull.
        /// </summary>
        private EdmUnknown refTextureTransform;

        public bool? RepeatS
        {
            get;
            private set;
        }

        public bool? RepeatT
        {
            get;
            private set;
        }

        public IfcSurfaceTextureEnum TextureType
        {
            get;
            private set;
        }

        public IfcCartesianTransformationOperator2D TextureTransform
        {
            get
            {
                // The EdmUnknown is passed to ObjectStore, which produces the
                // IfcCartesianTransformationOperator2D that the getter returns.
                return this.refTextureTransform == null ? null : ObjectStore.Get<IfcCartesianTransformationOperator2D>(refTextureTransform);
            }
        }

        protected override void LoadValues(DataRow row)
        {
            this.RepeatS = row.Field<bool?>("RepeatS");
            this.RepeatT = row.Field<bool?>("RepeatT");
            string tmpTextureType = row.Field<string>("TextureType");
            // Null or empty text leaves TextureType at its default zero value; unknown text makes
            // Enum.Parse throw.
            if (!string.IsNullOrEmpty(tmpTextureType)) { this.TextureType = (IfcSurfaceTextureEnum)Enum.Parse(typeof(IfcSurfaceTextureEnum), tmpTextureType); }
            if (row.Field<int?>("TextureTransform").HasValue)
            {
                // Wraps the id directly instead of calling ObjectStore.Get(id, false), unlike
                // every other reference field in these classes.
                this.refTextureTransform = new EdmUnknown(row.Field<int?>("TextureTransform").Value);
            }
        }
    }

    public class IfcBlobTexture : IfcSurfaceTexture
    {
        public IfcIdentifier RasterFormat
        {
            get;
            private set;
        }

        public bool? RasterCode
        {
            get;
            private set;
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            this.RasterFormat = row.Field<string>("RasterFormat");
            this.RasterCode = row.Field<bool?>("RasterCode");
        }
    }
}
