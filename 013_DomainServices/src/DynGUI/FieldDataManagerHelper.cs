/*
 * FieldKey identifies a field by flag, group, group element and field number. Inheriting Tuple
 * gives it value equality and hashing over those four strings, so it can serve as a dictionary
 * key. The extension methods turn the object[] returned by the Vulcan methods back into typed
 * arrays.
 */
using System;
using System.Linq;
namespace Domain.Services.DynGUI
{
    using Domain.DynGui;

    using Infrastructure.Data;

    using Infrastructure.ORM;
    using Infrastructure.ORM.Filter;

    public sealed class FieldKey : Tuple<string, string, string, string>, IFieldKey
    {
        #region Constructors and Destructors

        public FieldKey(IFieldKey key)
            : base(key.FlagNo, key.GroupNo, key.GroupElementNo, key.FieldNo)
        {
        }

        #endregion

        #region Public Properties

        public string FlagNo
        {
            get
            {
                return this.Item1;
            }
        }

        public string GroupNo
        {
            get
            {
                return this.Item2;
            }
        }

        public string GroupElementNo
        {
            get
            {
                return this.Item3;
            }
        }

        public string FieldNo
        {
            get
            {
                return this.Item4;
            }
        }

        #endregion
    }

    public static class FieldDataManagerExtensions
    {
        public static IDynamicFieldData[] GetAsArray(this IFieldDataManager me, string no)
        {
            // Cast throws InvalidCastException if any element does not implement
            // IDynamicFieldData; the result is a new array.
            return me.GetAsArrayVulcan(no).Cast<IDynamicFieldData>().ToArray();
        }

        public static IDerivedFieldData[] GetAllDerivedData(this IFieldDataManager me)
        {
            return me.GetAllDerivedDataVulcan().Cast<IDerivedFieldData>().ToArray();
        }
    }
}
