/*
 * Shows a tick-box list of zone names filtered by zone type. The constructor sets up a single name
 * column, fills a combo box with every zone_type name in order and lists the zones of the first
 * type. A list-box selection refills the list from the combo's text, and ZoneType reports the type
 * in use.
 */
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
        /// <summary>
        /// VO's Init(oOwner, oProject) as the report options choose zones: the base's list with tick boxes, one
        /// row per zone name (OK collects the ticked names), and beside OK the zone type whose zones FillZones
        /// lists (ListBoxSelect refills on a change; ZoneType reads it), starting at the first type.
        /// </summary>
        public ZoneSelectorDialogWithCheckboxes(params Vulcan.__Usual[] args) : base(args)
        {
            // The project is args[1]; both queries use its connection.
            this.oProject = args.Length > 1 ? __Usual.ToObject(args[1]) as Project : null;
            this.Caption = Languages.Language.GetLang("LANG_ZONES");
            this.aListViewColumFields = new __Array("name");
            this.aListViewColumNames = new __Array(Languages.Language.GetLang("LANG_ZONE"));
            this.aListViewColumWidth = new __Array(30);
            this.BuildListView();
            this.CheckBoxes = true;
            this.oType = new ComboBox(this, -1, new Point(10, 9), new Dimension(180, 200), 3u);
            SQLQuery oTypes = new SQLQuery(this.oProject.Connection, "SELECT name FROM zone_type ORDER BY name", new __Array());
            // Stops when the query fails or its rows run out.
            while (oTypes.Success && !oTypes.EOF)
            {
                this.oType.AddItem(global::Library.Functions.FromDBToString(oTypes.FieldGetByName("name")));
                oTypes.Skip(1);
            }
            oTypes.Close();
            this.oType.Show();
            // With no zone types, cDefaultType stays unset and the list stays empty.
            if (this.oType.ItemCount > 0)
            {
                this.oType.CurrentItemNo = 1;
                this.cDefaultType = this.oType.CurrentItem;
                this.oType.CurrentText = this.cDefaultType;
                this.FillZones(this.cDefaultType);
            }
        }

        protected ComboBox oType;
        protected Project oProject;
        protected string cDefaultType;

        /// <summary>
        /// An empty type leaves the list as it is. Otherwise the type is bound to the ? parameter,
        /// and the list is filled only if the query succeeds.
        /// </summary>
        public virtual void FillZones(string cType)
        {
            if (!VulcanRTFuncs.Functions.Empty(cType))
            {
                SQLQuery zones = new SQLQuery(this.oProject.Connection, "SELECT name FROM zone WHERE zone_type=? ORDER BY name", new __Array(new __Usual[] { cType }));
                if (zones.Success)
                {
                    this.FillListView(zones);
                }
                zones.Close();
            }
        }

        public virtual string ZoneType
        {
            [MethodImpl(MethodImplOptions.NoOptimization)] get
            {
                string type;
                // Falls back to the type chosen at construction when the combo box is empty.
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

        /// <summary>
        /// Ignores the event argument and refills from the combo box's current text.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ListBoxSelect(params __Usual[] a)
        {
            this.FillZones((string) this.oType.CurrentText);
            return __Usual._NIL;
        }
    }
}
