using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Windows.Forms;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Frontend.Infrastructure;
using Vulcan;
using Vulcan.VO;
using EquipmentListType = Domain.EquipmentListType;
using Functions = VulcanRTFuncs.Functions;
using GUIFunctions = VulcanVOGUIClasses.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class ProjectWindow : ShellWindow, IProgressWin
{
	public ProjectWindow(params Vulcan.__Usual[] args) : base(args) { }
	protected AppControl oOwner;
	protected FixedText oFT;
	protected Installer oAddOnInstaller;
	protected Torvoza.Galtenix.Classes.Project oProject;
	protected bool lRoomViewIsActive;
	protected bool lPurchaseViewIsActive;
	protected bool lSupplierViewIsActive;
	protected bool lArticleViewIsActive;
	protected bool lWelcomeWindowIsActive;
	protected bool lStandardRoomWindowIsActive;
	protected bool lAddOnUninstallEnabled;
	protected bool lAddOnInstallEnabled;
	protected System.Windows.Forms.NotifyIcon oNotifyIcon;
	protected bool lStopNotify;
	protected object oLastFocusedObject;
	protected ServiceHost oWcfServiceHost;
	private EquipmentListType oSelectedListType;
	private WpfChildWindow oWelcomeWindow;

	public virtual void AddProgLine(string c)
	{
		this.oStatusBar.TextValue = c;
	}

	public virtual Torvoza.Galtenix.Classes.Project Project => this.oProject;

	public virtual void OpenEquipmentTemplateWindow() {
		this.SetPointerHourGlass();
		EquipmentTemplateWindow equipmentTemplateWindow = new EquipmentTemplateWindow(this, this.oProject, this.oSelectedListType);
		equipmentTemplateWindow.Show();
		this.SetPointerArrow();
	}
	

	public override void CloseAll(params __Usual[] a)
	{
		__Array aChildren = (__Array)this.GetAllChildren();
		for (int i = 1; i <= (int)Functions.ALen(aChildren); i = checked(i + 1))
		{
			__Usual oChild = aChildren.__GetElement(checked(i - 1));
			// The welcome window is left open when the others close.
			if (!Functions.IsInstanceOf(__Usual.ToObject(oChild), "WELCOMEWINDOWWFPCHILDWINDOW") && Functions.IsInstanceOf(__Usual.ToObject(oChild), "APPWINDOW"))
			{
				((AppWindow)__Usual.ToObject(oChild)).EndWindow();
			}
		}
	}
	public virtual unsafe int GetRoomTemplatesViewModel(params __Usual[] a)
	{
		__Usual[] args = new __Usual[]
		{
			this,
			__Usual.op_Implicit(this.oProject),
		};
		// Only the handle of the new window is returned; it is cast to int.
		return (int)(IntPtr)new StandardRoomWindow(args).Handle();

	}

	public virtual void RefreshSettings()
	{
		var cNo = "";
		// The old change list manager is read before the project is replaced so its state can be
		// handed to the new manager further down.
		ChangeListManager changeListManager = (ChangeListManager)this.oProject.ChangeListManager;
		if (this.oOwner.Appdata.Reload())
		{
			// The project object is replaced after reload, so its number is captured first and
			// used to find the matching project in the reloaded list.
			cNo = this.oProject.Number;
			// AScan returns a 1-based position and 0 when nothing matches; 0 - 1 gives index -1,
			// so a project missing from the reloaded data fails here.
			this.oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(this.oOwner.Appdata.Projects.__GetElement(checked((int)Functions.AScan(new __Usual[]
			{
				this.oOwner.Appdata.Projects,
				new ProjectNumberMatch(cNo)
			}) - 1)));
			this.oOwner.InitManagers(this.oProject);
			this.oProject.ShellWindow = this;
			// The new manager is built from the old one so that session logging carries over
			// across a settings reload.
			this.oProject.ChangeListManager = new ChangeListManager(this.oProject, changeListManager);
			__Array aChildren = (__Array)this.GetAllChildren();
			for (int i = 1; i <= (int)Functions.ALen(aChildren); i = checked(i + 1))
			{
				__Usual oChild = aChildren.__GetElement(checked(i - 1));
				// The settings window stays open while every other application window is closed;
				// those windows still hold the old project object.
				if (!Functions.IsInstanceOf(__Usual.ToObject(oChild), "SETTINGSWINDOW") && Functions.IsInstanceOf(__Usual.ToObject(oChild), "APPWINDOW"))
				{
					((AppWindow)__Usual.ToObject(oChild)).EndWindow();
				}
			}
			// Caches are cleared after the windows close and before the welcome window opens, so
			// nothing rebuilt afterwards reads values cached under the old settings.
			LegacyItemPropertyMapperFactory.ResetCache();
			this.oProject.Cache.Clear();
			ProjectBase.CurrentInstance.Cache.Clear();
			this.OpenWelcomeWindow();
		}
	}
	public virtual void Abort(params __Usual[] a)
	{
		this.EndWindow();
	}
	public virtual void CheckForUpdates(params __Usual[] a)
	{
		this.oFT = new FixedText(new __Usual[]
		{
			this.oStatusBar,
			-1,
			new Point(150, 0),
			new Dimension(100, 15)
		});
		this.oFT.SetStyle(new __Usual[]
		{
			1u
		});
		UpdateChecker updateChecker = new UpdateChecker();
		updateChecker.UpdateApplication(this);
	}
	public virtual void OpenSupplierWindow(params __Usual[] a)
	{
		// The flag is reset through SupplierViewIsActive; if the flag is set but no matching child
		// is found, nothing is shown and no new window is opened.
		if (this.lSupplierViewIsActive)
		{
			__Array aChildren = (__Array)this.GetAllChildren();
			for (int i = 1; i <= (int)Functions.ALen(aChildren); i = checked(i + 1))
			{
				if (Functions.IsInstanceOf(__Usual.ToObject(aChildren.__GetElement(checked(i - 1))), "SUPPLIERVIEWWINDOW"))
				{
					ChildAppWindow childAppWindow = (ChildAppWindow)__Usual.ToObject(aChildren.__GetElement(checked(i - 1)));
					childAppWindow.Show();
					break;
				}
			}
			return;
		}
		this.SetPointerHourGlass();
		ChildAppWindow childAppWindow2 = new SupplierViewWindow(new __Usual[]
		{
			this,
			__Usual.op_Implicit(this.Project)
		});
		childAppWindow2.Show();
		this.lSupplierViewIsActive = true;
		this.SetPointerArrow();
	}
	public virtual void About(params __Usual[] a)
	{
		var cString = "";
		cString = Languages.Language.GetLang("LANG_GALTENIX_DESC");
		cString += "\r\n\r\nCopyright © 1998-2015 galteNix AS\r\n" + Languages.Language.GetLang("LANG_VERSION") + ": " + Infrastructure.GaltenixInfo.GetInformationalVersion() + " "+(!System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed?" No network deployment": " Network version")+"\r\n" +
		          Languages.Language.GetLang("LANG_SERVER") + ": " + this.oProject.Connection.Version + "\r\n" +
		          "http://www.vendor.example" + "\r\n" +
		          Languages.Language.GetLang("LANG_EMAIL") + ": support@vendor.example" + "\r\n";
		Library.Functions.InformationBox(Languages.Language.GetLang("LANG_ABOUT") + " " + Languages.Language.GetLang("LANG_GALTENIX"), cString, this);
	}
	public virtual void StartSessionLogWithNote(params __Usual[] a)
	{
		ChangeListManager changeListManager = (ChangeListManager)this.oProject.ChangeListManager;
		if (changeListManager.BeginLogToSessionChangeList(true, this))
		{
			Library.Functions.InformationBox(Languages.Language.GetLang("LANG_WARNING"), Languages.Language.GetLang("LANG_WARN_USE_OF_SESSION_LOG"), this);
		}
	}
	public virtual void AddProgMsg(string c)
	{
		this.oStatusBar.TextValue = this.oStatusBar.TextValue + (__Usual)c;
	}
	public override __Usual MenuSelect(params __Usual[] a)
	{
		__Usual result;
		__Usual oEvent = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oEvent = a[0];
		}
		// Only menu item ids above 2048 are checked for a hyperlabel carrying a list type.
		if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") > (__Usual)2048)
		{
			// Items whose hyperlabel or cargo is missing or of another type are ignored, and the
			// menu selection still goes on to the base handler.
			try
			{
				__Usual oHyperLabel = Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel");
				if (!Functions.Empty(oHyperLabel) && !Functions.Empty(Functions.IVarGet(__Usual.ToObject(oHyperLabel), "NameSym")) && Functions.IVarGet(__Usual.ToObject(oHyperLabel), "NameSym") == (__Usual)new __Symbol("OPENEQUIPMENTTEMPLATEWINDOW"))
				{
					// The list type is kept here so that OpenEquipmentTemplateWindow, reached
					// through the same command name, opens with the chosen type.
					this.oSelectedListType = (EquipmentListType)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oHyperLabel), "Cargo"));
				}
			}
			catch
			{
			}
		}
		result = base.MenuSelect(new __Usual[]
		{
			oEvent
		});
		return result;
	}

	public override void OpenRoomEquipmentWindow(Room oRoom, EquipmentListType oListType)
	{
		RoomManager roomManager = (RoomManager)this.oProject.RoomManager;
		roomManager.OpenRoomArticleQuantityWindow(oRoom, null, oListType, false);
	}

	public override void OpenRoomEquipmentWindow(Room oRoom, EquipmentListType oListType, Article oArticle)
	{
		RoomManager roomManager = (RoomManager)this.oProject.RoomManager;
		ICanSelectOccurrence canSelectOccurrence = roomManager.OpenRoomArticleQuantityWindow(oRoom, null, oListType, false);
		if (canSelectOccurrence == null)
		{
			return;
		}
		canSelectOccurrence.SelectOccurrences(oArticle);
	}

	public override void OpenRoomEquipmentWindow(Room oRoom, EquipmentListType oListType, int nArticleId, int nQuantiyId)
	{
		RoomManager roomManager = (RoomManager)this.oProject.RoomManager;
		ICanSelectOccurrence canSelectOccurrence = roomManager.OpenRoomArticleQuantityWindow(oRoom, null, oListType, false);
		if (canSelectOccurrence == null)
		{
			return;
		}
		canSelectOccurrence.SelectOccurrence(nArticleId, nQuantiyId);
	}

	public override unsafe __Usual Close(params __Usual[] a)
	{
		__Usual result;
		__Usual oEvent = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oEvent = a[0];
		}
		// Set first so that Notify stops sending to child windows while they are being torn down.
		this.lStopNotify = true;
		// The second argument is passed as a raw pointer, the form Win32 uses for a predefined
		// registry root key handle.
		FabRegistry fabRegistry = new FabRegistry("Software\\\\galteNix\\\\", (void*)2147483649L);
		// The size is saved before the base close runs, while the window still reports its final
		// dimensions.
		fabRegistry.WriteInt("", "ShellHeight", (int)Functions.IVarGet(__Usual.ToObject(this.Size), "Height"));
		fabRegistry.WriteInt("", "ShellWidth", (int)Functions.IVarGet(__Usual.ToObject(this.Size), "Width"));
		if (this.oNotifyIcon != null)
		{
			this.oNotifyIcon.Visible = false;
		}
		// A host in the Faulted state cannot be closed normally, so Close is skipped for it.
		if (this.oWcfServiceHost != null && this.oWcfServiceHost.State != CommunicationState.Faulted)
		{
			this.oWcfServiceHost.Close();
		}
		this.oProject.AppData.Close();
		result = base.Close(new __Usual[]
		{
			oEvent
		});
		return result;
	}

	public virtual void OpenTdbUserViewTypesEditor(params __Usual[] a)
	{
		new TdbUserViewAdminWindow(new __Usual[]
		{
			this,
			__Usual.op_Implicit(this.oProject)
		}).Show();
	}
