namespace DallaZa
{
	public static partial class AddinManager
	{
		private static Logger log;

		private static OutlookItemsEventsClass folderEvents;

		private static OutlookItemsEventsClass deletedFolderEvents;

		public static bool ActivityInProgress;

		internal static Logger Log
		{
			get
			{
				global::DallaZa.Logger logger = AddinManager.log;
				if ((object)logger == null)
				{
					logger = (global::DallaZa.AddinManager.log = new global::DallaZa.Logger(global::DallaZa.Utils.DefaultFolderPath, strings.ProductName, global::System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), true));
				}
				return logger;
			}
		}

		internal static bool CheckLogin()
		{
			if (global::DallaZa.WebService.WebServiceClient.IsLoggedIn)
			{
				updateLogoutButton(true);
				return true;
			}
			using LoginForm loginForm = new LoginForm();
			if (loginForm.ShowDialog() == global::System.Windows.Forms.DialogResult.OK)
			{
				updateLogoutButton(true);
				return true;
			}
			return false;
		}

		private static void connectToFolders()
		{
			global::Microsoft.Office.Interop.Outlook.MAPIFolder evtenixFolder = null;
			global::Microsoft.Office.Interop.Outlook.NameSpace session = null;
			global::Microsoft.Office.Interop.Outlook.MAPIFolder deletedItemsFolder = null;
			try
			{
				evtenixFolder = OutlookUtils.GetEvtenixFolder();
				if (evtenixFolder == null)
				{
					Messages.ShowWarning(strings.WarningCantCreateFolder);
					return;
				}
				folderEvents = new OutlookItemsEventsClass(Utils.CurrentModule);
				folderEvents.ConnectTo(evtenixFolder, true);
				session = OutlookUtils.OutlookApp.Session;
				deletedItemsFolder = session.GetDefaultFolder(global::Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderDeletedItems);
				if (deletedItemsFolder != null)
				{
					deletedFolderEvents = new OutlookItemsEventsClass(Utils.CurrentModule);
					deletedFolderEvents.DeletedFolder = true;
					deletedFolderEvents.ConnectTo(deletedItemsFolder, true);
				}
			}
			catch (global::System.Exception ex)
			{
				Log.AddException("AddinManager.connectToFolder", ex);
			}
			finally
			{
				if (evtenixFolder != null)
				{
					global::System.Runtime.InteropServices.Marshal.ReleaseComObject(evtenixFolder);
				}
				evtenixFolder = null;
				if (session != null)
				{
					global::System.Runtime.InteropServices.Marshal.ReleaseComObject(session);
				}
				session = null;
				if (deletedItemsFolder != null)
				{
					global::System.Runtime.InteropServices.Marshal.ReleaseComObject(deletedItemsFolder);
				}
				deletedItemsFolder = null;
			}
		}

		private static void disconnectFromFolders()
		{
			if (folderEvents != null && folderEvents.IsConnected)
			{
				folderEvents.RemoveConnection();
				folderEvents = null;
			}
			if (deletedFolderEvents != null && deletedFolderEvents.IsConnected)
			{
				deletedFolderEvents.RemoveConnection();
				deletedFolderEvents = null;
			}
		}

		private static void updateLogoutButton(bool visible)
		{
			Utils.CurrentModule.SendMessage(1075, new global::System.IntPtr(visible ? 1 : 0), global::System.IntPtr.Zero);
		}

		public static void ApplyLanguage()
		{
			global::DallaZa.AddinManager.ApplyLanguage(null);
		}

