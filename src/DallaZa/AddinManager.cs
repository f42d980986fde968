/*
 * Coordinates the add-in's lifetime and user actions inside Outlook from one static class. Init
 * starts logging, language, the processing thread, folder item hooks and the updater in a fixed
 * order, and Dispose stops the thread and hooks. OnMessage handles window messages sent to the
 * current module: it reads string pointers out of wParam and lParam and frees them. The ribbon and
 * the custom form regions follow the selection, the open inspector and the item status through
 * UpdateSelection, SelectionChanged and the UpdateRibbon methods. COM objects fetched here are
 * released in finally blocks, and failures are logged instead of being thrown back to Outlook.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AddinExpress.OL;
using DallaZa.WebService;
using Microsoft.Office.Interop.Outlook;

namespace DallaZa
{
	public static partial class AddinManager
	{
		/// <summary>
		/// Backing field for Log; stays null until the first Log access creates it.
		/// </summary>
		private static Logger log;

		/// <summary>
		/// Item event hook on the add-in's own mail folder, set by connectToFolders and cleared by
		/// disconnectFromFolders.
		/// </summary>
		private static OutlookItemsEventsClass folderEvents;

		/// <summary>
		/// Item event hook on Outlook's Deleted Items folder; unlike folderEvents it is flagged
		/// with DeletedFolder = true.
		/// </summary>
		private static OutlookItemsEventsClass deletedFolderEvents;

		public static bool ActivityInProgress;

		/// <summary>
		/// Creates the Logger on first use in the default folder, tagged with the product name
		/// string and this assembly's version, so any method here can log without prior setup.
		/// </summary>
		internal static Logger Log
		{
			get
			{
				if (log == null)
				{
					log = new Logger(Utils.DefaultFolderPath, strings.ProductName, Assembly.GetExecutingAssembly().GetName().Version.ToString(), true);
				}
				return log;
			}
		}

		/// <summary>
		/// Returns true when a web-service session already exists or the user closes the modal
		/// login dialog with OK, and in both cases shows the logout button. Cancelling or closing
		/// the dialog returns false and leaves the button as it was.
		/// </summary>
		internal static bool CheckLogin()
		{
			if (WebServiceClient.IsLoggedIn)
			{
				updateLogoutButton(true);
				return true;
			}
			using LoginForm loginForm = new LoginForm();
			if (loginForm.ShowDialog() == DialogResult.OK)
			{
				updateLogoutButton(true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Hooks item events on the add-in folder and, if Outlook returns one, on Deleted Items. If
		/// the add-in folder cannot be got, a warning is shown and neither hook is made. Any
		/// exception is logged and swallowed, leaving whichever hook was already made in place, and
		/// the folder and session references taken here are released in finally either way.
		/// </summary>
		private static void connectToFolders()
		{
			MAPIFolder evtenixFolder = null;
			NameSpace session = null;
			MAPIFolder deletedItemsFolder = null;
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
				deletedItemsFolder = session.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems);
				if (deletedItemsFolder != null)
				{
					deletedFolderEvents = new OutlookItemsEventsClass(Utils.CurrentModule);
					deletedFolderEvents.DeletedFolder = true;
					deletedFolderEvents.ConnectTo(deletedItemsFolder, true);
				}
			}
			catch (System.Exception ex)
			{
				Log.AddException("AddinManager.connectToFolder", ex);
			}
			finally
			{
				if (evtenixFolder != null)
				{
					Marshal.ReleaseComObject(evtenixFolder);
				}
				evtenixFolder = null;
				if (session != null)
				{
					Marshal.ReleaseComObject(session);
				}
				session = null;
				if (deletedItemsFolder != null)
				{
					Marshal.ReleaseComObject(deletedItemsFolder);
				}
				deletedItemsFolder = null;
			}
		}

		/// <summary>
		/// Each hook is removed and its field nulled only while it reports IsConnected; a hook that
		/// is not connected keeps its field value.
		/// </summary>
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

		/// <summary>
		/// Sends message 1075 through the module's SendMessage. OnMessage treats wParam 1 as
		/// visible and any other value as hidden.
		/// </summary>
		private static void updateLogoutButton(bool visible)
		{
			Utils.CurrentModule.SendMessage(1075, new IntPtr(visible ? 1 : 0), IntPtr.Zero);
		}

		public static void ApplyLanguage()
		{
			ApplyLanguage(null);
		}

		/// <summary>
		/// A null or empty language reloads the saved setting; any other value is first stored in
		/// AddinSettings.Language. For example, "fr" presses the French check, releases the English
		/// one and sets the thread's UI culture to French, while a code other than "en" or "fr"
		/// presses neither check. new CultureInfo throws for a name .NET does not recognise, and
		/// that happens before any form is relabelled. After that, the module and every open
		/// instance of the three form regions re-apply their text.
		/// </summary>
		public static void ApplyLanguage(string language)
		{
			if (string.IsNullOrEmpty(language))
			{
				language = AddinSettings.Language;
			}
			else
			{
				AddinSettings.Language = language;
			}
			Utils.CurrentModule.rcheckEnglish.Pressed = language == "en";
			Utils.CurrentModule.rcheckFrench.Pressed = language == "fr";
			// Only the calling thread's UI culture changes; other threads keep their own.
			System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
			Utils.CurrentModule.ApplyLanguage();
			for (int i = 0; i < Utils.CurrentModule.olFormInspectorItem.FormInstanceCount; i++)
			{
				ADXOlForm form = Utils.CurrentModule.olFormInspectorItem.FormInstances(i);
				if (form != null)
				{
					(form as EvtenixForm).ApplyLanguage();
				}
			}
			for (int j = 0; j < Utils.CurrentModule.olFormInspectorFileItem.FormInstanceCount; j++)
			{
				ADXOlForm form = Utils.CurrentModule.olFormInspectorFileItem.FormInstances(j);
				if (form != null)
				{
					(form as EvtenixForm).ApplyLanguage();
				}
			}
			for (int k = 0; k < Utils.CurrentModule.olFormReadingPaneItem.FormInstanceCount; k++)
			{
				ADXOlForm form = Utils.CurrentModule.olFormReadingPaneItem.FormInstances(k);
				if (form != null)
				{
					(form as EvtenixForm).ApplyLanguage();
				}
			}
		}

		/// <summary>
		/// The logout button is hidden early and shown again at the end only if a session already
		/// exists, so its state matches the login state after startup. The temp folder is cleared
		/// before anything else runs.
		/// </summary>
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
			if (WebServiceClient.IsLoggedIn)
			{
				updateLogoutButton(true);
			}
			Log.AddMessage("AddinManger.Init finished");
		}

		/// <summary>
		/// Stops the processing thread first, then removes the folder hooks, and disposes the log
		/// last so the earlier steps can still use it.
		/// </summary>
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

		/// <summary>
		/// Dispatches messages sent to the current module. For the messages that carry strings,
		/// every non-zero pointer is read with PtrToStringAuto and freed with FreeHGlobal in
		/// finally, even when handling fails. Senders must therefore allocate those pointers from
		/// the HGlobal heap and must not free or reuse them after sending. Messages 1035, 1075,
		/// 1115, success, cancel-all and the update-button pair carry no pointers and free nothing.
		/// </summary>
		public static void OnMessage(int message, IntPtr wParam, IntPtr lParam)
		{
			if (message == 1035)
			{
				try
				{
					// Errors from processing the current item are logged so they do not propagate
					// back into the message dispatch.
					ProcessCurrentItem();
				}
				catch (System.Exception ex)
				{
					Log.AddException("AddinManager.OnMessage", ex);
				}
			}
			else if (message == 1075)
			{
				if (Utils.CurrentModule.rbLogout != null)
				{
					// wParam 1 shows the button; 0, as sent by updateLogoutButton(false), or any
					// other value hides it. Each button is null-checked separately because either
					// one may be absent.
					Utils.CurrentModule.rbLogout.Visible = wParam == new IntPtr(1);
				}
				if (Utils.CurrentModule.commandBarButtonLogout != null)
				{
					Utils.CurrentModule.commandBarButtonLogout.Visible = wParam == new IntPtr(1);
				}
			}
			else if (message == MailItemWrapper.WM_SET_ITEM_STATUS)
			{
				try
				{
					// wParam is the entry ID string, while lParam carries the status value itself
					// rather than a pointer, so only wParam is freed below.
					OutlookUtils.SetItemStatus(Marshal.PtrToStringAuto(wParam), (MailItemStatus)lParam.ToInt32());
				}
				catch (System.Exception ex)
				{
					Log.AddException("AddinManager.OnMessage", ex);
				}
				finally
				{
					if (wParam != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(wParam);
					}
				}
			}
			else if (message == ProgressForm.WM_SHOW_PROGRESS)
			{
				try
				{
					string fileName = Marshal.PtrToStringAuto(wParam);
					string activity = Marshal.PtrToStringAuto(lParam);
					new ProgressForm().ShowWithFile(activity, fileName);
				}
				catch (System.Exception ex)
				{
					Log.AddException("AddinManager.OnMessage", ex);
				}
				finally
				{
					if (wParam != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(wParam);
					}
					if (lParam != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(lParam);
					}
				}
			}
			else if (message == MailItemWrapper.WM_SET_RESULT_ID)
			{
				try
				{
					string entryId = Marshal.PtrToStringAuto(wParam);
					string resultId = Marshal.PtrToStringAuto(lParam);
					OutlookUtils.SetResultID(entryId, resultId);
				}
				catch (System.Exception ex)
				{
					Log.AddException("AddinManager.OnMessage", ex);
				}
				finally
				{
					if (wParam != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(wParam);
					}
					if (lParam != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(lParam);
					}
				}
			}
			else if (message == MailItemWrapper.WM_PROCESSING_ERROR)
			{
				try
				{
					string warningText = Marshal.PtrToStringAuto(wParam);
					string entryId = Marshal.PtrToStringAuto(lParam);
					// If the entry is still held by the processing thread it is removed there;
					// otherwise its processed state on the item is cleared. The warning text is
					// shown in both cases.
					if (!ProcessingThread.Remove(entryId))
					{
						OutlookUtils.RemoveProcessedState(entryId);
					}
					Messages.ShowWarning(warningText);
				}
				catch (System.Exception ex)
				{
					Log.AddException("AddinManager.OnMessage", ex);
				}
				finally
				{
					if (wParam != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(wParam);
					}
					if (lParam != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(lParam);
					}
				}
			}
			else if (message == MailItemWrapper.WM_SHOW_SUCCESS)
			{
				Messages.ShowInformation(strings.MessageSuccess);
			}
			else if (message == ProgressForm.WM_CANCEL_ALL)
			{
				ProcessingThread.RemoveAll();
			}
			else if (message == 1115)
			{
				UpdateForms();
			}
			else if (message == Updater.WM_SHOW_UPDATE_BUTTON)
			{
				ShowUpdateButton(true);
			}
			else if (message == Updater.WM_HIDE_UPDATE_BUTTON)
			{
				ShowUpdateButton(false);
			}
		}

		/// <summary>
		/// Takes the first item of the active explorer's selection (Outlook collections start at 1)
		/// and passes it to SelectionChanged. If there is no explorer, no selection, an empty
		/// selection or a null item, it returns without touching the ribbon or the form. All three
		/// COM references are released in finally once SelectionChanged returns, so that method
		/// must not keep firstSelectedItem beyond the call.
		/// </summary>
		public static void UpdateSelection()
		{
			Explorer explorer = null;
			Selection selection = null;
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
			catch (System.Exception ex)
			{
				Log.AddException("AddinManager.UpdateSelection", ex);
			}
			finally
			{
				if (explorer != null)
				{
					Marshal.ReleaseComObject(explorer);
				}
				explorer = null;
				if (selection != null)
				{
					Marshal.ReleaseComObject(selection);
				}
				selection = null;
				if (firstItem != null)
				{
					Marshal.ReleaseComObject(firstItem);
				}
				firstItem = null;
			}
		}

		/// <summary>
		/// Shows the reading-pane form only for items that have a status. With no form for this
		/// explorer, a null selection or status None, the inline ribbon group is hidden, along with
		/// the form if there is one. When a status is found the form is shown and filled from
		/// firstSelectedItem, and the inline ribbon is left unchanged here.
		/// </summary>
		public static void SelectionChanged(Explorer explorer, Selection selection, object firstSelectedItem)
		{
			try
			{
				ADXOlForm form = Utils.CurrentModule.olFormReadingPaneItem.GetForm(explorer);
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
				// The status is read from the explorer, not from firstSelectedItem.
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
			catch (System.Exception ex)
			{
				Log.AddException("AddinManager.SelectionChanged", ex);
			}
		}

		/// <summary>
		/// Only File, Share, LargeShare, Serve and Consent show the inspector group; any other
		/// status hides it and leaves the buttons unchanged. Attach appears for four of them but
		/// not for Serve. For example, Serve shows the group with the process button captioned and
		/// imaged for Serve, and Attach hidden.
		/// </summary>
		public static void UpdateRibbonInspector(MailItemStatus status)
		{
			if (status != MailItemStatus.File && status != MailItemStatus.Share && status != MailItemStatus.LargeShare && status != MailItemStatus.Serve && status != MailItemStatus.Consent)
			{
				Utils.CurrentModule.rgInspector.Visible = false;
				return;
			}
			Utils.CurrentModule.rbAttach.Visible = status == MailItemStatus.Share || status == MailItemStatus.File || status == MailItemStatus.LargeShare || status == MailItemStatus.Consent;
			Utils.CurrentModule.rgInspector.Visible = true;
			Utils.CurrentModule.rbProcessInspector.Caption = Utils.GetRibbonButtonCaption(status);
			Utils.CurrentModule.rbProcessInspector.Glyph = Utils.GetRibbonButtonImage(status);
		}

		/// <summary>
		/// Uses the same five statuses as UpdateRibbonInspector, but this group has no Attach
		/// button; the None status passed by SelectionChanged therefore hides the group.
		/// </summary>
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

		/// <summary>
		/// Requires a login first; if the login is declined, the method returns with no item
		/// created. CreateItem returns a plain object, so the new mail item is set up through
		/// late-bound InvokeMember calls and then moved into the add-in folder.
		/// </summary>
		public static void NewItem(MailItemStatus status)
		{
			Log.AddMessage("AddinManger.NewItem started");
			if (!CheckLogin())
			{
				return;
			}
			Log.AddMessage("   AddinManger.NewItem login complete");
			object item = null;
			MAPIFolder evtenixFolder = null;
			try
			{
				item = OutlookUtils.OutlookApp.CreateItem(OlItemType.olMailItem);
				Log.AddMessage("   AddinManger.NewItem createItem complete");
				if (item == null)
				{
					return;
				}
				// File items get their own message class; every other status shares a second one.
				if (status == MailItemStatus.File)
				{
					item.GetType().InvokeMember("MessageClass", BindingFlags.SetProperty, null, item, new object[] { "IPM.Note.Evtenix.File" });
				}
				else
				{
					item.GetType().InvokeMember("MessageClass", BindingFlags.SetProperty, null, item, new object[] { "IPM.Note.Evtenix.Item" });
				}
				Log.AddMessage("   AddinManger.NewItem MessageClass set");
				// The status is stored as the text of its integer value; for example, a status
				// whose value is 3 is stored as "3".
				OutlookUtils.AddUserProperty(item, "Evtenix-status", Convert.ToInt32(status).ToString());
				OutlookUtils.AddUserProperty(item, "Evtenix-need-to-display", "true");
				OutlookUtils.AddUserProperty(item, "Evtenix-pickup-document", "true");
				Log.AddMessage("   AddinManger.NewItem MessageClass user props");
				OutlookUtils.SetIcon(item, Utils.GetIconForStatus(status));
				Log.AddMessage("   AddinManger.NewItem icon");
				item.GetType().InvokeMember("Subject", BindingFlags.SetProperty, null, item, new object[] { Utils.GetStatusSubject(status) });
				Log.AddMessage("   AddinManger.NewItem Subject");
				item.GetType().InvokeMember("UnRead", BindingFlags.SetProperty, null, item, new object[] { false });
				Log.AddMessage("   AddinManger.NewItem UnRead");
				// The item is saved before the folder is looked up. If the folder cannot be got,
				// the saved item stays where Outlook created it and a warning is shown.
				item.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, item, new object[0]);
				Log.AddMessage("   AddinManger.NewItem Save");
				evtenixFolder = OutlookUtils.GetEvtenixFolder();
				Log.AddMessage("   AddinManger.NewItem GetEvtenixFolder");
				if (evtenixFolder == null)
				{
					Messages.ShowWarning(strings.WarningCantCreateFolder);
					return;
				}
				// A failed move is logged under its own tag and does not stop the item and the
				// folder from being released in finally.
				try
				{
					item.GetType().InvokeMember("Move", BindingFlags.InvokeMethod, null, item, new object[] { evtenixFolder });
					Log.AddMessage("   AddinManger.Login Move");
				}
				catch (System.Exception ex)
				{
					Log.AddException("AddinManager.NewItem Move", ex);
				}
			}
			catch (System.Exception ex)
			{
				Log.AddException("AddinManager.NewItem", ex);
			}
			finally
			{
				if (item != null)
				{
					Marshal.ReleaseComObject(item);
				}
				item = null;
				if (evtenixFolder != null)
				{
					Marshal.ReleaseComObject(evtenixFolder);
				}
				evtenixFolder = null;
			}
			Log.AddMessage("AddinManger.NewItem finished");
		}

		/// <summary>
		/// Ends the web-service session and hides the logout button through message 1075.
		/// </summary>
		public static void Logout()
		{
			WebServiceClient.Logout();
			updateLogoutButton(false);
		}

		/// <summary>
		/// Lets the user pick one or more files and hands them to the form of the current item. An
		/// open inspector is preferred, and its file-item form is tried before its item form; with
		/// no inspector, the reading-pane form of the active explorer is used. A cancel or an empty
		/// file list returns before any Outlook object is fetched, and nothing is attached when no
		/// form is found.
		/// </summary>
		public static void AttachFile()
		{
			Inspector inspector = null;
			Explorer explorer = null;
			try
			{
				OpenFileDialog fileDialog = new OpenFileDialog();
				fileDialog.Multiselect = true;
				if (fileDialog.ShowDialog() == DialogResult.Cancel)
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
				ADXOlForm form = null;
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
			catch (System.Exception ex)
			{
				Log.AddException("AddinManager.AttachFile", ex);
			}
			finally
			{
				if (inspector != null)
				{
					Marshal.ReleaseComObject(inspector);
				}
				inspector = null;
				if (explorer != null)
				{
					Marshal.ReleaseComObject(explorer);
				}
				explorer = null;
			}
		}

		/// <summary>
		/// Shows the about dialog modally; any failure in creating or showing it is logged.
		/// </summary>
		public static void OpenAboutBox()
		{
			try
			{
				Log.AddMessage("avant openBox");
				UI.AboutBox1 aboutBox = new UI.AboutBox1();
				aboutBox.ShowDialog();
			}
			catch (System.Exception ex)
			{
				Log.AddException("AddinManager.AboutBox", ex);
			}
		}

		/// <summary>
		/// Opens the support URL through the shell, using the second URL when the add-in runs as
		/// the alternate edition; a failure to start it is logged.
		/// </summary>
		public static void OpenSupportCenter()
		{
			try
			{
				string url = strings.SupportCenterUrl;
				if (AddinSettings.AddinEdition == AddinEditions.Garnotix)
				{
					url = strings.SupportCenterUrlGarnotix;
				}
				System.Diagnostics.Process.Start(url);
			}
			catch (System.Exception ex)
			{
				Log.AddException("AddinManager.OpenSupportCenter", ex);
			}
		}

		/// <summary>
		/// Same edition-based URL choice as OpenSupportCenter, applied to the release notes.
		/// </summary>
		public static void OpenReleaseNotes()
		{
			try
			{
				string url = strings.ReleaseNotesUrl;
				if (AddinSettings.AddinEdition == AddinEditions.Garnotix)
				{
					url = strings.ReleaseNotesUrlGarnotix;
				}
				System.Diagnostics.Process.Start(url);
			}
			catch (System.Exception ex)
			{
				Log.AddException("AddinManager.OpenReleaseNotes", ex);
			}
		}

		/// <summary>
		/// Refreshes the controls of each open instance in the three form regions, skipping
		/// instances that are null or not of the expected form type. Each region's count is read
		/// once before its loop. OnMessage also reaches this method through message 1115.
		/// </summary>
		public static void UpdateForms()
		{
			try
			{
				int count = Utils.CurrentModule.olFormInspectorItem.FormInstanceCount;
				for (int i = 0; i < count; i++)
				{
					ADXOlForm form = Utils.CurrentModule.olFormInspectorItem.FormInstances(i);
					if (form != null && form is EvtenixForm)
					{
						(form as EvtenixForm).UpdateControls();
					}
				}
				count = Utils.CurrentModule.olFormInspectorFileItem.FormInstanceCount;
				for (int k = 0; k < count; k++)
				{
					ADXOlForm form3 = Utils.CurrentModule.olFormInspectorFileItem.FormInstances(k);
					if (form3 != null && form3 is EvtenixForm)
					{
						(form3 as EvtenixForm).UpdateControls();
					}
				}
				count = Utils.CurrentModule.olFormReadingPaneItem.FormInstanceCount;
				for (int j = 0; j < count; j++)
				{
					ADXOlForm form2 = Utils.CurrentModule.olFormReadingPaneItem.FormInstances(j);
					if (form2 != null && form2 is EvtenixForm)
					{
						(form2 as EvtenixForm).UpdateControls();
					}
				}
			}
			catch (System.Exception ex)
			{
				Log.AddException("AddinManager.UpdateForms", ex);
			}
		}
	}
}
