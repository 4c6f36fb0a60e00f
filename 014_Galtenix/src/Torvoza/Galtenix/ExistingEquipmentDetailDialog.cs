/*
 * Builds and runs a detail dialog for one or more existing equipment records (ExistingArticle
 * items) that are each linked to an article and a room. _DrawControls lays out the bound fields in
 * three columns plus a bordered group for the linked article, its specification and its room; the
 * group shows only the article picker when checkbox mode (lWithCheckBoxes) is on. Load, or the
 * pickers ChooseArticle, ChooseRoom and the clear methods, write the article and room into the
 * items in aItems or oItem, and the Article and Room setters update the button texts. Every such
 * path ends in ToggelButtons, which works out which select and clear buttons are enabled from the
 * current values, read-only mode and the user's responsibility permission on the cached article.
 * lHasChanged tracks unsaved edits, and EditExistingArticleSpec makes the user save them before it
 * opens the specification window.
 */
namespace Torvoza.Galtenix
{
	using global::System;
	using global::System.Collections;
	using global::System.Diagnostics;
	using global::System.Runtime.InteropServices;
	using global::System.Runtime.CompilerServices;
	using global::Vulcan;
	using global::Vulcan.VO;
	using global::Vulcan.Runtime;

	/// <summary>
	/// Dialog whose items are ExistingArticle records. In single mode oItem is the edited record;
	/// in checkbox mode the article and room actions apply to every entry of aItems.
	/// </summary>
	public class ExistingEquipmentDetailDialog : Vo.ProjectLibrary.MultipleDBItemDetailDialog
	{
		public ExistingEquipmentDetailDialog(params Vulcan.__Usual[] args) : base(args) { }

		/// <summary>
		/// Room picker button. Its text is set by the Room setter, and it is made read-only as soon
		/// as it is drawn.
		/// </summary>
		protected Vo.ProjectLibrary.GUIElementButton oGERoom;
		/// <summary>
		/// Article picker button. Its value text, "ArticleNumber - Name", is what ToggelButtons
		/// tests for emptiness.
		/// </summary>
		protected Vo.ProjectLibrary.GUIElementButton oGEArticle;
		/// <summary>
		/// Only created in single mode, so any code that touches it is guarded by !lWithCheckBoxes.
		/// </summary>
		protected Vo.ProjectLibrary.GUIElementButton oGEArticleSpec;
		protected Vo.ProjectLibrary.GUIElement oGEName;
		/// <summary>
		/// List window handed to the specification window when EditExistingArticleSpec opens it.
		/// </summary>
		protected Vo.Library.ListWindowCommon oListWindow;
		/// <summary>
		/// Article last assigned through the Article setter. ToggelButtons reloads it and checks
		/// the user's responsibility permission on it.
		/// </summary>
		protected Torvoza.Galtenix.Classes.Article oArticle;