		public static void ApplyLanguage(string lng)
		{
			if (string.IsNullOrEmpty(lng))
			{
				lng = global::DallaZa.AddinSettings.Language;
			}
			else
			{
				global::DallaZa.AddinSettings.Language = lng;
			}
			global::DallaZa.Utils.CurrentModule.rcheckEnglish.Pressed = lng == "en";
			global::DallaZa.Utils.CurrentModule.rcheckFrench.Pressed = lng == "fr";
			global::System.Threading.Thread.CurrentThread.CurrentUICulture = new global::System.Globalization.CultureInfo(lng);
			global::DallaZa.Utils.CurrentModule.ApplyLanguage();
			for (int i = 0; i < global::DallaZa.Utils.CurrentModule.olFormInspectorItem.FormInstanceCount; i++)
			{
				global::AddinExpress.OL.ADXOlForm aDXOlForm = global::DallaZa.Utils.CurrentModule.olFormInspectorItem.FormInstances(i);
				if (aDXOlForm != null)
				{
					global::System.Object @object = aDXOlForm;
					(@object as global::DallaZa.EvtenixForm).ApplyLanguage();
				}
			}
			for (int j = 0; j < global::DallaZa.Utils.CurrentModule.olFormInspectorFileItem.FormInstanceCount; j++)
			{
				global::AddinExpress.OL.ADXOlForm aDXOlForm2 = global::DallaZa.Utils.CurrentModule.olFormInspectorFileItem.FormInstances(j);
				if (aDXOlForm2 != null)
				{
					global::System.Object object2 = aDXOlForm2;
					(object2 as global::DallaZa.EvtenixForm).ApplyLanguage();
				}
			}
			for (int k = 0; k < global::DallaZa.Utils.CurrentModule.olFormReadingPaneItem.FormInstanceCount; k++)
			{
				global::AddinExpress.OL.ADXOlForm aDXOlForm3 = global::DallaZa.Utils.CurrentModule.olFormReadingPaneItem.FormInstances(k);
				if (aDXOlForm3 != null)
				{
					global::System.Object object3 = aDXOlForm3;
					(object3 as global::DallaZa.EvtenixForm).ApplyLanguage();
				}
			}
		}

		public static void Init()
		{
			Log.AddMessage("AddinManger.Init started");
			Log.AddMessage("   AddinManger.Init outlook version = " + OutlookUtils.OutlookApp.Version);
			Utils.ClearTempFolder();
			ApplyLanguage();
			updateLogoutButton(false);
			ProcessingThread.Init();
			connectToFolders();
			Updater.Init();
			if (global::DallaZa.WebService.WebServiceClient.IsLoggedIn)
			{
				updateLogoutButton(true);
			}
			Log.AddMessage("AddinManger.Init finished");
		}

		public static void Dispose()
		{
			ProcessingThread.Dispose();
			disconnectFromFolders();
			Log.Dispose();
		}

		public static void ShowUpdateButton(bool show)
		{
			Utils.CurrentModule.rbUpdate.Visible = show;
		}

		public static void OnMessage(int message, global::System.IntPtr wParam, global::System.IntPtr lParam)
		{
			if (message == 1035)
			{
				try
				{
					ProcessCurrentItem();
				}
				catch (global::System.Exception ex)
				{
					Log.AddException("AddinManager.OnMessage", ex);
				}
			}
			else if (message == 1075)
			{
				if (Utils.CurrentModule.rbLogout != null)
				{
					Utils.CurrentModule.rbLogout.Visible = wParam == new global::System.IntPtr(1);
				}
				if (Utils.CurrentModule.commandBarButtonLogout != null)
				{
					Utils.CurrentModule.commandBarButtonLogout.Visible = wParam == new global::System.IntPtr(1);
				}
			}
			else if (message == 1045)
			{
				try
				{
					int statusValue = lParam.ToInt32();
					OutlookUtils.SetItemStatus(global::System.Runtime.InteropServices.Marshal.PtrToStringAuto(wParam), (MailItemStatus)statusValue);
				}
				catch (global::System.Exception ex)
				{
					Log.AddException("AddinManager.OnMessage", ex);
				}
				finally
				{
					if (wParam != global::System.IntPtr.Zero)
					{
						global::System.Runtime.InteropServices.Marshal.FreeHGlobal(wParam);
					}
				}
			}
			else if (message == 1085)
			{
				try
				{
					string wParamText = global::System.Runtime.InteropServices.Marshal.PtrToStringAuto(wParam);
					string lParamText = global::System.Runtime.InteropServices.Marshal.PtrToStringAuto(lParam);
					ProgressForm progressForm = new ProgressForm();
					progressForm.ShowWithFile(lParamText, wParamText);
				}
				catch (global::System.Exception ex)
				{
					Log.AddException("AddinManager.OnMessage", ex);
				}
				finally
				{
					if (wParam != global::System.IntPtr.Zero)
					{
						global::System.Runtime.InteropServices.Marshal.FreeHGlobal(wParam);
					}
					if (lParam != global::System.IntPtr.Zero)
					{
						global::System.Runtime.InteropServices.Marshal.FreeHGlobal(lParam);
					}
				}
			}
			else if (message == 1055)
			{
				try
				{
					string entryId = global::System.Runtime.InteropServices.Marshal.PtrToStringAuto(wParam);
					string resultId = global::System.Runtime.InteropServices.Marshal.PtrToStringAuto(lParam);
					OutlookUtils.SetResultID(entryId, resultId);
				}
				catch (global::System.Exception ex)
				{
					Log.AddException("AddinManager.OnMessage", ex);
				}
				finally
				{
					if (wParam != global::System.IntPtr.Zero)
					{
						global::System.Runtime.InteropServices.Marshal.FreeHGlobal(wParam);
					}
					if (lParam != global::System.IntPtr.Zero)
					{
						global::System.Runtime.InteropServices.Marshal.FreeHGlobal(lParam);
					}
				}
			}
			else if (message == 1065)
			{
				try
				{
					string warningText = global::System.Runtime.InteropServices.Marshal.PtrToStringAuto(wParam);
					string entryId = global::System.Runtime.InteropServices.Marshal.PtrToStringAuto(lParam);
					if (!ProcessingThread.Remove(entryId))
					{
						OutlookUtils.RemoveProcessedState(entryId);
					}
					Messages.ShowWarning(warningText);
				}
				catch (global::System.Exception ex)
				{
					Log.AddException("AddinManager.OnMessage", ex);
				}
				finally
				{
					if (wParam != global::System.IntPtr.Zero)
					{
						global::System.Runtime.InteropServices.Marshal.FreeHGlobal(wParam);
					}
					if (lParam != global::System.IntPtr.Zero)
					{
						global::System.Runtime.InteropServices.Marshal.FreeHGlobal(lParam);
					}
				}
			}
			else if (message == 1119)
			{
				Messages.ShowInformation(strings.MessageSuccess);
			}
			else if (message == 1105)
			{
				ProcessingThread.RemoveAll();
			}
			else if (message == 1115)
			{
				UpdateForms();
			}
			else if (message == 1117)
			{
				ShowUpdateButton(true);
			}
			else if (message == 1118)
			{
				ShowUpdateButton(false);
			}
		}

