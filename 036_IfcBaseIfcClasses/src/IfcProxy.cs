using System;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>The IfcProxy is a marker element that indicates a location within an IfcElementAssembly.</para>
    /// <para>IfcProxy is a component of the IfcElementAssemblyResource which is a potential extension to the IfcProductExtension schema. IfcProxy is one of the subtypes of IfcElement, however no direct relationship exists to IfcElement.</para>
    /// 
    /// </summary>
    public class IfcProxy : IfcProduct 
    {
        /// <summary>
        /// <para>Identifies the particular type of the instance.</para>
        /// 
        /// </summary>
        public IfcObjectTypeEnum ProxyType
        {
            get
            {
                // The accepted forms are an exact enum name string or a typed IfcObjectTypeEnum
                // value.
                object t = Attributes["ProxyType"];
                if (t is string && !string.IsNullOrEmpty((String)t) &&
                Enum.IsDefined(typeof(IfcObjectTypeEnum), t))
                    {
                        return (IfcObjectTypeEnum)Enum.Parse(typeof(IfcObjectTypeEnum), (string)t);
                    }
                else if (t is IfcObjectTypeEnum)
                    {
                        return (IfcObjectTypeEnum)t;
                    }
            else
                return IfcObjectTypeEnum.PRODUCT;
            }
            set
            {
                SetAttribute<IfcObjectTypeEnum>("ProxyType", (IfcObjectTypeEnum)value);
            }
        }

        /// <summary>
        /// <para> Text that further describes the proxy object.</para>
        /// 
        /// </summary>
        public IfcLabel Tag
        {
            get
            {
                // Throws InvalidCastException if the stored Tag is not a string.
                return (IfcLabel)(String)Attributes["Tag"];
            }
            set
            {
                SetAttribute<String>("Tag", (String)value);
            }
        }
    }
}
