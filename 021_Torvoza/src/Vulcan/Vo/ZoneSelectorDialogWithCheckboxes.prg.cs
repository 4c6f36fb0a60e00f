using ListSelectorDialog = Vo.Library.ListSelectorDialog;
using SQLQuery = Vo.Library.SQLQuery;
namespace Vulcan.Vo
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;
    using Torvoza.Galtenix.Classes;
    using vc = Vulcan.Vo;

    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class ZoneSelectorDialogWithCheckboxes : ListSelectorDialog
    {
        public ZoneSelectorDialogWithCheckboxes(params Vulcan.__Usual[] args) : base(args) { }

        protected ComboBox oType;
        protected Project oProject;
        protected string cDefaultType;

        public virtual void FillZones(string cType)
        {
            // An empty type skips the query, leaving the list exactly as it was.
            if (!VulcanRTFuncs.Functions.Empty(cType))
            {
                // The type is passed as a bound parameter, and zone names come back sorted so the
                // list is in alphabetical order.
                SQLQuery zones = new SQLQuery(this.oProject.Connection, "SELECT name FROM zone WHERE zone_type=? ORDER BY name", new __Array(new __Usual[] { cType }));
                if (zones.Success)
                {
                    this.FillListView(zones);
                }
                // The query is closed whether it succeeded or not; on failure the list is left
                // untouched.
                zones.Close();
            }
        }

        public virtual string ZoneType
        {
            [MethodImpl(MethodImplOptions.NoOptimization)] get
            {
                string type;
                // With no type combo box, the default type is used instead, so dialogs without the
                // combo still report a type.
                if (VulcanRTFuncs.Functions.Empty(this.oType))
                {
                    type = this.cDefaultType;
                }
                else
                {
                    type = (string) this.oType.CurrentText;
                }
                return type;
            }
        }

        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ListBoxSelect(params __Usual[] a)
        {
            // Picking a different type in the combo refills the zone list for that type.
            this.FillZones((string) this.oType.CurrentText);
            return __Usual._NIL;
        }
    }
}
