/*
 * Lays out a read-only block that shows who created and who last changed an item, and when, with
 * an optional bold description field beside it. The constructor draws a three-row grid (header,
 * created, last changed) of label, date and name through one DynamicGUIDrawer. It then uses that
 * grid's bounding box to place the description with a second drawer. The string setters and
 * UpdateInfo copy values into the four text elements. Background, HideText and ShowText apply to
 * all four, and touch the description only when it was built.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;
using Library;
using Languages;

namespace Vo.ProjectLibrary
{
	public class InfoWindowDrawer
	{
		protected GUIElementText oCreatedByName;

		protected GUIElementText oLastChangedName;

		protected GUIElementText oCreatedByDate;

		protected GUIElementText oLastChangedDate;

		protected GUIElementFixedText oDesc;

		/// <summary>
		/// Holds the grid's box first and is then replaced by the box of the second drawing, which
		/// BoundingBox returns.
		/// </summary>
		protected BoundingBox oBB;

		public virtual Brush Background
		{
			set
			{
				this.oLastChangedDate.Control.Background = __Usual.op_Implicit(value);
				this.oLastChangedName.Control.Background = __Usual.op_Implicit(value);
				this.oCreatedByDate.Control.Background = __Usual.op_Implicit(value);
				this.oCreatedByName.Control.Background = __Usual.op_Implicit(value);
				// Empty tests the description element, so the setter stops here when the drawer
				// was built without one.
				if (VulcanRTFuncs.Functions.Empty (__Usual.op_Implicit (this.oDesc)))
					return;
				this.oDesc.Control.Background = __Usual.op_Implicit(value);
			}
		}

		public virtual BoundingBox BoundingBox
		{
			get
			{
				return oBB;
			}
		}

		public virtual string Changed
		{
			set
			{
				this.oLastChangedDate.Control.TextValue = value;
			}
		}

		public virtual string ChangedBy
		{
			set
			{
				this.oLastChangedName.Control.TextValue = value;
			}
		}

		public virtual string Created
		{
			set
			{
				this.oCreatedByDate.Control.TextValue = value;
			}
		}

		public virtual string CreatedBy
		{
			set
			{
				this.oCreatedByName.Control.TextValue = value;
			}
		}

		public virtual string Description
		{
			set
			{
				this.oDesc.Control.TextValue = value;
			}
		}

		[ClipperCallingConvention(new string[0] { })]
		public virtual void HideText(params __Usual[] args)
		{
			// A drawer built without a description has no oDesc, so there is none to hide.
			if (this.oDesc != null)
				this.oDesc.Hide (new __Usual[0] {});
			this.oCreatedByName.Hide (new __Usual[0] {});
			this.oLastChangedName.Hide (new __Usual[0] {});
			this.oCreatedByDate.Hide (new __Usual[0] {});
			this.oLastChangedDate.Hide (new __Usual[0] {});
        }

        [ClipperCallingConvention(new string[0] { })]
        public virtual void ShowText(params __Usual[] args)
        {
            // Unlike HideText, this goes through oDesc.Control, and it is skipped when oDesc
            // does not exist.
            if (this.oDesc != null)
                this.oDesc.Control.Show(new __Usual[0] { });
            this.oCreatedByName.Show(new __Usual[0] { });
            this.oLastChangedName.Show(new __Usual[0] { });
            this.oCreatedByDate.Show(new __Usual[0] { });
            this.oLastChangedDate.Show(new __Usual[0] { });
        }

        [ClipperCallingConvention(new string[3]
    {
      "oOwner",
      "oPoint",
      "lWithDesc"
    })]
		public InfoWindowDrawer(params __Usual[] args)
		{
			// Arguments are taken by position: owner window, origin point and description flag;
			// any missing one is NIL.
			__Usual oOwner = args.Length > 0 ? args[0] : __Usual._NIL;
			__Usual oPoint = args.Length > 1 ? args[1] : __Usual._NIL;
			__Usual lWithDesc = args.Length > 2 ? args[2] : __Usual._NIL;
			// A NIL flag means the description is built.
			VulcanRTFuncs.Functions.Default(ref lWithDesc, (__Usual)true);
			DynamicGUIDrawer dynamicGuiDrawer = new DynamicGUIDrawer(new __Usual[1]
			{
        __Usual.op_Implicit(new DrawerProperties())
			});
			// Each of the four value fields is 115 by 20. They sit in the grid rows below, and the
			// string setters write into them later.
			this.oCreatedByName = new GUIElementText(new __Usual[1]
			{
        __Usual.op_Implicit(new Dimension(new __Usual[2]
        {
          115,
          20
        }))
			});
            this.oLastChangedName = new GUIElementText(new __Usual[1]
			{
        __Usual.op_Implicit(new Dimension(new __Usual[2]
        {
          115,
          20
        }))
			});
			this.oCreatedByDate = new GUIElementText(new __Usual[1]
			{
        __Usual.op_Implicit(new Dimension(new __Usual[2]
        {
          115,
          20
        }))
			});
			this.oLastChangedDate = new GUIElementText(new __Usual[1]
			{
        __Usual.op_Implicit(new Dimension(new __Usual[2]
        {
          115,
          20
        }))
			});
			// Header row: an empty cell above the label column, then the date and name captions.
			dynamicGuiDrawer.Add(new __Usual[1]
			{
        (__Usual) new __Array(new __Usual[3]
        {
          __Usual.op_Implicit(new GUIElementFixedText(new __Usual[1]
          {
            (__Usual) ""
          })),
          __Usual.op_Implicit(new GUIElementFixedText(new __Usual[4]
          {
            Language.GetLang("LANG_DATETIME"),
            __Usual._NIL,
            __Usual._NIL,
            (__Usual) true
          })),
          __Usual.op_Implicit(new GUIElementFixedText(new __Usual[4]
          {
            Language.GetLang("LANG_BY"),
            __Usual._NIL,
            __Usual._NIL,
            (__Usual) true
          }))
        })
			});
			dynamicGuiDrawer.Add(new __Usual[1]
			{
        (__Usual) new __Array(new __Usual[3]
        {
          __Usual.op_Implicit(new GUIElementFixedText(new __Usual[1]
          {
            Language.GetLang("LANG_CREATED")
          })),
          __Usual.op_Implicit(this.oCreatedByDate),
          __Usual.op_Implicit(this.oCreatedByName)
        })
			});
			dynamicGuiDrawer.Add(new __Usual[1]
			{
        (__Usual) new __Array(new __Usual[3]
        {
          __Usual.op_Implicit(new GUIElementFixedText(new __Usual[1]
          {
            Language.GetLang("LANG_LAST_CHANGED") + ":"
          })),
          __Usual.op_Implicit(this.oLastChangedDate),
          __Usual.op_Implicit(this.oLastChangedName)
        })
			});
			// The grid is placed 5 right of and 75 below oPoint, so oPoint (10, 0) puts it at (15,
			// 75). Its box is kept so the description can start after its right edge.
			this.oBB = dynamicGuiDrawer.Draw(new __Usual[4]
			{
        oOwner,
        __Usual.op_Implicit(new Point(new __Usual[2]
        {
          VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oPoint), "x") + (__Usual)5,
          VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oPoint), "y") + (__Usual)75
        })),
        1,
        (__Usual) new __Array(new __Usual[1] { 3 })
			});
			if ((bool)lWithDesc)
			{
				// A separate drawer holds only the description element.
				dynamicGuiDrawer = new DynamicGUIDrawer(new __Usual[0] {});
				Vulcan.VO.Font oFont = new Vulcan.VO.Font(new __Usual[3]
				{
          __Usual._NIL,
          (__Usual) 12,
          (__Usual) "Microsoft Sans Serif"
				});
				oFont.Bold = (__Usual)true;
				// The width is the owner's canvas width minus the grid's right edge minus 20, with
				// a height of 50. Placed 10 past that edge, the field ends 10 short of the canvas
				// edge: canvas 720 and right edge 400 give width 300, running from 410 to 710.
				this.oDesc = new GUIElementFixedText(new __Usual[5]
				{
          __Usual._NIL,
          __Usual.op_Implicit(new Dimension(new __Usual[2]
          {
             VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oOwner), "CanvasArea")), "Width") - this.oBB.Right - (__Usual)20, (__Usual) 50
          })),
          __Usual._NIL,
          __Usual._NIL,
          __Usual.op_Implicit(oFont)
				});
				this.oDesc.OwnerAlignment = (__Usual)1152U;
				dynamicGuiDrawer.Add(new __Usual[1]
				{
          __Usual.op_Implicit(this.oDesc)
				});
			}
			// Placed 10 right of the grid and 60 below oPoint, which is 15 higher than the grid.
			// oBB now holds this second box.
			this.oBB = dynamicGuiDrawer.Draw(new __Usual[2]
			{
        oOwner,
        __Usual.op_Implicit(new Point(new __Usual[2]
        {
            this.oBB.Right + 10,
            VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oPoint), "y") + (__Usual)60
        }))
			});
			if (this.oDesc != null)
				this.oDesc.Control.SetStyle(new __Usual[2]{ 1U, true});
			// The value fields only display text; the user cannot type into them.
			this.oCreatedByName.SetReadOnly((__Usual)true);
			this.oLastChangedName.SetReadOnly((__Usual)true);
			this.oCreatedByDate.SetReadOnly((__Usual)true);
			this.oLastChangedDate.SetReadOnly((__Usual)true);
		}

		/// <summary>
		/// Copies the four audit values of oItem and leaves the description unchanged.
		/// </summary>
		public virtual void UpdateInfo(DBItem oItem)
		{
			this.CreatedBy = oItem.CreatedBy;
			this.Created = oItem.Created;
			this.ChangedBy = oItem.ChangedBy;
			this.Changed = oItem.Changed;
		}
	}
}