		[ Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {}) ]
		public override void _DrawControls(params Vulcan.__Usual[] a)
		{
			// The container must exist before _AddControl binds the fields below.
			this.oContainer = new Vo.ProjectLibrary.GUIElementDBItemContainer();
			Vo.ProjectLibrary.DynamicGUIDrawer DynamicGUIDrawer;
			Torvoza.Galtenix.Classes.ExistingArticleManager ExistingArticleManager;
			Vulcan.VO.BoundingBox BoundingBox;
			Vo.ProjectLibrary.DrawerProperties DrawerProperties;
			ExistingArticleManager=((Torvoza.Galtenix.Classes.ExistingArticleManager)(this.oProject.ExistingArticleManager));
			DynamicGUIDrawer=new Vo.ProjectLibrary.DynamicGUIDrawer();
			this.oGEName=new Vo.ProjectLibrary.GUIElementText();
			// Each _AddControl call pairs a translated label with a GUI element, the element
			// property to bind (such as TEXTVALUE) and the item field (such as NAME).
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT_NAME"),this.oGEName,new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("NAME"));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_MODEL"),new Vo.ProjectLibrary.GUIElementText(),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("MODEL"));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_MANUFACTURE"),new Vo.ProjectLibrary.GUIElementText(),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("MANUFACTURE"));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_CODE"),new Vo.ProjectLibrary.GUIElementText(),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("ARTICLECODE"));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER"),new Vo.ProjectLibrary.GUIElementText(),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("SUPPLIER"));
			// The status combo box gets its choices from the project's ExistingArticleManager.
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUS"),new Vo.ProjectLibrary.GUIElementComboBox((Vulcan.__Usual)ExistingArticleManager.Status),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("STATUS"));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_PURCHASE_DATE"),new Vo.ProjectLibrary.GUIElementDateTimePicker(),new Vulcan.__Symbol("SELECTEDDATE"),new Vulcan.__Symbol("PURCHASEDATE"));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_DIFFERENT_SPEC"),new Vo.ProjectLibrary.GUIElementMultiLine(new Vulcan.__Usual[]
			{
				(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[]
				{
					(Vulcan.__Usual)140,

					(Vulcan.__Usual)2
				}),

				(Vulcan.__Usual)2
			}),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("DIFFERENTSPECCOMMENT"));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_OTHER_COMMENT"),new Vo.ProjectLibrary.GUIElementMultiLine(),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("COMMENT"));
			// The first column starts at x 10 and at the canvas height minus 5. With a height of
			// 400 that is y 395. The returned bounding box positions the next column.
			BoundingBox=(Vulcan.VO.BoundingBox)Vulcan.__Usual.ToObject(this.Draw(new Vulcan.__Usual(DynamicGUIDrawer),new Vulcan.__Usual(new Vulcan.VO.Point(10,VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea),"Height") - (Vulcan.__Usual)5))));
			// A fresh drawer is used for each column so that each column is laid out and measured
			// on its own.
			DynamicGUIDrawer=new Vo.ProjectLibrary.DynamicGUIDrawer();
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_REG_NO"),new Vo.ProjectLibrary.GUIElementText(new Vulcan.__Usual(new Vulcan.VO.Dimension(60,20))),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("REGISTRATIONNO"));
			// Each of the four money fields is a 7-digit numeric with 0 decimals, a price field
			// spec and a 60 by 20 size, bound through VALUE.
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_PRICE"),new Vo.ProjectLibrary.GUIElementNumeric(7,0,new Vulcan.__Usual(new Vo.Library.priceFieldSpec()),new Vulcan.__Usual(new Vulcan.VO.Dimension(60,20))),new Vulcan.__Symbol("VALUE"),new Vulcan.__Symbol("PRICE"));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_TRANSFER_COST"),new Vo.ProjectLibrary.GUIElementNumeric(7,0,new Vulcan.__Usual(new Vo.Library.priceFieldSpec()),new Vulcan.__Usual(new Vulcan.VO.Dimension(60,20))),new Vulcan.__Symbol("VALUE"),new Vulcan.__Symbol("TRANSFERCOST"));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_UPGRADE_COST"),new Vo.ProjectLibrary.GUIElementNumeric(7,0,new Vulcan.__Usual(new Vo.Library.priceFieldSpec()),new Vulcan.__Usual(new Vulcan.VO.Dimension(60,20))),new Vulcan.__Symbol("VALUE"),new Vulcan.__Symbol("UPGRADECOST"));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_VALUE"),new Vo.ProjectLibrary.GUIElementNumeric(7,0,new Vulcan.__Usual(new Vo.Library.priceFieldSpec()),new Vulcan.__Usual(new Vulcan.VO.Dimension(60,20))),new Vulcan.__Symbol("VALUE"),new Vulcan.__Symbol("VALUE"));
			// Placed 10 units right of the previous box, top-aligned with it. If Right is 300 and
			// Top is 395, the column starts at (310, 395).
			BoundingBox=(Vulcan.VO.BoundingBox)Vulcan.__Usual.ToObject(this.Draw(new Vulcan.__Usual(DynamicGUIDrawer),new Vulcan.__Usual(new Vulcan.VO.Point(BoundingBox.Right + 10,BoundingBox.Top))));
			// These properties draw a bordered, labelled group 250 wide. The same object is reused
			// for the article/room group with only the label changed.
			DrawerProperties=new Vo.ProjectLibrary.DrawerProperties();
			DrawerProperties.DrawBorder=true;
			DrawerProperties.BorderLabel=Torvoza.Galtenix.Language.Language.GetLang("LANG_PRESENT_PLACEMENT");
			DrawerProperties.BorderPadding=5;
			DrawerProperties.VerticalSpacingBetweenRows=5;
			DrawerProperties.CaptionHeightBelowBorder=10;
			DrawerProperties.GroupWidth=250;
			DynamicGUIDrawer=new Vo.ProjectLibrary.DynamicGUIDrawer(new Vulcan.__Usual(DrawerProperties));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_BUILDING"),new Vo.ProjectLibrary.GUIElementText(),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("CURRENTBUILDING"));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_DEPARTMENT_LEVEL1"),new Vo.ProjectLibrary.GUIElementText(),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("CURRENTLEVEL1"));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_SECTION_LEVEL2"),new Vo.ProjectLibrary.GUIElementText(),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("CURRENTLEVEL2"));
			this._AddControl(DynamicGUIDrawer,Torvoza.Galtenix.Language.Language.GetLang("LANG_CURRENT_ROOMNAME"),new Vo.ProjectLibrary.GUIElementText(),new Vulcan.__Symbol("TEXTVALUE"),new Vulcan.__Symbol("CURRENTROOM"));
			// The placement column sits right of the money column, and its bounding box anchors
			// the article/room group below it.
			BoundingBox=(Vulcan.VO.BoundingBox)Vulcan.__Usual.ToObject(this.Draw(new Vulcan.__Usual(DynamicGUIDrawer),new Vulcan.__Usual(new Vulcan.VO.Point(BoundingBox.Right + 10,BoundingBox.Top))));
			this.oGEArticle=new Vo.ProjectLibrary.GUIElementButton("ChooseArticle",1);
			this.oGERoom=new Vo.ProjectLibrary.GUIElementButton("ChooseRoom",1);
			DrawerProperties.BorderLabel=Torvoza.Galtenix.Language.Language.GetLang("LANG_ATTACHED_ROOM_ARTICLE");
			DynamicGUIDrawer=new Vo.ProjectLibrary.DynamicGUIDrawer(new Vulcan.__Usual(DrawerProperties));
			// Declared outside the branch because it is registered in aGUIElements after drawing,
			// but only when checkboxes are on.
			Vo.ProjectLibrary.GUIElementLogical GUIElementLogical = default(Vo.ProjectLibrary.GUIElementLogical);
			// In checkbox mode the article button is paired with a checkbox and neither the
			// specification nor the room button is drawn.
			if (this.lWithCheckBoxes)
			{
				GUIElementLogical=new Vo.ProjectLibrary.GUIElementLogical();
				DynamicGUIDrawer.Add(new Vulcan.__Usual[]
				{
					(Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE"),
					new Vulcan.__Usual(new Vulcan.__Array(new Vulcan.__Usual[]
					{
						new Vulcan.__Usual(GUIElementLogical),

						new Vulcan.__Usual(this.oGEArticle)
					}))
				});
			}
			else
			{
				DynamicGUIDrawer.Add(new Vulcan.__Usual[]
				{
					new Vulcan.__Usual(new Vulcan.__Array(new Vulcan.__Usual[]
					{
						new Vulcan.__Usual(new Vo.ProjectLibrary.GUIElementFixedText(Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE"))),

						new Vulcan.__Usual(this.oGEArticle)
					}))
				});
				// The specification button calls EditExistingArticleSpec, and
				// LoadExistingArticleSpecStatus fills its text with the changed or not-changed
				// status.
				this.oGEArticleSpec=new Vo.ProjectLibrary.GUIElementButton("EditExistingArticleSpec",2);
				DynamicGUIDrawer.Add(new Vulcan.__Usual[]
				{
					Torvoza.Galtenix.Language.Language.GetLang("LANG_SPESIFICATION"),

					new Vulcan.__Usual(this.oGEArticleSpec)
				});
				DynamicGUIDrawer.Add(new Vulcan.__Usual[]
				{
					new Vulcan.__Usual(new Vulcan.__Array(new Vulcan.__Usual[]
					{
						new Vulcan.__Usual(new Vo.ProjectLibrary.GUIElementFixedText(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM"))),

						new Vulcan.__Usual(this.oGERoom)
					}))
				});
			}
			// Drawn at the Left and Bottom of the placement group's box, so this group stacks
			// directly under it.
			BoundingBox=DynamicGUIDrawer.Draw(new Vulcan.__Usual(this),new Vulcan.__Usual(new Vulcan.VO.Point(BoundingBox.Left,BoundingBox.Bottom)));
			if (this.lWithCheckBoxes)
			{
				// Registering the checkbox and article pair in aGUIElements lets _PostDrawControls
				// handle them together. AddChild makes the article button a child of the checkbox.
				VulcanRTFuncs.Functions.AAdd(this.aGUIElements,new Vulcan.__Usual(new Vulcan.__Array(new Vulcan.__Usual[]
				{
					new Vulcan.__Usual(GUIElementLogical),

					new Vulcan.__Usual(this.oGEArticle)
				})));
				GUIElementLogical.AddChild(this.oGEArticle);
			}
			((Vo.ProjectLibrary.GUIElement)this.oGERoom).SetReadOnly(true);
			// Runs after every group is drawn and uses the aGUIElements list that was just
			// extended.
			this._PostDrawControls(this.aGUIElements);
			return;
		}

		/// <summary>
		/// Must be called again after any change to the article, the room or read-only mode,
		/// because each call rebuilds the enabled state from scratch.
		/// </summary>
		[ Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {}) ]
		public virtual void ToggelButtons(params Vulcan.__Usual[] a)
		{
			// In checkbox mode the article can always be selected, and it can be cleared only once
			// a value is shown.
			if (this.lWithCheckBoxes)
			{
				if (VulcanRTFuncs.Functions.Empty(this.oGEArticle.Value))
				{
					((Vulcan.VO.Control)this.oGEArticle.ClearButton).Disable();
					((Vulcan.VO.Control)this.oGEArticle.SelectButton).Enable();
				}
				else
				{
					((Vulcan.VO.Control)this.oGEArticle.ClearButton).Enable();
					((Vulcan.VO.Control)this.oGEArticle.SelectButton).Enable();
				}

			}
			else
			{
				// In single mode the three controls are read-only text, so they change only
				// through their buttons.
				this.oGEArticle.Control.ReadOnly=true;
				this.oGEArticleSpec.Control.ReadOnly=true;
				this.oGERoom.Control.ReadOnly=true;
				// With no article, the room and specification cannot be used and the article's
				// clear button is off. Select stays available unless the dialog is read-only.
				if (VulcanRTFuncs.Functions.Empty(this.oGEArticle.Value))
				{
					((Vulcan.VO.Control)this.oGERoom.SelectButton).Disable();
					((Vulcan.VO.Control)this.oGERoom.ClearButton).Disable();
					((Vulcan.VO.Control)this.oGEArticle.ClearButton).Disable();
					if (!this.lIsReadOnly)
					{
						((Vulcan.VO.Control)this.oGEArticle.SelectButton).Enable();
					}
					((Vulcan.VO.Control)this.oGEArticleSpec.SelectButton).Disable();
				}
				else
				{
					((Vulcan.VO.Control)this.oGERoom.SelectButton).Enable();
					((Vulcan.VO.Control)this.oGERoom.ClearButton).Disable();
					((Vulcan.VO.Control)this.oGEArticle.ClearButton).Enable();
					((Vulcan.VO.Control)this.oGEArticle.SelectButton).Enable();
					((Vulcan.VO.Control)this.oGEArticleSpec.SelectButton).Enable();
				}

				// Checked after the article block, so a room that is still shown gets its select
				// and clear buttons enabled even when the article text is empty.
				if (VulcanRTFuncs.Functions.Empty(this.oGERoom.Value))
				{
					((Vulcan.VO.Control)this.oGERoom.ClearButton).Disable();
				}
				else
				{
					((Vulcan.VO.Control)this.oGERoom.SelectButton).Enable();
					((Vulcan.VO.Control)this.oGERoom.ClearButton).Enable();
				}

			}

			if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(this.oArticle)))
			{
				// Reloaded so that the permission check uses the article's current Responsibility.
				this.oArticle.Load(null);
			}

			// Permission level 2 on the article's responsibility decides edit rights and level 1
			// decides read rights. Both default to true when no article is linked.
			bool lEditRespEquipment;
			if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(this.oArticle)))
			{
				lEditRespEquipment=this.oProject.User.HasResponsibilityPermission(this.oArticle.Responsibility,2);
			}
			else
			{
				lEditRespEquipment=true;
			}

			bool lReadRespEquipment;
			if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(this.oArticle)))
			{
				lReadRespEquipment=this.oProject.User.HasResponsibilityPermission(this.oArticle.Responsibility,1);
			}
			else
			{
				lReadRespEquipment=true;
			}

			// Without edit rights all article and room select and clear buttons are disabled,
			// overriding the enabling done above.
			if (!lEditRespEquipment)
			{
				((Vulcan.VO.Control)this.oGEArticle.SelectButton).Disable();
				((Vulcan.VO.Control)this.oGEArticle.ClearButton).Disable();
				((Vulcan.VO.Control)this.oGERoom.SelectButton).Disable();
				((Vulcan.VO.Control)this.oGERoom.ClearButton).Disable();
			}

			// Without read rights the specification button is disabled. It is skipped in checkbox
			// mode, where that button does not exist.
			if (!lReadRespEquipment && !this.lWithCheckBoxes)
			{
				((Vulcan.VO.Control)this.oGEArticleSpec.SelectButton).Disable();
			}

			return;
		}

		[ Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {}) ]
		public virtual void ChooseRoom(params Vulcan.__Usual[] a)
		{
			global::OccurrenceSelectorDialog OccurrenceSelectorDialog;
			Torvoza.Galtenix.Classes.ExistingArticle ExistingArticle;
			ExistingArticle=((Torvoza.Galtenix.Classes.ExistingArticle)(this.oItem));
			// The selector lists occurrences of the item's current article, looked up by its ID,
			// so a room can only be chosen after an article is set.
			OccurrenceSelectorDialog=new global::OccurrenceSelectorDialog(new Vulcan.__Usual(this),new Vulcan.__Usual(this.oProject),((Torvoza.Galtenix.Classes.DBRecord)ExistingArticle.Article).ID);
			OccurrenceSelectorDialog.Show(3);
			this.Pointer=new Vulcan.__Usual(new Vulcan.VO.Pointer(5));
			// Only a Result of 1 applies the selection. Elements 0 and 2 of the selected
			// occurrence are used as the building and room numbers.
			if (OccurrenceSelectorDialog.Result == 1)
			{
				Vulcan.__Array cSelectedOccurrence;
				cSelectedOccurrence=OccurrenceSelectorDialog.GetSelectedOccurrence();
				if (VulcanRTFuncs.Functions.Empty(cSelectedOccurrence))
				{
					return;
				}

				int cBuildingName;
				int cRoomName;
				cBuildingName=(int)cSelectedOccurrence.__GetElement(0);
				cRoomName=(int)cSelectedOccurrence.__GetElement(2);
				// AssignRoom runs only when both numbers are nonzero. Zero for either leaves the
				// room unchanged.
				if (!VulcanRTFuncs.Functions.Empty(cBuildingName))
				{
					if (!VulcanRTFuncs.Functions.Empty(cRoomName))
					{
						this.Room=ExistingArticle.AssignRoom(cBuildingName,cRoomName);
					}

				}

			}

			// Buttons are refreshed and the pointer restored whether or not a room was assigned,
			// except when the selection came back empty.
			this.ToggelButtons();
			this.Pointer=new Vulcan.__Usual(new Vulcan.VO.Pointer(6));
			return;
		}

		public virtual Torvoza.Galtenix.Classes.Article Article
		{
			// Writes the article into every item in aItems and marks the dialog changed only when
			// there is at least one item. The button text and oArticle are updated even for an
			// empty list.
			set
			{
				string cNewArticleString;
				cNewArticleString="";
				if (!VulcanRTFuncs.Functions.Empty(this.aItems))
				{
					// 1-based loop, so index i - 1 addresses the 0-based array. An empty list
					// never enters the loop.
					for(uint i=(uint)1,imax=(uint)VulcanRTFuncs.Functions.ALen(this.aItems); i <= imax; i+=(uint)1)
					{
						Torvoza.Galtenix.Classes.ExistingArticle oExistingArticle;
						oExistingArticle=(Torvoza.Galtenix.Classes.ExistingArticle)Vulcan.__Usual.ToObject(this.aItems.__GetElement(unchecked((int)i) - 1));
						oExistingArticle.Article=value;
					}

					this.lHasChanged=true;
				}

				if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(value)))
				{
					// Button text is "ArticleNumber - Name". For example, number 1040 and name
					// Pump give "1040 - Pump". A null value gives an empty string.
					cNewArticleString=value.ArticleNumber + " - " + ((Torvoza.Galtenix.Classes.DBRecord)value).Name;
				}
				else
				{
					cNewArticleString="";
				}

				this.oArticle=value;
				this.oGEArticle.SetMethodResult(cNewArticleString,cNewArticleString);
				return;
			}

		}

		[ Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {}) ]
		public virtual void ChooseArticle(params Vulcan.__Usual[] a)
		{
			ArticleChooseDialog ChooseArticleDialog;
			// The chooser is filtered to articles with article_permission of 2 or less.
			ChooseArticleDialog=new ArticleChooseDialog(this,this.oProject,false,"article_permission <= 2");
			ChooseArticleDialog.Show(3);
			if (ChooseArticleDialog.Result == 1)
			{
				// Picking a new article resets the specification status to not changed and drops
				// any room assigned for the previous article.
				this.Article=(Torvoza.Galtenix.Classes.Article)(ChooseArticleDialog.ChoosenItem);
				this.LoadExistingArticleSpecStatus(true);
				this.ClearChooseRoom();
			}

			return;
		}

		[ Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {}) ]
		public virtual void ClearChooseArticle(params Vulcan.__Usual[] a)
		{
			// Same sequence as ChooseArticle, with the article removed.
			this.Article=null;
			this.LoadExistingArticleSpecStatus(true);
			this.ClearChooseRoom();
			return;
		}

		[ Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {}) ]
		public virtual void ClearChooseRoom(params Vulcan.__Usual[] a)
		{
			// In single mode the room is removed from oItem and the room button text is cleared.
			// In checkbox mode the room is removed from every item and the button is left
			// untouched.
			if (!this.lWithCheckBoxes)
			{
				Torvoza.Galtenix.Classes.ExistingArticle ExistingArticle;
				ExistingArticle=(Torvoza.Galtenix.Classes.ExistingArticle)(this.oItem);
				ExistingArticle.DeAssignRoom();
				this.Room=null;
			}
			else
			{
				for(uint i=(uint)1,imax=(uint)VulcanRTFuncs.Functions.ALen(this.aItems); i <= imax; i+=(uint)1)
				{
					Torvoza.Galtenix.Classes.ExistingArticle ExistingArticle1;
					ExistingArticle1=(Torvoza.Galtenix.Classes.ExistingArticle)Vulcan.__Usual.ToObject(this.aItems.__GetElement(unchecked((int)i) - 1));
					ExistingArticle1.DeAssignRoom();
				}

			}

			// Always marks the dialog changed, even when no room was assigned.
			this.lHasChanged=true;
			this.ToggelButtons();
			return;
		}

		[ Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {}) ]
		public virtual void EditExistingArticleSpec(params Vulcan.__Usual[] a)
		{
			global::Vo.ExistingArticleSpesificationWindowWrapper SpesificationDialog;
			Torvoza.Galtenix.Classes.ExistingArticle oExistingArticle;
			// With no item there is nothing to show, so only a debug message is written.
			if (VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(this.oItem)))
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]
				{
					(Vulcan.__Usual)"ERROR: empty item - not opening spec."
				});
			}
			else
			{
				oExistingArticle=(Torvoza.Galtenix.Classes.ExistingArticle)(this.oItem);
				// Unsaved edits must be saved first. Answering no, or a failed Save, cancels
				// opening the specification window.
				if (this.lHasChanged)
				{
					if (global::Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_CAPTION"),Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_DESC"),this))
					{
						if (!this.Save())
						{
							return;
						}

					}
					else
					{
						return;
					}

				}

				// The window receives this dialog, the project and the list window set through
				// ListWindow. It loads the item with the flags false and true.
				SpesificationDialog=new global::Vo.ExistingArticleSpesificationWindowWrapper(new Vulcan.__Usual(this),new Vulcan.__Usual(this.oProject),new Vulcan.__Usual(this.oListWindow),new Vulcan.__Usual(this));
				SpesificationDialog.Load((Torvoza.Galtenix.Classes.DBItem)(oExistingArticle),false,true);
				SpesificationDialog.Show();
			}

			return;
		}

		public virtual Vo.Library.ListWindowCommon ListWindow
		{
			set
			{
				this.oListWindow=value;
				return;
			}

		}

		/// <summary>
		/// Returns false without touching the fields when the base load fails. Otherwise it
		/// rebuilds aItems from the single loaded item, or from nothing when the item is null.
		/// </summary>
		public override bool Load(Torvoza.Galtenix.Classes.DBRecord oItem, bool lForceReload)
		{
			bool lResult = default(bool);
			Torvoza.Galtenix.Classes.ExistingArticle oExistingArticle;
			if (base.Load(oItem,lForceReload))
			{
				oExistingArticle=(Torvoza.Galtenix.Classes.ExistingArticle)(oItem);
				if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oExistingArticle)))
				{
					this.aItems=new Vulcan.__Array(new Vulcan.__Usual[]
					{
						new Vulcan.__Usual(oExistingArticle)
					});
					// Each setter marks the dialog changed, so lHasChanged is reset to false after
					// them to report a freshly loaded record as unchanged.
					this.Article=oExistingArticle.Article;
					this.Room=oExistingArticle.Room;
					// Passing false shows the specification differences stored on the item rather
					// than treating them as cleared.
					this.LoadExistingArticleSpecStatus(false);
				}
				else
				{
					this.aItems=new Vulcan.__Array(new Vulcan.__Usual[]
					{

					});
					this.Article=null;
					this.Room=null;
				}

				this.lHasChanged=false;
				this.ToggelButtons();
				lResult=true;
			}
			else
			{
				lResult=false;
			}

			return lResult;
		}

		/// <summary>
		/// Sets the specification status text only in single mode. lCleared forces the not-changed
		/// text, which is used right after the article changes.
		/// </summary>
		public virtual void LoadExistingArticleSpecStatus(bool lCleared)
		{
			string cDiffString;
			cDiffString="";
			if (!this.lWithCheckBoxes)
			{
				Torvoza.Galtenix.Classes.ExistingArticle oExistingArticle;
				bool lHasChanged;
				// The dirty flag is saved here and restored at the end, so refreshing the status
				// text leaves it as it was.
				lHasChanged=this.lHasChanged;
				this.oGEArticleSpec.Control.TextValue="";
				this.oGEArticleSpec.Control.ToolTipText="";
				// The type check tests the runtime class name, so any item that is not an existing
				// article leaves the status blank.
				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(this.oItem),"EXISTINGARTICLE"))
				{
					oExistingArticle=(Torvoza.Galtenix.Classes.ExistingArticle)(this.oItem);
					if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oExistingArticle.Article)))
					{
						if (lCleared)
						{
							cDiffString="";
						}
						else
						{
							cDiffString=oExistingArticle.ArticleSpecChanges;
						}

						// When differences exist, the button says changed and its tooltip lists
						// them. An item with no article keeps an empty text.
						if (!VulcanRTFuncs.Functions.Empty(cDiffString))
						{
							this.oGEArticleSpec.Control.TextValue=Torvoza.Galtenix.Language.Language.GetLang("LANG_EXISTING_ARTICLE_SPEC_STATUS_CHANGED");
							this.oGEArticleSpec.Control.ToolTipText=cDiffString;
						}
						else
						{
							this.oGEArticleSpec.Control.TextValue=Torvoza.Galtenix.Language.Language.GetLang("LANG_EXISTING_ARTICLE_SPEC_STATUS_NOT_CHANGED");
						}

					}

				}

				this.lHasChanged=lHasChanged;
			}

			return;
		}

		public virtual Torvoza.Galtenix.Classes.Room Room
		{
			// Always marks the dialog changed. The text is "RoomFunctionNumber - Name", for
			// example "12 - Office", or empty for null.
			set
			{
				string NewString;
				NewString="";
				this.lHasChanged=true;
				if (!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(value)))
				{
					NewString=((Torvoza.Galtenix.Classes.AbstractRoom)(value)).RoomFunctionNumber + " - " + value.Name;
				}
				else
				{
					NewString="";
				}

				this.oGERoom.SetMethodResult(NewString,NewString);
				return;
			}

		}

		[ Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {}) ]
		public override void SetFocusInDefaultControl(params Vulcan.__Usual[] a)
		{
			// Focus goes to the equipment name field.
			this.oGEName.SetFocus();
			return;
		}

		/// <summary>
		/// After the base class switches mode, ToggelButtons re-applies the button rules, which
		/// depend on lIsReadOnly when no article is set.
		/// </summary>
		public override void SetReadOnly(bool lValue)
		{
			base.SetReadOnly(lValue);
			((Vo.ProjectLibrary.GUIElement)this.oGEArticle).SetReadOnly(lValue);
			this.ToggelButtons();
			return;
		}
	}
}