public virtual bool ArticleViewIsActive
	{
		set
		{
			this.lArticleViewIsActive = value;
		}
	}
	public override void DeleteNextPrevWindowReference(ListWindowCommon oListWindow)
	{
		if (oListWindow == null)
		{
			return;
		}
		__Array aChildren = (__Array)this.GetAllChildren();
		uint nLength = Functions.ALen(aChildren);
		for (uint i = 1u; i <= nLength; i = checked(i + 1u))
		{
			__Usual oChild = aChildren.__GetElement(checked((int)i - 1));
			object oChildObject = __Usual.ToObject(oChild);
			if ((Functions.IsInstanceOf(oChildObject, "DATAWINDOWDYNAMICNEXTPREVCONTAINER") || Functions.IsInstanceOf(oChildObject, "CHILDAPPWINDOWNEXTPREVCONTAINER") || Functions.IsInstanceOf(oChildObject, "NEXTPREVSPLITWINDOW")) && !Functions.Empty(oChild))
			{
				ListWindowCommon oChildListWindow = (ListWindowCommon)__Usual.ToObject(Functions.IVarGet(oChildObject, "LISTWINDOW"));
				if (oChildListWindow == oListWindow)
				{
					__Usual[] args = new __Usual[]
					{
						oChild,
						new __Symbol("DELETEVIEWWINDOWPOINTER")
					};
					Functions.Send(args);
				}
			}
		}
	}
	public override __Usual Dispatch(params __Usual[] a)
	{
		__Usual result;
		__Usual oEvent = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oEvent = a[0];
		}
		// Message 28 with wParam 0 marks the application losing activation; the focused control is
		// remembered then so it can be read back later through LastFocusedObject.
		if (!Functions.Empty(oEvent) && Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == (__Usual)28u && Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == (__Usual)0)
		{
			this.oLastFocusedObject = GUIFunctions.GetFocusedObject();
			// The application object itself is not kept as the remembered focus.
			if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(this.oLastFocusedObject), "__DocApp"))
			{
				this.oLastFocusedObject = null;
			}
		}
		__Usual usual = base.Dispatch(new __Usual[]
		{
			oEvent
		});
		// Checked after the base dispatch, so the welcome window is centred against the frame's
		// new size.
		if (!Functions.Empty(oEvent) && Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == (__Usual)274u && this.oWelcomeWindow != null)
		{
			// The low four bits of a system command's wParam are used by Windows internally, so
			// they are masked off before the command is compared.
			uint nCommand = (uint)((int)Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") & 65520);
			if (nCommand == 61488u || nCommand == 61728u)
			{
				Library.Functions.CenterWin(new __Usual[]
				{
					this.oWelcomeWindow
				});
			}
		}
		result = usual;
		return result;
	}
	public virtual unsafe int GetRoomsViewModel(params __Usual[] a)
	{
		__Usual[] args = new __Usual[]
		{
			this,
			__Usual.op_Implicit(this.oProject),
		};
		return (int)(IntPtr)new RoomViewWindow(args).Handle();

	}
	public virtual bool StandardRoomWindowIsActive
	{
		set
		{
			this.lStandardRoomWindowIsActive = value;
		}
	}
	public virtual void OpenReleaseNotes(params __Usual[] a)
	{
		this.OpenURLFromPreference("release-notes-url");
	}
	public virtual void ShowReportOptionWindowWithExtraOptions(int nReportId, string cExtraOptions)
	{
		this.SetPointerHourGlass();
		JrxmlReportManager jrxmlReportManager = (JrxmlReportManager)this.oProject.ReportManager;
		jrxmlReportManager.RunReportShowDialog(nReportId, cExtraOptions);
		this.SetPointerArrow();
	}
	public virtual void ShowReportOptionWindowWithMethodResult(int nReportId, string cReportLimitType, string cReportLimitValue)
	{
		this.SetPointerHourGlass();
		JrxmlReportManager jrxmlReportManager = (JrxmlReportManager)this.oProject.ReportManager;
		jrxmlReportManager.RunReportShowDialog(nReportId, cReportLimitType, cReportLimitValue, cReportLimitValue);
		this.SetPointerArrow();
	}

	public virtual object LastFocusedObject => this.oLastFocusedObject;

	public override __Usual MenuInit(params __Usual[] a)
	{
		__Usual result;
		__Usual oMenuEvent = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oMenuEvent = a[0];
		}
		if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oMenuEvent), "Menu"), "LOGANDCHANGELISTMENU"))
		{
			_Menu logAndChangeListMenu = (_Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oMenuEvent), "Menu"));
			ChangeListManager changeListManager = (ChangeListManager)this.oProject.ChangeListManager;
			// The start items are enabled only while neither kind of session logging is running,
			// so two sessions can never be started at once.
			if (!changeListManager.SessionLoggingUsingChangeList && !changeListManager.SessionLoggingUsingLogNote)
			{
				logAndChangeListMenu.EnableItem(new __Usual[]
				{
					1328
				});
				logAndChangeListMenu.EnableItem(new __Usual[]
				{
					1330
				});
			}
			else
			{
				logAndChangeListMenu.DisableItem(new __Usual[]
				{
					1328
				});
				logAndChangeListMenu.DisableItem(new __Usual[]
				{
					1330
				});
			}
			// Each stop item is enabled only while its own kind of logging is running.
			if (changeListManager.SessionLoggingUsingChangeList)
			{
				logAndChangeListMenu.EnableItem(new __Usual[]
				{
					1329
				});
			}
			else
			{
				logAndChangeListMenu.DisableItem(new __Usual[]
				{
					1329
				});
			}
			if (changeListManager.SessionLoggingUsingLogNote)
			{
				logAndChangeListMenu.EnableItem(new __Usual[]
				{
					1331
				});
			}
			else
			{
				logAndChangeListMenu.DisableItem(new __Usual[]
				{
					1331
				});
			}
		}
		if (Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oMenuEvent), "Menu"), "DROFUSMENU"))
		{
			_Menu galtenixMenu = (_Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oMenuEvent), "Menu"));
			// These flags are set only by ArchiCadRegistration and ArchiCadUninstallation, so the
			// items stay disabled until one of them has run.
			if (this.lAddOnInstallEnabled)
			{
				galtenixMenu.EnableItem(new __Usual[]
				{
					1374
				});
			}
			else
			{
				galtenixMenu.DisableItem(new __Usual[]
				{
					1374
				});
			}
			if (this.lAddOnUninstallEnabled)
			{
				galtenixMenu.EnableItem(new __Usual[]
				{
					1375
				});
			}
			else
			{
				galtenixMenu.DisableItem(new __Usual[]
				{
					1375
				});
			}
		}
		result = __Usual._NIL;
		return result;
	}
	

	public override void Notify(__Symbol sMethod, __Usual oObject)
	{
		Functions.Default(ref oObject, __Usual.op_Implicit((object)null));
		if (!this.lStopNotify)
		{
			__Array aChildren = (__Array)this.GetAllChildren();
			uint num = 1u;
			while (num <= Functions.ALen(aChildren))
			{
				__Usual usual = aChildren.__GetElement(checked((int)num - 1));
				// A WPF child window receives nothing itself; the message goes to its hosted user
				// control.
				if (Functions.IsInstanceOfUsual(usual, "WpfChildWindow"))
				{
					WpfChildWindow wpfChildWindow = (WpfChildWindow)__Usual.ToObject(usual);
					usual = __Usual.op_Implicit(wpfChildWindow.WpfUserControl);
				}
				// A child is sent the message only when it has a method with that name, so windows
				// without it are skipped.
				if (Functions.IsMethod(__Usual.ToObject(usual), (string)sMethod))
				{
					__Usual[] args = new __Usual[]
					{
						usual,
						(__Usual)sMethod,
						oObject
					};
					Functions.Send(args);
				}
				num = checked(num + 1u);
			}
		}
	}
	public virtual void OnOpen(params __Usual[] a)
	{
	}

	public virtual unsafe void ShowNotification(string text)
	{
		if (this.oNotifyIcon == null)
		{
			this.oNotifyIcon = new System.Windows.Forms.NotifyIcon();
		}
		// The icon is hidden and shown again around the icon change, so that the balloon is shown
		// with the new icon.
		this.oNotifyIcon.Visible = false;
		this.oNotifyIcon.Icon = System.Drawing.Icon.FromHandle(new IntPtr(new ICONROFUS(new __Usual[0]).Handle()));
		this.oNotifyIcon.Visible = true;
		// The balloon is shown for 5000 ms.
		this.oNotifyIcon.ShowBalloonTip(5000, "", text, ToolTipIcon.Info);
	}
	public virtual void OpenBugView(params __Usual[] a)
	{
		new ErrorBox(new __Usual[]
		{
			this,
			"Not implemented"
		}).Show();
	}
	public override __Usual Resize(params __Usual[] a)
	{
		__Usual result;
		__Usual oResizeEvent = default(__Usual);
		if (a != null && a.Length > 0)
		{
			oResizeEvent = a[0];
		}
		base.Resize(new __Usual[]
		{
			oResizeEvent
		});
		if (this.oWelcomeWindow != null)
		{
			Library.Functions.CenterWin(new __Usual[]
			{
				this.oWelcomeWindow
			});
		}
		result = __Usual._NIL;
		return result;
	}