		public static void UpdateSelection()
		{
			global::Microsoft.Office.Interop.Outlook.Explorer explorer = null;
			global::Microsoft.Office.Interop.Outlook.Selection selection = null;
			object firstItem = null;
			try
			{
				explorer = OutlookUtils.OutlookApp.ActiveExplorer();
				if (explorer == null)
				{
					return;
				}
				selection = explorer.Selection;
				if (selection == null)
				{
					return;
				}
				if (selection.Count == 0)
				{
					return;
				}
				firstItem = selection[1];
				if (firstItem == null)
				{
					return;
				}
				SelectionChanged(explorer, selection, firstItem);
			}
			catch (global::System.Exception ex)
			{
				Log.AddException("AddinManager.UpdateSelection", ex);
			}
			finally
			{
				if (explorer != null)
				{
					global::System.Runtime.InteropServices.Marshal.ReleaseComObject(explorer);
				}
				explorer = null;
				if (selection != null)
				{
					global::System.Runtime.InteropServices.Marshal.ReleaseComObject(selection);
				}
				selection = null;
				if (firstItem != null)
				{
					global::System.Runtime.InteropServices.Marshal.ReleaseComObject(firstItem);
				}
				firstItem = null;
			}
		}

		public static void SelectionChanged(global::Microsoft.Office.Interop.Outlook.Explorer explorer, global::Microsoft.Office.Interop.Outlook.Selection selection, object firstSelectedItem)
		{
			try
			{
				global::AddinExpress.OL.ADXOlForm form = Utils.CurrentModule.olFormReadingPaneItem.GetForm(explorer);
				if (form == null)
				{
					UpdateRibbonInline(MailItemStatus.None);
					return;
				}
				if (selection == null)
				{
					UpdateRibbonInline(MailItemStatus.None);
					form.Visible = false;
					return;
				}
				MailItemStatus status = OutlookUtils.GetCurrentItemStatus(explorer, null);
				if (status == MailItemStatus.None)
				{
					UpdateRibbonInline(status);
					form.Visible = false;
				}
				else
				{
					form.Visible = true;
					(form as EvtenixForm).UpdateInfo(firstSelectedItem, status);
				}
			}
			catch (global::System.Exception ex)
			{
				Log.AddException("AddinManager.SelectionChanged", ex);
			}
		}

		public static void UpdateRibbonInspector(MailItemStatus status)
		{
			if (status != MailItemStatus.File && status != MailItemStatus.Share && status != MailItemStatus.LargeShare && status != MailItemStatus.Serve && status != MailItemStatus.Consent)
			{
				Utils.CurrentModule.rgInspector.Visible = false;
				return;
			}
			global::AddinExpress.MSO.ADXRibbonButton attachButton = Utils.CurrentModule.rbAttach;
			attachButton.Visible = status == MailItemStatus.Share || status == MailItemStatus.File || status == MailItemStatus.LargeShare || status == MailItemStatus.Consent;
			Utils.CurrentModule.rgInspector.Visible = true;
			Utils.CurrentModule.rbProcessInspector.Caption = Utils.GetRibbonButtonCaption(status);
			Utils.CurrentModule.rbProcessInspector.Glyph = Utils.GetRibbonButtonImage(status);
		}

