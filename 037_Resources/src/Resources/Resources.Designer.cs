#pragma warning disable 1591

namespace Resources {
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public static class Functions { }
}

#region VOiconclass
/// <summary>
/// The VOIcons class
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public unsafe class VOIcons {
    public static System.Drawing.Bitmap GetIcon(string resourceId, int size) {
        global::Vulcan.VO.ResourceID resource = new global::Vulcan.VO.ResourceID((global::Vulcan.__Usual)resourceId, (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module));
        global::Vulcan.VO.Icon icon = new global::Vulcan.VO.Icon(new global::Vulcan.__Usual((object)resource), global::Vulcan.__Usual._NIL, (global::Vulcan.__Usual)size, (global::Vulcan.__Usual)size);
        return System.Drawing.Bitmap.FromHicon((System.IntPtr)icon.Handle());
    }
}
#endregion
#region Resource Constants
/// <summary>
/// The resource IDT_USER
/// Constant ResourceID value pointing to the USER resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_USER : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_USER(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_USER", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_FOLDER
/// Constant ResourceID value pointing to the FOLDER resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_FOLDER : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_FOLDER(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_FOLDER", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_CHECKD
/// Constant ResourceID value pointing to the CHECKD resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_CHECKD : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_CHECKD(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_CHECKD", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_UNCHECKD
/// Constant ResourceID value pointing to the UNCHECKD resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_UNCHECKD : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_UNCHECKD(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_UNCHECKD", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_FOLDER2
/// Constant ResourceID value pointing to the FOLDER2 resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_FOLDER2 : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_FOLDER2(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_FOLDER2", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_DRAWER
/// Constant ResourceID value pointing to the DRAWER resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_DRAWER : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_DRAWER(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_DRAWER", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_TENDER
/// Constant ResourceID value pointing to the Tender resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_TENDER : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_TENDER(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_TENDER", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_OFFER
/// Constant ResourceID value pointing to the OFFER resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_OFFER : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_OFFER(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_OFFER", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_SUPPLIER
/// Constant ResourceID value pointing to the SUPPLIER resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_SUPPLIER : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_SUPPLIER(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_SUPPLIER", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_AGREEMENT
/// Constant ResourceID value pointing to the AGREEMENT resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_AGREEMENT : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_AGREEMENT(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_AGREEMENT", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_TENDERSUBGROUP
/// Constant ResourceID value pointing to the TENDERSUBGROUP resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_TENDERSUBGROUP : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_TENDERSUBGROUP(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_TENDERSUBGROUP", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_X
/// Constant ResourceID value pointing to the X resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_X : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_X(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_X", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_Y
/// Constant ResourceID value pointing to the Y resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_Y : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_Y(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_Y", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_ADDORDER
/// Constant ResourceID value pointing to the ADDORDER resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_ADDORDER : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_ADDORDER(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_ADDORDER", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_IFC
/// Constant ResourceID value pointing to the IFC resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_IFC : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_IFC(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_IFC", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_UPLOAD
/// Constant ResourceID value pointing to the UPLOAD resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_UPLOAD : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_UPLOAD(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_UPLOAD", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_BLUE_ARROW_RIGHT
/// Constant ResourceID value pointing to the BLUE_ARROW_RIGHT resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_BLUE_ARROW_RIGHT : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_BLUE_ARROW_RIGHT(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_BLUE_ARROW_RIGHT", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_BLUE_ARROW_LEFT
/// Constant ResourceID value pointing to the BLUE_ARROW_LEFT resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_BLUE_ARROW_LEFT : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_BLUE_ARROW_LEFT(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_BLUE_ARROW_LEFT", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_DISC_BLUE
/// Constant ResourceID value pointing to the DISC_BLUE resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_DISC_BLUE : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_DISC_BLUE(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_DISC_BLUE", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_ZOOM_FULL
/// Constant ResourceID value pointing to the ZOOM_FULL resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_ZOOM_FULL : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_ZOOM_FULL(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_ZOOM_FULL", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_COPY
/// Constant ResourceID value pointing to the COPY resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_COPY : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_COPY(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_COPY", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_IMAGES
/// Constant ResourceID value pointing to the IMAGES resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_IMAGES : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_IMAGES(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_IMAGES", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_NO_IMAGES
/// Constant ResourceID value pointing to the NO_IMAGES resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_NO_IMAGES : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_NO_IMAGES(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_NO_IMAGES", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_ORDER
/// Constant ResourceID value pointing to the ORDER resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_ORDER : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_ORDER(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_ORDER", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_NOTE
/// Constant ResourceID value pointing to the NOTE resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_NOTE : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_NOTE(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_NOTE", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_SYSTEM
/// Constant ResourceID value pointing to the SYSTEM resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_SYSTEM : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_SYSTEM(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_SYSTEM", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_SYSTEM_CLASSIFICATION
/// Constant ResourceID value pointing to the SYSTEM_CLASSIFICATION resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_SYSTEM_CLASSIFICATION : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_SYSTEM_CLASSIFICATION(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_SYSTEM_CLASSIFICATION", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_FOLDER_CLOSED
/// Constant ResourceID value pointing to the FOLDER_CLOSED resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_FOLDER_CLOSED : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_FOLDER_CLOSED(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_FOLDER_CLOSED", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_DOCUMENT
/// Constant ResourceID value pointing to the DOCUMENT resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_DOCUMENT : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_DOCUMENT(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_DOCUMENT", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_PACKAGE
/// Constant ResourceID value pointing to the PACKAGE resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_PACKAGE : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_PACKAGE(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_PACKAGE", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_PACKAGE_ERROR
/// Constant ResourceID value pointing to the PACKAGE_ERROR resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_PACKAGE_ERROR : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_PACKAGE_ERROR(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_PACKAGE_ERROR", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_PACKAGE_OK
/// Constant ResourceID value pointing to the PACKAGE_OK resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_PACKAGE_OK : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_PACKAGE_OK(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_PACKAGE_OK", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_FOLDER_OPEN
/// Constant ResourceID value pointing to the FOLDER_OPEN resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_FOLDER_OPEN : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_FOLDER_OPEN(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_FOLDER_OPEN", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_FOLDERS
/// Constant ResourceID value pointing to the FOLDERS resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_FOLDERS : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_FOLDERS(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_FOLDERS", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_FLAG
/// Constant ResourceID value pointing to the FLAG resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_FLAG : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_FLAG(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_FLAG", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_GROUP
/// Constant ResourceID value pointing to the GROUP resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_GROUP : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_GROUP(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_GROUP", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_GROUP_ELEMENT
/// Constant ResourceID value pointing to the GROUP ELEMENT resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_GROUP_ELEMENT : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_GROUP_ELEMENT(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_GROUP_ELEMENT", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_FIELD
/// Constant ResourceID value pointing to the FIELD resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_FIELD : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_FIELD(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_FIELD", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_COMPONENT_STD
/// Constant ResourceID value pointing to the COMPONENT_STD resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_COMPONENT_STD : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_COMPONENT_STD(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_COMPONENT_STD", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_COMPONENT
/// Constant ResourceID value pointing to the COMPONENT resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_COMPONENT : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_COMPONENT(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_COMPONENT", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_FOLDER_LOGICAL
/// Constant ResourceID value pointing to the FOLDER_LOGICAL resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_FOLDER_LOGICAL : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_FOLDER_LOGICAL(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_FOLDER_LOGICAL", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_LOCKED
/// Constant ResourceID value pointing to the LOCKED resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_LOCKED : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_LOCKED(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_LOCKED", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_LOCK_OVERLAY
/// Constant ResourceID value pointing to the LOCK_OVERLAY resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_LOCK_OVERLAY : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_LOCK_OVERLAY(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_LOCK_OVERLAY", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_WARNING_OVERLAY
/// Constant ResourceID value pointing to the WARNING_OVERLAY resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_WARNING_OVERLAY : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_WARNING_OVERLAY(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_WARNING_OVERLAY", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_FOLDER_OK
/// Constant ResourceID value pointing to the FOLDER_OK resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_FOLDER_OK : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_FOLDER_OK(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_FOLDER_OK", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_FOLDER_DOCUMENT
/// Constant ResourceID value pointing to the FOLDER_DOCUMENT resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_FOLDER_DOCUMENT : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_FOLDER_DOCUMENT(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_FOLDER_DOCUMENT", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
/// <summary>
/// The resource IDT_HOUR_GLASS
/// Constant ResourceID value pointing to the HOUR_GLASS resource
/// </summary>
[global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class Resource_IDT_HOUR_GLASS : global::Vulcan.VO.ResourceID {
    [global::Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public Resource_IDT_HOUR_GLASS(params global::Vulcan.__Usual[] args) : base((global::Vulcan.__Usual)"IDT_HOUR_GLASS", (global::Vulcan.__Usual)System.Runtime.InteropServices.Marshal.GetHINSTANCE(typeof(global::Resources.Functions).Module)) {
    }
}
#endregion

#pragma warning restore 1591