public virtual bool SupplierViewIsActive
	{
		set
		{
			this.lSupplierViewIsActive = value;
		}
	}
	public virtual void OpenHelpDocument(params __Usual[] a)
	{
		this.OpenURLFromPreference("userguide-url");
	}
	public virtual void ReportBug(params __Usual[] a)
	{
		this.OpenURLFromPreference("contact-support-url");
	}
	public virtual void OpenSupportVideos(params __Usual[] a)
	{
		this.OpenURLFromPreference("support-videos-url");
	}
	public virtual void OpenMainProjectAdmWindow()
	{
	}
	public virtual void OpenPurchaseWindow()
	{
		if (this.lPurchaseViewIsActive)
		{
			__Array aChildren = (__Array)this.GetAllChildren();
			for (int i = 1; i <= (int)Functions.ALen(aChildren); i = checked(i + 1))
			{
				if (Functions.IsInstanceOf(__Usual.ToObject(aChildren.__GetElement(checked(i - 1))), "PURCHASEVIEWWINDOW"))
				{
					ChildAppWindow childAppWindow = (ChildAppWindow)__Usual.ToObject(aChildren.__GetElement(checked(i - 1)));
					childAppWindow.Show();
					break;
				}
			}
			return;
		}
		this.SetPointerHourGlass();
		ChildAppWindow childAppWindow2 = new PurchaseViewWindow(new __Usual[]
		{
			this,
			__Usual.op_Implicit(this.Project)
		});
		// The purchase window opens at a fixed 950 by 600 size.
		childAppWindow2.Size = new Dimension(950, 600);
		childAppWindow2.Show();
		this.lPurchaseViewIsActive = true;
		this.SetPointerArrow();
	}

	public override __Usual QueryClose(params __Usual[] a)
	{
		__Usual result;
		// A lost connection closes the window without asking, since the user has nothing to
		// confirm.
		if (this.oProject.Connection != null && !this.oProject.Connection.Connected)
		{
			result = (__Usual)true;
		}
		else
		{
			if (this.oProject.AppData.GetPreferenceValueAsLogic("NoConfirmOnExit"))
			{
				result = (__Usual)true;
			}
			else
			{
				if (Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_QUIT"), Languages.Language.GetLang("LANG_LONG_QUIT"), this))
				{
					result = (__Usual)true;
				}
				else
				{
					result = (__Usual)false;
				}
			}
		}
		return result;
	}

	public virtual void OpenReportViewWindow()
	{
		this.SetPointerHourGlass();
		ReportViewWindow reportViewWindow = new ReportViewWindow(new __Usual[]
		{
			this,
			__Usual.op_Implicit(this.Project)
		});
		Library.Functions.CenterWin(new __Usual[]
		{
			__Usual.op_Implicit(reportViewWindow)
		});
		reportViewWindow.Show();
		this.SetPointerArrow();
	}

	public virtual void OpenFunctionProgramNoParams()
	{
		this.OpenFunctionProgram();
	}
	public virtual void OpenRFPTemplateWindow(params __Usual[] a)
	{
		this.SetPointerHourGlass();
		ChildAppWindow childAppWindow = new RFPTemplateWindow(new __Usual[]
		{
			this,
			__Usual.op_Implicit(this.oProject)
		});
		childAppWindow.Show();
		this.SetPointerArrow();
	}
	public virtual bool WelcomeWindowIsActive
	{
		set
		{
			this.lWelcomeWindowIsActive = value;
		}
	}

	public virtual RoomViewWindow OpenRoomViewWindow()
	{
		RoomViewWindow result;
		if (this.lRoomViewIsActive)
		{
			RoomViewWindow roomViewWindow = null;
			__Array aChildren = (__Array)this.GetAllChildren();
			for (int i = 1; i <= (int)Functions.ALen(aChildren); i = checked(i + 1))
			{
				if (Functions.IsInstanceOf(__Usual.ToObject(aChildren.__GetElement(checked(i - 1))), "ROOMVIEWWINDOW"))
				{
					roomViewWindow = (RoomViewWindow)__Usual.ToObject(aChildren.__GetElement(checked(i - 1)));
					roomViewWindow.Show();
					break;
				}
			}
			result = roomViewWindow;
		}
		else
		{
			this.SetPointerHourGlass();
			RoomViewWindow roomViewWindow = new RoomViewWindow(new __Usual[]
			{
				this,
				__Usual.op_Implicit(this.Project)
			});
			Library.Functions.CenterWin(new __Usual[]
			{
				__Usual.op_Implicit(roomViewWindow)
			});
			roomViewWindow.Show();
			this.lRoomViewIsActive = true;
			this.SetPointerArrow();
			result = roomViewWindow;
		}
		return result;
	}
	public virtual void OpenStandardRoomWindow()
	{
		if (this.lStandardRoomWindowIsActive)
		{
			__Array aChildren = (__Array)this.GetAllChildren();
			for (int i = 1; i <= (int)Functions.ALen(aChildren); i = checked(i + 1))
			{
				if (Functions.IsInstanceOf(__Usual.ToObject(aChildren.__GetElement(checked(i - 1))), "STANDARDROOMWINDOW"))
				{
					ChildAppWindow childAppWindow = (ChildAppWindow)__Usual.ToObject(aChildren.__GetElement(checked(i - 1)));
					childAppWindow.Show();
					break;
				}
			}
			return;
		}
		this.SetPointerHourGlass();
		ChildAppWindow childAppWindow2 = new StandardRoomWindow(new __Usual[]
		{
			this,
			__Usual.op_Implicit(this.oProject)
		});
		Library.Functions.CenterWin(new __Usual[]
		{
			childAppWindow2
		});
		childAppWindow2.Show();
		this.lStandardRoomWindowIsActive = true;
		this.SetPointerArrow();
	}
	

	public virtual void SetLoginInfo(params __Usual[] a)
	{
		var cString = "";
		cString = this.oProject.User.UserName + "@" + this.oProject.AppData.ServerName + "/" +
		          this.oProject.AppData.DatabaseName;
		// The tabs and trailing spaces pad the login text in its status bar region.
		cString = "\t\t" + cString;
		cString += "      ";
		if (!Functions.Empty(this.StatusBar))
		{
			Functions.__InternalSend(this.StatusBar, "setText", new __Usual[]
			{
				cString,
				new __Symbol("LOGININFO")
			});
		}
		// Runs the application's event loop once, so the status bar repaints before control
		// returns.
		GUIFunctions.ApplicationExec(new __Usual[]
		{
			1
		});
	}

	public override void OpenRFPWindow(AbstractRoom oRoom)
	{
		RoomManager roomManager = (RoomManager)this.oProject.RoomManager;
		roomManager.EditRFP(oRoom, null, false);
	}
	


	public virtual void OpenTdbTypeViewTypesEditor(params __Usual[] a)
	{
		new TdbTypeViewAdminWindow(new __Usual[]
		{
			this,
			__Usual.op_Implicit(this.oProject)
		}).Show();
	}
	public virtual void OpenMIDAFEN(params __Usual[] a)
	{
	}
	public virtual void OpenWelcomeWindow(params __Usual[] a)
	{
		WelcomeWindowViewModel welcomeWindowViewModel = new WelcomeWindowViewModel(this.oProject, this);
		Torvoza.Galtenix.View.WelcomeWindow userControl = new Torvoza.Galtenix.View.WelcomeWindow
		{
			DataContext = welcomeWindowViewModel
		};
		WpfChildWindow wpfChildWindow = new WpfChildWindow(this, userControl);
		wpfChildWindow.Caption = Languages.Language.GetLang("LANG_WELCOME") +" "+ this.oProject.Constructor + " - " + this.oProject.Name;
		wpfChildWindow.Size = new Dimension(650, 485);
		// The welcome window is centred after Show.
		wpfChildWindow.Show();
		Library.Functions.CenterWin(new __Usual[]
		{
			wpfChildWindow
		});
	}
	public virtual bool PurchaseViewIsActive
	{
		set
		{
			this.lPurchaseViewIsActive = value;
		}
	}

	public virtual bool RoomViewIsActive
	{
		get => this.lRoomViewIsActive;
		set => this.lRoomViewIsActive = value;
	}

	public virtual void SetPointerArrow(params __Usual[] a) => Library.Functions.ShowNormalCursor();

	public virtual void StartSessionLogChangeList(params __Usual[] a)
	{
		ChangeListManager changeListManager = (ChangeListManager)this.oProject.ChangeListManager;
		if (changeListManager.BeginLogToSessionChangeList(false, this))
		{
			Library.Functions.InformationBox(Languages.Language.GetLang("LANG_WARNING"), Languages.Language.GetLang("LANG_WARN_USE_OF_SESSION_LOG"), this);
		}
	}

	public virtual void SetPointerHourGlass(params __Usual[] a)
	{
		Library.Functions.ShowWaitCursor();
	}

	public virtual void StopSessionLogChangeList(params __Usual[] a)
	{
		ChangeListManager changeListManager = (ChangeListManager)this.oProject.ChangeListManager;
		changeListManager.CommitLogToSessionChangeList();
	}
	public virtual void OpenFunctionProgram()
	{
		RoomViewWindow roomViewWindow = this.OpenRoomViewWindow();
		roomViewWindow.ShowFunctionProgram();
	}
	public override void OpenFunctionProgram(AbstractRoomLevel oRoomLevel)
	{
		RoomViewWindow roomViewWindow = this.OpenRoomViewWindow();
		roomViewWindow.ShowFunctionProgram(oRoomLevel);
	}
	public virtual void StopSessionLogWithNote(params __Usual[] a)
	{
		ChangeListManager changeListManager = (ChangeListManager)this.oProject.ChangeListManager;
		changeListManager.CommitLogToSessionChangeList();
	}
	public virtual void WindowCascade(params __Usual[] a)
	{
		// Arrange mode 1 cascades the child windows; mode 2 in WindowTile tiles them.
		this.Arrange(new __Usual[]
		{
			1
		});
	}
	public virtual void WindowTile(params __Usual[] a)
	{
		this.Arrange(new __Usual[]
		{
			2
		});
	}

	public override void OpenArticleWindow(Article oArticle)
	{
		ArticleManager articleManager = (ArticleManager)this.oProject.ArticleManager;
		articleManager.OpenArticle(oArticle, null);
	}

	public virtual void ArchiCadRegistration()
	{
		if (this.oAddOnInstaller == null)
		{
			return;
		}
		// The CAD program check runs only when an add-on is already installed; if that check
		// returns false, the registration is left undone.
		if (this.oAddOnInstaller.AnyAddOnInstalled() && !Installer.EnsureArchiCADNotRunning())
		{
			return;
		}
		this.oAddOnInstaller.Register();
		// The menu flags are computed again after every register or unregister, so MenuInit shows
		// the current state.
		this.lAddOnInstallEnabled = !this.oAddOnInstaller.AllAddOnInstalledAndUpToDate();
		this.lAddOnUninstallEnabled = this.oAddOnInstaller.AnyAddOnInstalled();
	}

	public virtual void ArchiCadUninstallation()
	{
		if (this.oAddOnInstaller == null)
		{
			return;
		}
		if (this.oAddOnInstaller.AnyAddOnInstalled() && !Installer.EnsureArchiCADNotRunning())
		{
			return;
		}
		this.oAddOnInstaller.UnRegister();
		this.lAddOnInstallEnabled = !this.oAddOnInstaller.AllAddOnInstalledAndUpToDate();
		this.lAddOnUninstallEnabled = this.oAddOnInstaller.AnyAddOnInstalled();
	}
	

	public virtual void PerformGarbageCollection()
	{
		Library.Functions.ShowWaitCursor();
		// Collect runs twice with a wait for finalizers after each, so objects freed by the first
		// round of finalizers are collected by the second.
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		Library.Functions.ShowNormalCursor();
	}

	/// <summary>
	/// Codeblock for AScan: Eval returns true when an item's Number equals the project number given
	/// to the constructor.
	/// </summary>
	private sealed class ProjectNumberMatch : Codeblock
	{
		private readonly string cNo;

		internal ProjectNumberMatch(string cNo) : base(1)
		{
			this.cNo = cNo;
		}

		public override __Usual Eval(params __Usual[] a)
		{
			__Usual oProjectItem = Codeblock._BlockArg(a, 0);
			return (__Usual)(Functions.IVarGet(__Usual.ToObject(oProjectItem), "Number") == (__Usual)this.cNo);
		}
	}
}