		public static void UpdateRibbonInline(MailItemStatus status)
		{
			if (status != MailItemStatus.File && status != MailItemStatus.Share && status != MailItemStatus.LargeShare && status != MailItemStatus.Serve && status != MailItemStatus.Consent)
			{
				Utils.CurrentModule.rgInline.Visible = false;
				return;
			}
			Utils.CurrentModule.rgInline.Visible = true;
			Utils.CurrentModule.rbProcessInline.Caption = Utils.GetRibbonButtonCaption(status);
			Utils.CurrentModule.rbProcessInline.Glyph = Utils.GetRibbonButtonImage(status);
		}

		public static void NewItem(MailItemStatus status)
		{
			Log.AddMessage("AddinManger.NewItem started");
			if (!CheckLogin())
			{
				return;
			}
			Log.AddMessage("   AddinManger.NewItem login complete");
			object item = null;
			global::Microsoft.Office.Interop.Outlook.MAPIFolder evtenixFolder = null;
			try
			{
				item = OutlookUtils.OutlookApp.CreateItem(global::Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
				Log.AddMessage("   AddinManger.NewItem createItem complete");
				if (item == null)
				{
					return;
				}
				if (status == MailItemStatus.File)
				{
					item.GetType().InvokeMember("MessageClass", global::System.Reflection.BindingFlags.SetProperty, null, item, new object[] { "IPM.Note.Evtenix.File" });
				}
				else
				{
					item.GetType().InvokeMember("MessageClass", global::System.Reflection.BindingFlags.SetProperty, null, item, new object[] { "IPM.Note.Evtenix.Item" });
				}
				Log.AddMessage("   AddinManger.NewItem MessageClass set");
				OutlookUtils.AddUserProperty(item, "Evtenix-status", global::System.Convert.ToInt32(status).ToString());
				OutlookUtils.AddUserProperty(item, "Evtenix-need-to-display", "true");
				OutlookUtils.AddUserProperty(item, "Evtenix-pickup-document", "true");
				Log.AddMessage("   AddinManger.NewItem MessageClass user props");
				OutlookUtils.SetIcon(item, Utils.GetIconForStatus(status));
				Log.AddMessage("   AddinManger.NewItem icon");
				item.GetType().InvokeMember("Subject", global::System.Reflection.BindingFlags.SetProperty, null, item, new object[] { Utils.GetStatusSubject(status) });
				Log.AddMessage("   AddinManger.NewItem Subject");
				item.GetType().InvokeMember("UnRead", global::System.Reflection.BindingFlags.SetProperty, null, item, new object[] { false });
				Log.AddMessage("   AddinManger.NewItem UnRead");
				item.GetType().InvokeMember("Save", global::System.Reflection.BindingFlags.InvokeMethod, null, item, new object[0]);
				Log.AddMessage("   AddinManger.NewItem Save");
				evtenixFolder = OutlookUtils.GetEvtenixFolder();
				Log.AddMessage("   AddinManger.NewItem GetEvtenixFolder");
				if (evtenixFolder == null)
				{
					Messages.ShowWarning(strings.WarningCantCreateFolder);
					return;
				}
				try
				{
					item.GetType().InvokeMember("Move", global::System.Reflection.BindingFlags.InvokeMethod, null, item, new object[] { evtenixFolder });
					Log.AddMessage("   AddinManger.Login Move");
				}
				catch (global::System.Exception ex)
				{
					Log.AddException("AddinManager.NewItem Move", ex);
				}
			}
			catch (global::System.Exception ex)
			{
				Log.AddException("AddinManager.NewItem", ex);
			}
			finally
			{
				if (item != null)
				{
					global::System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
				}
				item = null;
				if (evtenixFolder != null)
				{
					global::System.Runtime.InteropServices.Marshal.ReleaseComObject(evtenixFolder);
				}
				evtenixFolder = null;
			}
			Log.AddMessage("AddinManger.NewItem finished");
		}

		public static void Logout()
		{
			global::DallaZa.WebService.WebServiceClient.Logout();
			updateLogoutButton(false);
		}

		public static void AttachFile()
		{
			global::Microsoft.Office.Interop.Outlook.Inspector inspector = null;
			global::Microsoft.Office.Interop.Outlook.Explorer explorer = null;
			try
			{
				global::System.Windows.Forms.OpenFileDialog fileDialog = new global::System.Windows.Forms.OpenFileDialog();
				fileDialog.Multiselect = true;
				if (fileDialog.ShowDialog() == global::System.Windows.Forms.DialogResult.Cancel)
				{
					return;
				}
				if (fileDialog.FileNames == null)
				{
					return;
				}
				if (fileDialog.FileNames.Length == 0)
				{
					return;
				}
				inspector = OutlookUtils.OutlookApp.ActiveInspector();
				global::AddinExpress.OL.ADXOlForm form = null;
				if (inspector == null)
				{
					explorer = OutlookUtils.OutlookApp.ActiveExplorer();
					if (explorer != null)
					{
						form = Utils.CurrentModule.olFormReadingPaneItem.GetForm(explorer);
					}
				}
				else
				{
					form = Utils.CurrentModule.olFormInspectorFileItem.GetForm(inspector);
					if (form == null)
					{
						form = Utils.CurrentModule.olFormInspectorItem.GetForm(inspector);
					}
				}
				if (form != null)
				{
					(form as EvtenixForm).AddAttachments(fileDialog.FileNames);
				}
			}
			catch (global::System.Exception ex)
			{
				Log.AddException("AddinManager.AttachFile", ex);
			}
			finally
			{
				if (inspector != null)
				{
					global::System.Runtime.InteropServices.Marshal.ReleaseComObject(inspector);
				}
				inspector = null;
				if (explorer != null)
				{
					global::System.Runtime.InteropServices.Marshal.ReleaseComObject(explorer);
				}
				explorer = null;
			}
		}

		public static void OpenAboutBox()
		{
			try
			{
				Log.AddMessage("avant openBox");
				global::DallaZa.UI.AboutBox1 aboutBox = new global::DallaZa.UI.AboutBox1();
				aboutBox.ShowDialog();
			}
			catch (global::System.Exception ex)
			{
				Log.AddException("AddinManager.AboutBox", ex);
			}
		}

		public static void OpenSupportCenter()
		{
			try
			{
				string url = strings.SupportCenterUrl;
				if (AddinSettings.AddinEdition == AddinEditions.Garnotix)
				{
					url = strings.SupportCenterUrlGarnotix;
				}
				global::System.Diagnostics.Process.Start(url);
			}
			catch (global::System.Exception ex)
			{
				Log.AddException("AddinManager.OpenSupportCenter", ex);
			}
		}

		public static void OpenReleaseNotes()
		{
			try
			{
				string url = strings.ReleaseNotesUrl;
				if (AddinSettings.AddinEdition == AddinEditions.Garnotix)
				{
					url = strings.ReleaseNotesUrlGarnotix;
				}
				global::System.Diagnostics.Process.Start(url);
			}
			catch (global::System.Exception ex)
			{
				Log.AddException("AddinManager.OpenReleaseNotes", ex);
			}
		}

		public static void UpdateForms()
		{
			try
			{
				int count = Utils.CurrentModule.olFormInspectorItem.FormInstanceCount;
				for (int i = 0; i < count; i++)
				{
					global::AddinExpress.OL.ADXOlForm form = Utils.CurrentModule.olFormInspectorItem.FormInstances(i);
					if (form != null && form is EvtenixForm)
					{
						(form as EvtenixForm).UpdateControls();
					}
				}
				count = Utils.CurrentModule.olFormInspectorFileItem.FormInstanceCount;
				for (int k = 0; k < count; k++)
				{
					global::AddinExpress.OL.ADXOlForm form3 = Utils.CurrentModule.olFormInspectorFileItem.FormInstances(k);
					if (form3 != null && form3 is EvtenixForm)
					{
						(form3 as EvtenixForm).UpdateControls();
					}
				}
				count = Utils.CurrentModule.olFormReadingPaneItem.FormInstanceCount;
				for (int j = 0; j < count; j++)
				{
					global::AddinExpress.OL.ADXOlForm form2 = Utils.CurrentModule.olFormReadingPaneItem.FormInstances(j);
					if (form2 != null && form2 is EvtenixForm)
					{
						(form2 as EvtenixForm).UpdateControls();
					}
				}
			}
			catch (global::System.Exception ex)
			{
				Log.AddException("AddinManager.UpdateForms", ex);
			}
		}
	}
}
