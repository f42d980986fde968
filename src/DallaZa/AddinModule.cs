/*
 * Connects an Outlook add-in built on Add-in Express to the rest of the program, which sits mostly
 * behind the static AddinManager. The constructor builds every ribbon control, classic command-bar
 * control and form region in InitializeComponent. It then writes localized captions. Startup sets
 * icons and calls AddinManager.Init, and shutdown or quit calls AddinManager.Dispose. Between
 * those points, button clicks, item sends, inspector activation and explorer selection changes are
 * turned into AddinManager calls. The only state kept here is the lazy icon list and the last-seen
 * selection per explorer window, which is used to skip repeated selection notifications.
 */
#region referenced namespaces
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Drawing;
using Microsoft.Office;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using AddinExpress.MSO;
using AddinExpress.OL;
#endregion

namespace DallaZa {
    /// <summary>
    ///   ADD-IN Module - Main Add-in class
    ///   Add-in Express Outlook 2003 - 2013 Add-in
    /// </summary> 

    [
    ProgId("DallaZa.AddinModule"), 
    Guid("89606718-ba71-4e62-9ea1-cf9538767303")
    ]
    public class AddinModule : ADXAddinModule {
        /// <summary>
        /// Built on first use. The add order fixes the indexes that onAddinStartupComplete assigns
        /// to command-bar buttons: 0 share, 1 notification, 2 file, 3 consent. Inserting an image
        /// earlier shifts every later index.
        /// </summary>
        private ImageList _imageList16 = null;
        private ImageList imageList16 {
            get {
                if (_imageList16 == null) {
                    _imageList16 = new ImageList();
                    _imageList16.ColorDepth = ColorDepth.Depth32Bit;
                    _imageList16.ImageSize = new Size(16, 16);
                    _imageList16.Images.Add(AddinSettings.Share16);
                    _imageList16.Images.Add(AddinSettings.Notification16);
                    _imageList16.Images.Add(AddinSettings.File16);
                    _imageList16.Images.Add(AddinSettings.Consent16);
                }
                return _imageList16;
            }
        }

        /// <summary>
        /// Order matters here. InitializeComponent must run before ApplyLanguage, because
        /// ApplyLanguage writes captions onto fields that are null until the designer code has
        /// created them.
        /// </summary>
        public AddinModule() :
            base() {
            System.Windows.Forms.Application.EnableVisualStyles();
            InitializeComponent();
            ApplyLanguage();
            rmLanguage.Visible = true;
        }

        #region Private properties
        /// <summary>
        /// Maps an explorer window handle to the EntryID of the first selected item seen in the
        /// last notified selection, or an empty string when that selection was empty. The count
        /// beside it is a single value shared by all explorers and holds whatever the most recent
        /// processed selection had.
        /// </summary>
        Dictionary<IntPtr, string> lastSelectedItems = null;
        int lastSelectedItemsCount = 0;
        #endregion

        /// <summary>
        /// Copies text from the strings resource class onto each ribbon and command-bar control, so
        /// the visible language is whatever strings yields at call time. The inspector and inline
        /// groups reuse the folder-name and share captions rather than having texts of their own.
        /// </summary>
        public void ApplyLanguage() {
            rmExplorer.Caption = strings.ButtonNewWithEvtenix;
            rbNewShare.Caption = strings.ButtonShare;
            rbNewServe.Caption = strings.ButtonServe;
            rbNewFile.Caption = strings.ButtonFile;
            rbNewConsent.Caption = strings.ButtonConsent;

            rgInspector.Caption = strings.EvtenixFolderName;
            rbProcessInspector.Caption = strings.ButtonShare;

            rgInline.Caption = strings.EvtenixFolderName;
            rbProcessInline.Caption = strings.ButtonShare;

            rbLogout.Caption = strings.ButtonLogout;

            rmLanguage.Caption = strings.ButtonLanguage;
            rcheckEnglish.Caption = strings.ButtonEnglish;
            rcheckFrench.Caption = strings.ButtonFrench;
            rbSaveLog.Caption = strings.ButtonSaveLog;

            rbAttach.Caption = strings.ButtonAttach;

            rbLargeShare.Caption = strings.ButtonLargeShare;
            rbSupport.Caption = strings.ButtonSupport;
            rbUpdate.Caption = strings.ButtonUpdate;

            aboutButton.Caption = strings.About;

            commandBarEvtenix.Caption = strings.ButtonNewWithEvtenix;
            commandBarButtonShare.Caption = strings.ButtonShare;
            commandBarButtonServe.Caption = strings.ButtonServe;
            commandBarButtonFile.Caption = strings.ButtonFile;
            commandBarButtonConsent.Caption = strings.ButtonConsent;
            commandBarButtonLogout.Caption = strings.ButtonLogout;
            commandBarButtonSaveLog.Caption = strings.ButtonSaveLog;
            commandBarButtonLargeShare.Caption = strings.ButtonLargeShare;
        }

        #region ADXAddinModule overridden methods

        /// <summary>
        /// Creates the container on demand so the framework is never handed null, even if it asks
        /// before InitializeComponent has run.
        /// </summary>
        public override System.ComponentModel.IContainer GetContainer() {
            if (components == null) {
                components = new System.ComponentModel.Container();
            }
            return components;
        }
        /// <summary>
        /// COM registration entry point, run when the assembly is registered for COM. It hands the
        /// type to Add-in Express so the add-in is registered with the host.
        /// </summary>
        [ComRegisterFunction()]
        public static void AddinRegister(Type t) {
            ADXAddinModule.ADXRegister(t);
            return;
        }

        [ComUnregisterFunction()]
        public static void AddinUnregister(Type t) {
            ADXAddinModule.ADXUnregister(t);
            return;
        }

        public override void UninstallControls() {
            base.UninstallControls();
            return;
        }

        #endregion

        /// <summary>
        ///   Add-in Express Add-in Module Current Instance
        /// </summary>
        public static new AddinModule CurrentInstance {
            // The "as" cast yields null when the framework's current instance is not this type, so
            // callers must be prepared for null.
            get {
                return ADXAddinModule.CurrentInstance as AddinModule;
            }
        }

        public Microsoft.Office.Interop.Outlook._Application OutlookApp {
            get {
                // Null when the host application is not Outlook's _Application.
                return this.HostApplication as Microsoft.Office.Interop.Outlook._Application;
            }
        }

        public bool Login() {
            return AddinManager.CheckLogin();
        }

        /// <summary>
        /// Logs the framework error through AddinManager and sets Handled, so Add-in Express treats
        /// it as dealt with rather than applying its own error handling.
        /// </summary>
        private void onError(ADXErrorEventArgs e) {
            AddinManager.Log.AddException("AddinModule.onError", e.ADXError);
            e.Handled = true;
        }

        /// <summary>
        /// Runs before the UI is shown. Hosts newer than major version 12 have a ribbon, so the
        /// classic explorer menu is kept out of the ribbon there. The file and large-share entries
        /// are hidden in both UIs on every start, overriding their designer defaults.
        /// </summary>
        private void onAddinInitialize(object sender, EventArgs e) {
            if (base.HostMajorVersion > 12) {
                explorerMainMenu.UseForRibbon = false;
            }
            rbNewFile.Visible = false;
            commandBarButtonFile.Visible = false;
            rbLargeShare.Visible = false;
            commandBarButtonLargeShare.Visible = false;
        }

        /// <summary>
        /// Passes the built-in group id GroupMailNew together with "New" to MSOUtils.GetLabel for
        /// the group caption. The attach glyph is requested at a DPI-scaled 32 pixels. Command-bar
        /// image indexes refer to imageList16, and large share reuses index 0. AddinManager.Init
        /// comes last, after the controls it may touch are fully set up.
        /// </summary>
        private void onAddinStartupComplete(object sender, EventArgs e) {
            rgExplorer.Caption = MSOUtils.GetLabel("GroupMailNew", "New");
            rmExplorer.Glyph = AddinSettings.Logo32;
            rbNewShare.Glyph = AddinSettings.Share16;
            rbNewServe.Glyph = AddinSettings.Notification16;
            rbNewFile.Glyph = AddinSettings.File16;
            rbAttach.Glyph = MSOUtils.GetImage("AttachFile", DPIUtils.GetSize(32));
            rbLargeShare.Glyph = AddinSettings.Share16;
            rbNewConsent.Glyph = AddinSettings.Consent16;

            commandBarButtonShare.ImageList = imageList16;
            commandBarButtonShare.Image = 0;

            commandBarButtonLargeShare.ImageList = imageList16;
            commandBarButtonLargeShare.Image = 0;

            commandBarButtonServe.ImageList = imageList16;
            commandBarButtonServe.Image = 1;

            commandBarButtonFile.ImageList = imageList16;
            commandBarButtonFile.Image = 2;

            commandBarButtonConsent.ImageList = imageList16;
            commandBarButtonConsent.Image = 3;

            AddinManager.Init();
        }

        /// <summary>
        /// AddinManager.Dispose is wired to both begin-shutdown and Quit, so it can run twice in
        /// one session and must cope with a second call.
        /// </summary>
        private void onBeginShutdown(object sender, EventArgs e) {
            AddinManager.Dispose();
        }

        private void onQuit(object sender, EventArgs e) {
            AddinManager.Dispose();
        }

        /// <summary>
        /// Dispatches on the identity of the sending control. Both process buttons, in the
        /// inspector and inline, call the same method. The two language checkboxes act as a radio
        /// pair. Example: English is pressed and the user clicks it, so Pressed reads false and is
        /// set back to true, and nothing else happens. The user then clicks French, so French reads
        /// true, English is cleared and AddinManager.ApplyLanguage("fr") runs.
        /// </summary>
        private void ribbonButtonClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed) {
            if (sender == rbNewServe) {
                AddinManager.NewItem(MailItemStatus.Serve);
            } else if (sender == rbNewShare) {
                AddinManager.NewItem(MailItemStatus.Share);
            } else if (sender == rbLargeShare) {
                AddinManager.NewItem(MailItemStatus.LargeShare);
            } else if (sender == rbNewFile) {
                AddinManager.NewItem(MailItemStatus.File);
            } else if (sender == rbNewConsent) {
                AddinManager.NewItem(MailItemStatus.Consent);
            } else if (sender == rbProcessInspector) {
                AddinManager.ProcessCurrentItem();
            } else if (sender == rbProcessInline) {
                AddinManager.ProcessCurrentItem();
            } else if (sender == rbLogout) {
                AddinManager.Logout();
            } else if (sender == rbSupport) {
                AddinManager.OpenSupportCenter();
            } else if (sender == aboutButton) {
                AddinManager.OpenAboutBox();
            } else if (sender == rcheckEnglish) {
                if (rcheckEnglish.Pressed == false) {
                    rcheckEnglish.Pressed = true;
                } else {
                    rcheckFrench.Pressed = false;
                    AddinManager.ApplyLanguage("en");
                }
            } else if (sender == rcheckFrench) {
                if (rcheckFrench.Pressed == false) {
                    rcheckFrench.Pressed = true;
                } else {
                    rcheckEnglish.Pressed = false;
                    AddinManager.ApplyLanguage("fr");
                }
            } else if (sender == rbSaveLog) {
                AddinManager.Log.ShowLastFile();
            } else if (sender == rbAttach) {
                AddinManager.AttachFile();
            } else if (sender == rbUpdate) {
                Updater.UpdateAsync();
            }
        }

        /// <summary>
        /// Classic-menu counterpart of ribbonButtonClicked. Only new-item, logout and save-log
        /// commands exist here; there is no language, update, support, about or attach command.
        /// </summary>
        private void onCommandBarButtonClick(object sender) {
            if (sender == commandBarButtonServe) {
                AddinManager.NewItem(MailItemStatus.Serve);
            } else if (sender == commandBarButtonShare) {
                AddinManager.NewItem(MailItemStatus.Share);
            } else if (sender == commandBarButtonLargeShare) {
                AddinManager.NewItem(MailItemStatus.LargeShare);
            } else if (sender == commandBarButtonFile) {
                AddinManager.NewItem(MailItemStatus.File);
            } else if (sender == commandBarButtonConsent) {
                AddinManager.NewItem(MailItemStatus.Consent);
            } else if (sender == commandBarButtonLogout) {
                AddinManager.Logout();
            } else if (sender == commandBarButtonSaveLog) {
                AddinManager.Log.ShowLastFile();
            }
        }

        /// <summary>
        /// Items in any of the five add-in statuses are never sent by Outlook. The send is
        /// cancelled and message 1035 is posted instead, and this module's OnSendMessage handler
        /// forwards posted messages to AddinManager.OnMessage, so the work happens after this event
        /// returns. Any other non-None status is blocked only once OutlookUtils reports the item as
        /// already processed. Items with status None pass through untouched.
        /// </summary>
        private void onItemSend(object sender, ADXOlItemSendEventArgs e) {
            MailItemStatus action = OutlookUtils.GetItemStatus(e.Item);
            if (action == MailItemStatus.File || action == MailItemStatus.Share || action == MailItemStatus.LargeShare || action == MailItemStatus.Serve || action == MailItemStatus.Consent) {
                e.Cancel = true;
                Utils.CurrentModule.SendMessage(1035);
            } else if (action != MailItemStatus.None && OutlookUtils.IsAlreadyProcessed(e.Item)) {
                Messages.ShowInformation(strings.WarningAlreadyProcessed);
                e.Cancel = true;
            }
        }

        private void onExplorerSelectionChange(object sender, object explorer) {
            this.processSelection(explorer);
        }

        /// <summary>
        /// Collapses repeated selection events into one AddinManager.SelectionChanged call.
        /// Example: the user selects A in explorer H, which is unknown, so it is notified and H→A
        /// with count 1 is stored. Clicking A again matches both and returns early. Ctrl-clicking B
        /// raises the count to 2, so it is notified again. An empty selection is always notified
        /// with nulls and stored as an empty string. Exceptions are logged, not rethrown.
        /// </summary>
        private void processSelection(object explorer) {
            Selection selection = null;
            Object item = null;
            string entryID = string.Empty;

            try {
                if (explorer != null) {
                    IntPtr explorerHWND = GetOutlookWindowHandle(explorer);
                    selection = (explorer as Explorer).Selection;

                    if (lastSelectedItems == null) {
                        lastSelectedItems = new Dictionary<IntPtr, string>();
                    }

                    if (selection != null && selection.Count > 0) {
                        item = selection[1];
                        // Reads EntryID by late binding, so any Outlook item type in the selection
                        // works without casting to a specific interface.
                        entryID = item.GetType().InvokeMember("EntryID", BindingFlags.GetProperty, null, item, new object[] { }).ToString();

                        if (lastSelectedItems.ContainsKey(explorerHWND)) {
                            // The comparison uses the shared count, so a count recorded in a
                            // different explorer can force a notification here.
                            if (string.Compare(lastSelectedItems[explorerHWND], entryID) == 0 && lastSelectedItemsCount == selection.Count) {
                                return;
                            }
                        }
                        AddinManager.SelectionChanged(explorer as Microsoft.Office.Interop.Outlook.Explorer, selection, item);
                    } else {
                        if (lastSelectedItems.ContainsKey(explorerHWND) && string.IsNullOrEmpty(lastSelectedItems[explorerHWND])) {
                            AddinManager.SelectionChanged(explorer as Microsoft.Office.Interop.Outlook.Explorer, null, null);
                            return;
                        }

                        AddinManager.SelectionChanged(explorer as Microsoft.Office.Interop.Outlook.Explorer, null, null);
                    }

                    // Reached only when SelectionChanged was called for a non-empty selection, or
                    // an empty selection whose key was unknown or held a non-empty ID.
                    if (lastSelectedItems.ContainsKey(explorerHWND)) {
                        lastSelectedItems[explorerHWND] = entryID;
                    } else {
                        lastSelectedItems.Add(explorerHWND, entryID);
                    }

                    lastSelectedItemsCount = (selection == null) ? 0 : selection.Count;
                }
            } catch (System.Exception ex) {
                AddinManager.Log.AddException("AddinModule.enableButtons ex : ", ex);
            } finally {
                // Runs on the early returns too, so the Selection and item COM references are
                // released on every path out.
                if (selection != null) {
                    Marshal.ReleaseComObject(selection);
                }

                selection = null;
                if (item != null) {
                    Marshal.ReleaseComObject(item);
                }
                item = null;
            }
        }

        private void onExplorerFolderSwitch(object sender, object explorer) {
        }

        /// <summary>
        /// Receives the messages posted by SendMessage, including the 1035 from onItemSend, and
        /// passes all of them on unfiltered.
        /// </summary>
        private void onSendMessage(object sender, ADXSendMessageEventArgs e) {
            AddinManager.OnMessage(e.Message, e.WParam, e.LParam);
        }

        /// <summary>
        /// Unlike onInspectorActivate, a None status leaves the inspector ribbon as it is instead
        /// of resetting it.
        /// </summary>
        private void onNewInspector(object inspectorObj) {
            if (inspectorObj == null) return;

            MailItemStatus action = OutlookUtils.GetCurrentItemStatus(null, inspectorObj as Microsoft.Office.Interop.Outlook.Inspector);
            if (action != MailItemStatus.None) {
                AddinManager.UpdateRibbonInspector(action);
            }
        }

        /// <summary>
        /// Anything that is not an Outlook Inspector resets the ribbon to the None state. Errors
        /// from reading the item status are logged and swallowed.
        /// </summary>
        private void onInspectorActivate(object sender, object inspector, string folderName) {
            if (inspector == null) return;
            try {
                if (!(inspector is Microsoft.Office.Interop.Outlook.Inspector)) {
                    AddinManager.UpdateRibbonInspector(MailItemStatus.None);
                    return;
                }
                MailItemStatus action = OutlookUtils.GetCurrentItemStatus(null, inspector as Microsoft.Office.Interop.Outlook.Inspector);
                AddinManager.UpdateRibbonInspector(action);
            } catch (System.Exception ex) {
                AddinManager.Log.AddException("AddinModule.onInspectorActivate", ex);
            }
        }

        /// <summary>
        /// Disposing the container also disposes every control and event component created in
        /// InitializeComponent, since each was constructed with this container.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated setup. Each component is created into the shared container, then
        /// configured, then wired to the handlers above. EvtenixForm is attached to inspectors of
        /// the IPM.Note.Evtenix.Item and IPM.Note.Evtenix.File message classes and to the explorer
        /// layout. The built-in GroupMailNew is hidden, and rgExplorer, inserted before it,
        /// re-hosts the built-in NewItem and MailNewItemMenu controls beside the add-in menu.
        /// English starts pressed, and logout starts hidden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            this.adxOlFormsManager = new AddinExpress.OL.ADXOlFormsManager(this.components);
            this.olFormInspectorItem = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.olFormReadingPaneItem = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.olFormInspectorFileItem = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.ribbonTabExplorer = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.rgExplorer = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.rbBINewMail = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.rbBINewMenu = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.rmExplorer = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.rbNewShare = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.rbLargeShare = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.rbNewServe = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.rbNewFile = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.rbNewConsent = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.rmSeparator = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.rmLanguage = new AddinExpress.MSO.ADXRibbonMenu(this.components);
            this.rcheckEnglish = new AddinExpress.MSO.ADXRibbonCheckBox(this.components);
            this.rcheckFrench = new AddinExpress.MSO.ADXRibbonCheckBox(this.components);
            this.rbLogout = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.mSeparator2 = new AddinExpress.MSO.ADXRibbonMenuSeparator(this.components);
            this.rbUpdate = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.rbSaveLog = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.rbSupport = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.aboutButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.rgMailNew = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxOutlookAppEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
            this.ribbonTabInspector = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.rgInspector = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.rbProcessInspector = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.rbAttach = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.ribbonTabInline = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.rgInline = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.rbProcessInline = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.explorerMainMenu = new AddinExpress.MSO.ADXOlExplorerMainMenu(this.components);
            this.commandBarEvtenix = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this.commandBarButtonShare = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.commandBarButtonServe = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.commandBarButtonFile = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.commandBarButtonLargeShare = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.commandBarButtonConsent = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.commandBarButtonLogout = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.commandBarButtonSaveLog = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            // 
            // adxOlFormsManager
            // 
            this.adxOlFormsManager.Items.Add(this.olFormInspectorItem);
            this.adxOlFormsManager.Items.Add(this.olFormReadingPaneItem);
            this.adxOlFormsManager.Items.Add(this.olFormInspectorFileItem);
            this.adxOlFormsManager.ADXNewInspector += new AddinExpress.OL.ADXOlFormsManager.NewInspector_EventHandler(this.onNewInspector);
            this.adxOlFormsManager.SetOwner(this);
            // 
            // olFormInspectorItem
            // 
            this.olFormInspectorItem.FormClassName = "DallaZa.EvtenixForm";
            this.olFormInspectorItem.InspectorLayout = ((AddinExpress.OL.ADXOlInspectorLayout)(1));
            this.olFormInspectorItem.InspectorMessageClass = "IPM.Note.Evtenix.Item";
            this.olFormInspectorItem.IsHiddenStateAllowed = false;
            this.olFormInspectorItem.IsMinimizedStateAllowed = false;
            this.olFormInspectorItem.RegionBorder = ((AddinExpress.OL.ADXRegionBorderStyle)(0));
            this.olFormInspectorItem.Splitter = ((AddinExpress.OL.ADXOlSplitterBehavior)(0));
            // 
            // olFormReadingPaneItem
            // 
            this.olFormReadingPaneItem.ExplorerItemTypes = ((AddinExpress.OL.ADXOlExplorerItemTypes)(1));
            this.olFormReadingPaneItem.ExplorerLayout = ((AddinExpress.OL.ADXOlExplorerLayout)(10));
            this.olFormReadingPaneItem.FormClassName = "DallaZa.EvtenixForm";
            this.olFormReadingPaneItem.IsHiddenStateAllowed = false;
            this.olFormReadingPaneItem.IsMinimizedStateAllowed = false;
            this.olFormReadingPaneItem.RegionBorder = ((AddinExpress.OL.ADXRegionBorderStyle)(0));
            this.olFormReadingPaneItem.Splitter = ((AddinExpress.OL.ADXOlSplitterBehavior)(0));
            // 
            // olFormInspectorFileItem
            // 
            this.olFormInspectorFileItem.FormClassName = "DallaZa.EvtenixForm";
            this.olFormInspectorFileItem.InspectorLayout = ((AddinExpress.OL.ADXOlInspectorLayout)(104));
            this.olFormInspectorFileItem.InspectorMessageClass = "IPM.Note.Evtenix.File";
            this.olFormInspectorFileItem.IsHiddenStateAllowed = false;
            this.olFormInspectorFileItem.IsMinimizedStateAllowed = false;
            this.olFormInspectorFileItem.RegionBorder = ((AddinExpress.OL.ADXRegionBorderStyle)(0));
            this.olFormInspectorFileItem.Splitter = ((AddinExpress.OL.ADXOlSplitterBehavior)(0));
            // 
            // ribbonTabExplorer
            // 
            this.ribbonTabExplorer.Controls.Add(this.rgExplorer);
            this.ribbonTabExplorer.Controls.Add(this.rgMailNew);
            this.ribbonTabExplorer.Id = "adxRibbonTab_afd3801201fe4d9cb7d5803a9dca0f7c";
            this.ribbonTabExplorer.IdMso = "TabMail";
            this.ribbonTabExplorer.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // rgExplorer
            // 
            this.rgExplorer.Controls.Add(this.rbBINewMail);
            this.rgExplorer.Controls.Add(this.rbBINewMenu);
            this.rgExplorer.Controls.Add(this.rmExplorer);
            this.rgExplorer.Id = "adxRibbonGroup_ae6fdcfdf12049f88ced787dd7b2acb4";
            this.rgExplorer.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rgExplorer.InsertBeforeIdMso = "GroupMailNew";
            this.rgExplorer.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // rbBINewMail
            // 
            this.rbBINewMail.Id = "adxRibbonButton_496ebd9318de451f9f583b5ba846882c";
            this.rbBINewMail.IdMso = "NewItem";
            this.rbBINewMail.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbBINewMail.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rbBINewMail.Size = ((AddinExpress.MSO.ADXRibbonXControlSize)(AddinExpress.MSO.ADXRibbonXControlSize.RibbonControlSizeLarge));
            // 
            // rbBINewMenu
            // 
            this.rbBINewMenu.Id = "adxRibbonMenu_f15f4097b91449efa8225e8ee49717ea";
            this.rbBINewMenu.IdMso = "MailNewItemMenu";
            this.rbBINewMenu.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbBINewMenu.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rbBINewMenu.Size = ((AddinExpress.MSO.ADXRibbonXControlSize)(AddinExpress.MSO.ADXRibbonXControlSize.RibbonControlSizeLarge));
            // 
            // rmExplorer
            // 
            resources.ApplyResources(this.rmExplorer, "rmExplorer");
            this.rmExplorer.Controls.Add(this.rbNewShare);
            this.rmExplorer.Controls.Add(this.rbLargeShare);
            this.rmExplorer.Controls.Add(this.rbNewServe);
            this.rmExplorer.Controls.Add(this.rbNewFile);
            this.rmExplorer.Controls.Add(this.rbNewConsent);
            this.rmExplorer.Controls.Add(this.rmSeparator);
            this.rmExplorer.Controls.Add(this.rmLanguage);
            this.rmExplorer.Controls.Add(this.rbLogout);
            this.rmExplorer.Controls.Add(this.mSeparator2);
            this.rmExplorer.Controls.Add(this.rbUpdate);
            this.rmExplorer.Controls.Add(this.rbSaveLog);
            this.rmExplorer.Controls.Add(this.rbSupport);
            this.rmExplorer.Controls.Add(this.aboutButton);
            this.rmExplorer.Glyph = global::DallaZa.Properties.Resources.pronotif32X32;
            this.rmExplorer.Id = "adxRibbonMenu_7154399c69984ce6a3c86e0ccb5caa3c";
            this.rmExplorer.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rmExplorer.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rmExplorer.Size = ((AddinExpress.MSO.ADXRibbonXControlSize)(AddinExpress.MSO.ADXRibbonXControlSize.RibbonControlSizeLarge));
            // 
            // rbNewShare
            // 
            resources.ApplyResources(this.rbNewShare, "rbNewShare");
            this.rbNewShare.Glyph = global::DallaZa.Properties.Resources.share_16x16;
            this.rbNewShare.Id = "adxRibbonButton_2b0047f3694b4630b54ea039ca4e85ec";
            this.rbNewShare.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbNewShare.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rbNewShare.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);
            // 
            // rbLargeShare
            // 
            resources.ApplyResources(this.rbLargeShare, "rbLargeShare");
            this.rbLargeShare.Glyph = global::DallaZa.Properties.Resources.share_16x16;
            this.rbLargeShare.Id = "adxRibbonButton_7ac0236915284bf2a9d2db8d9cb8fecc";
            this.rbLargeShare.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbLargeShare.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rbLargeShare.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);
            // 
            // rbNewServe
            // 
            resources.ApplyResources(this.rbNewServe, "rbNewServe");
            this.rbNewServe.Glyph = global::DallaZa.Properties.Resources.serve_16x16;
            this.rbNewServe.Id = "adxRibbonButton_55daad01889549bb895f8357bb4f8c3d";
            this.rbNewServe.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbNewServe.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rbNewServe.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);
            // 
            // rbNewFile
            // 
            resources.ApplyResources(this.rbNewFile, "rbNewFile");
            this.rbNewFile.Glyph = global::DallaZa.Properties.Resources.file_16x16;
            this.rbNewFile.Id = "adxRibbonButton_7151bb3436314c8581a8349a3ab9a388";
            this.rbNewFile.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbNewFile.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rbNewFile.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);
            // 
            // rbNewConsent
            // 
            resources.ApplyResources(this.rbNewConsent, "rbNewConsent");
            this.rbNewConsent.Id = "adxRibbonButton_5d3f2c5938f448379b8ea9a85b83fd5f";
            this.rbNewConsent.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbNewConsent.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rbNewConsent.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);
            // 
            // rmSeparator
            // 
            this.rmSeparator.Id = "adxRibbonMenuSeparator_bbb552e6163b4ee5a91c3660f9f6bfff";
            this.rmSeparator.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // rmLanguage
            // 
            resources.ApplyResources(this.rmLanguage, "rmLanguage");
            this.rmLanguage.Controls.Add(this.rcheckEnglish);
            this.rmLanguage.Controls.Add(this.rcheckFrench);
            this.rmLanguage.Id = "adxRibbonMenu_2da1372b365740faa3725d5d2c7959fb";
            this.rmLanguage.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rmLanguage.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // rcheckEnglish
            // 
            resources.ApplyResources(this.rcheckEnglish, "rcheckEnglish");
            this.rcheckEnglish.Id = "adxRibbonCheckBox_96ce9cb210c94a4f9006166d0aae44b1";
            this.rcheckEnglish.Pressed = true;
            this.rcheckEnglish.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rcheckEnglish.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);
            // 
            // rcheckFrench
            // 
            resources.ApplyResources(this.rcheckFrench, "rcheckFrench");
            this.rcheckFrench.Id = "adxRibbonCheckBox_7856fcec782f41de86cbc01f479492bb";
            this.rcheckFrench.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rcheckFrench.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);

            // 
            // rbLogout
            // 
            resources.ApplyResources(this.rbLogout, "rbLogout");
            this.rbLogout.Id = "adxRibbonButton_251b01e3e26d4ce4848ecf62fb170fe3";
            this.rbLogout.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbLogout.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rbLogout.Visible = false;
            this.rbLogout.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);
            // 
            // mSeparator2
            // 
            this.mSeparator2.Id = "adxRibbonMenuSeparator_51bb1a9e859641d8924013918987dbcd";
            this.mSeparator2.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;

            // 
            // rbUpdate
            // 
            resources.ApplyResources(this.rbUpdate, "rbUpdate");
            this.rbUpdate.Id = "adxRibbonButton_b79895fd7cf64434a6c7ecaf22961f9f";
            this.rbUpdate.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbUpdate.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rbUpdate.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);
            // 
            // rbSaveLog
            // 
            resources.ApplyResources(this.rbSaveLog, "rbSaveLog");
            this.rbSaveLog.Id = "adxRibbonButton_6234a63fb68b456da721cb551d93ffd5";
            this.rbSaveLog.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbSaveLog.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rbSaveLog.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);
            // 
            // rbSupport
            // 
            resources.ApplyResources(this.rbSupport, "rbSupport");
            this.rbSupport.Id = "adxRibbonButton_aead21b146cf45fa825ab71d4a756c21";
            this.rbSupport.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbSupport.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rbSupport.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);
            // 
            // aboutButton
            // 
            resources.ApplyResources(this.aboutButton, "aboutButton");
            this.aboutButton.Id = "adxRibbonButton_a413521cc08c4cc89adcd25778b44d62";
            this.aboutButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.aboutButton.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.aboutButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);

            // 
            // rgMailNew
            // 
            this.rgMailNew.Id = "adxRibbonGroup_73c8cbbd58994f2ba6e01e6f6a808271";
            this.rgMailNew.IdMso = "GroupMailNew";
            this.rgMailNew.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rgMailNew.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rgMailNew.Visible = false;
            // 
            // adxOutlookAppEvents
            // 
            this.adxOutlookAppEvents.ItemSend += new AddinExpress.MSO.ADXOlItemSend_EventHandler(this.onItemSend);
            this.adxOutlookAppEvents.Quit += new System.EventHandler(this.onQuit);
            this.adxOutlookAppEvents.InspectorActivate += new AddinExpress.MSO.ADXOlInspector_EventHandler(this.onInspectorActivate);
            this.adxOutlookAppEvents.ExplorerFolderSwitch += new AddinExpress.MSO.ADXOlExplorer_EventHandler(this.onExplorerFolderSwitch);
            this.adxOutlookAppEvents.ExplorerSelectionChange += new AddinExpress.MSO.ADXOlExplorer_EventHandler(this.onExplorerSelectionChange);
            // 
            // ribbonTabInspector
            // 
            this.ribbonTabInspector.Controls.Add(this.rgInspector);
            this.ribbonTabInspector.Id = "adxRibbonTab_6829d23dc37641b5adee4b699a64acd9";
            this.ribbonTabInspector.IdMso = "TabNewMailMessage";
            this.ribbonTabInspector.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            // 
            // rgInspector
            // 
            resources.ApplyResources(this.rgInspector, "rgInspector");
            this.rgInspector.Controls.Add(this.rbProcessInspector);
            this.rgInspector.Controls.Add(this.rbAttach);
            this.rgInspector.Id = "adxRibbonGroup_244887be94b342eca0fbfebd75626121";
            this.rgInspector.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rgInspector.InsertBeforeIdMso = "GroupClipboard";
            this.rgInspector.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            // 
            // rbProcessInspector
            // 
            resources.ApplyResources(this.rbProcessInspector, "rbProcessInspector");
            this.rbProcessInspector.Glyph = global::DallaZa.Properties.Resources.pronotif_32X321;
            this.rbProcessInspector.Id = "adxRibbonButton_02c5a3e3850b4dcb99636e45e59d19fa";
            this.rbProcessInspector.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbProcessInspector.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.rbProcessInspector.Size = ((AddinExpress.MSO.ADXRibbonXControlSize)(AddinExpress.MSO.ADXRibbonXControlSize.RibbonControlSizeLarge));
            this.rbProcessInspector.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);
            // 
            // rbAttach
            // 
            resources.ApplyResources(this.rbAttach, "rbAttach");
            this.rbAttach.Id = "adxRibbonButton_3dc2090d9eee480dace19968e55800d0";
            this.rbAttach.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbAttach.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.rbAttach.Size = ((AddinExpress.MSO.ADXRibbonXControlSize)(AddinExpress.MSO.ADXRibbonXControlSize.RibbonControlSizeLarge));
            this.rbAttach.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);
            // 
            // ribbonTabInline
            // 
            this.ribbonTabInline.Context = "Outlook.TabComposeTools";
            this.ribbonTabInline.Controls.Add(this.rgInline);
            this.ribbonTabInline.Id = "adxRibbonTab_0e64be85aca14bafaedd03cec314685f";
            this.ribbonTabInline.IdMso = "TabMessage";
            this.ribbonTabInline.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // rgInline
            // 
            resources.ApplyResources(this.rgInline, "rgInline");
            this.rgInline.Controls.Add(this.rbProcessInline);
            this.rgInline.Id = "adxRibbonGroup_28a822e14c564d63a1e08fa7688688c1";
            this.rgInline.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rgInline.InsertBeforeIdMso = "GroupClipboard";
            this.rgInline.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // rbProcessInline
            // 
            resources.ApplyResources(this.rbProcessInline, "rbProcessInline");
            this.rbProcessInline.Glyph = global::DallaZa.Properties.Resources.file_32x32;
            this.rbProcessInline.Id = "adxRibbonButton_e03f0e1ad1ff484baee3f66efd719973";
            this.rbProcessInline.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.rbProcessInline.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.rbProcessInline.Size = ((AddinExpress.MSO.ADXRibbonXControlSize)(AddinExpress.MSO.ADXRibbonXControlSize.RibbonControlSizeLarge));
            this.rbProcessInline.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.ribbonButtonClicked);
            // 
            // explorerMainMenu
            // 
            resources.ApplyResources(this.explorerMainMenu, "explorerMainMenu");
            this.explorerMainMenu.CommandBarTag = "1a2e1033-dccf-4e1c-b4c5-60a38c011a6e";
            this.explorerMainMenu.Controls.Add(this.commandBarEvtenix);
            this.explorerMainMenu.Temporary = true;
            this.explorerMainMenu.UpdateCounter = 10;
            this.explorerMainMenu.UseForRibbon = true;
            // 
            // commandBarEvtenix
            // 
            resources.ApplyResources(this.commandBarEvtenix, "commandBarEvtenix");
            this.commandBarEvtenix.Controls.Add(this.commandBarButtonShare);
            this.commandBarEvtenix.Controls.Add(this.commandBarButtonServe);
            this.commandBarEvtenix.Controls.Add(this.commandBarButtonFile);
            this.commandBarEvtenix.Controls.Add(this.commandBarButtonLargeShare);
            this.commandBarEvtenix.Controls.Add(this.commandBarButtonConsent);
            this.commandBarEvtenix.Controls.Add(this.commandBarButtonLogout);
            this.commandBarEvtenix.Controls.Add(this.commandBarButtonSaveLog);
            this.commandBarEvtenix.ControlTag = "d0493768-197a-48e8-baa9-0c44dde952b6";
            this.commandBarEvtenix.Temporary = true;
            this.commandBarEvtenix.UpdateCounter = 5;
            // 
            // commandBarButtonShare
            // 
            resources.ApplyResources(this.commandBarButtonShare, "commandBarButtonShare");
            this.commandBarButtonShare.ControlTag = "cfe988bc-8abf-41a6-b03b-9079b18d1118";
            this.commandBarButtonShare.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.commandBarButtonShare.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
            this.commandBarButtonShare.Temporary = true;
            this.commandBarButtonShare.UpdateCounter = 9;
            this.commandBarButtonShare.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.onCommandBarButtonClick);
            // 
            // commandBarButtonServe
            // 
            resources.ApplyResources(this.commandBarButtonServe, "commandBarButtonServe");
            this.commandBarButtonServe.ControlTag = "608601db-60d3-48a5-bd75-630c25b40c55";
            this.commandBarButtonServe.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.commandBarButtonServe.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
            this.commandBarButtonServe.Temporary = true;
            this.commandBarButtonServe.UpdateCounter = 9;
            this.commandBarButtonServe.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.onCommandBarButtonClick);
            // 
            // commandBarButtonFile
            // 
            resources.ApplyResources(this.commandBarButtonFile, "commandBarButtonFile");
            this.commandBarButtonFile.ControlTag = "0822d935-a3a0-431a-9745-9373f7a37f46";
            this.commandBarButtonFile.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.commandBarButtonFile.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
            this.commandBarButtonFile.Temporary = true;
            this.commandBarButtonFile.UpdateCounter = 9;
            this.commandBarButtonFile.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.onCommandBarButtonClick);
            // 
            // commandBarButtonLargeShare
            // 
            resources.ApplyResources(this.commandBarButtonLargeShare, "commandBarButtonLargeShare");
            this.commandBarButtonLargeShare.ControlTag = "b585e8cc-9cd2-4e6a-94ae-7c2b72c6d1ab";
            this.commandBarButtonLargeShare.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.commandBarButtonLargeShare.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
            this.commandBarButtonLargeShare.Temporary = true;
            this.commandBarButtonLargeShare.UpdateCounter = 9;
            this.commandBarButtonLargeShare.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.onCommandBarButtonClick);
            // 
            // commandBarButtonConsent
            // 
            resources.ApplyResources(this.commandBarButtonConsent, "commandBarButtonConsent");
            this.commandBarButtonConsent.ControlTag = "79b7c904-affc-4822-96bf-5ca3addf190e";
            this.commandBarButtonConsent.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.commandBarButtonConsent.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
            this.commandBarButtonConsent.Temporary = true;
            this.commandBarButtonConsent.UpdateCounter = 9;
            this.commandBarButtonConsent.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.onCommandBarButtonClick);
            // 
            // commandBarButtonLogout
            // 
            this.commandBarButtonLogout.BeginGroup = true;
            resources.ApplyResources(this.commandBarButtonLogout, "commandBarButtonLogout");
            this.commandBarButtonLogout.ControlTag = "c5f924d8-1516-4b0f-86c6-0b188c60afbd";
            this.commandBarButtonLogout.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.commandBarButtonLogout.Temporary = true;
            this.commandBarButtonLogout.UpdateCounter = 11;
            this.commandBarButtonLogout.Visible = false;
            this.commandBarButtonLogout.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.onCommandBarButtonClick);
            // 
            // commandBarButtonSaveLog
            // 
            resources.ApplyResources(this.commandBarButtonSaveLog, "commandBarButtonSaveLog");
            this.commandBarButtonSaveLog.ControlTag = "debd7ad5-c806-4f49-a33d-5510e13e2553";
            this.commandBarButtonSaveLog.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.commandBarButtonSaveLog.Temporary = true;
            this.commandBarButtonSaveLog.UpdateCounter = 10;
            this.commandBarButtonSaveLog.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.onCommandBarButtonClick);
            // 
            // AddinModule
            // 
            resources.ApplyResources(this, "$this");
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.onAddinInitialize);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.onAddinStartupComplete);
            this.AddinBeginShutdown += new AddinExpress.MSO.ADXEvents_EventHandler(this.onBeginShutdown);
            this.OnError += new AddinExpress.MSO.ADXError_EventHandler(this.onError);
            this.OnSendMessage += new AddinExpress.MSO.ADXSendMessage_EventHandler(this.onSendMessage);

        }

        #region ADX added members
        /// <summary>
        /// Owns every designer component, and Dispose releases them together through it.
        /// </summary>
        System.ComponentModel.IContainer components;
        #region ADX Add-in modules and Designer
        /// <summary>
        /// Source of the ItemSend, Quit, InspectorActivate, folder-switch and selection-change
        /// events handled in this class.
        /// </summary>
        private AddinExpress.MSO.ADXOutlookAppEvents adxOutlookAppEvents;
        public AddinExpress.OL.ADXOlFormsCollectionItem olFormReadingPaneItem;
        public AddinExpress.OL.ADXOlFormsManager adxOlFormsManager;
        public AddinExpress.MSO.ADXRibbonTab ribbonTabInspector;
        public AddinExpress.MSO.ADXRibbonTab ribbonTabInline;
        public AddinExpress.MSO.ADXRibbonButton rbProcessInline;
        public AddinExpress.MSO.ADXRibbonGroup rgInline;
        private AddinExpress.MSO.ADXRibbonTab ribbonTabExplorer;
        public AddinExpress.MSO.ADXRibbonGroup rgExplorer;
        public AddinExpress.MSO.ADXRibbonMenu rmExplorer;
        public AddinExpress.MSO.ADXRibbonGroup rgInspector;
        public AddinExpress.MSO.ADXRibbonButton rbProcessInspector;
        private AddinExpress.MSO.ADXRibbonGroup rgMailNew;
        private AddinExpress.MSO.ADXRibbonButton rbBINewMail;
        private AddinExpress.MSO.ADXRibbonMenu rbBINewMenu;
        public AddinExpress.OL.ADXOlFormsCollectionItem olFormInspectorItem;
        private AddinExpress.MSO.ADXRibbonMenuSeparator rmSeparator;
        internal AddinExpress.MSO.ADXRibbonButton rbLogout;
        private AddinExpress.MSO.ADXRibbonMenu rmLanguage;
        internal AddinExpress.MSO.ADXRibbonCheckBox rcheckEnglish;
        internal AddinExpress.MSO.ADXRibbonCheckBox rcheckFrench;
        private AddinExpress.MSO.ADXRibbonButton rbSaveLog;
        public AddinExpress.OL.ADXOlFormsCollectionItem olFormInspectorFileItem;
        /// <summary>
        /// Classic menu bar popup used where there is no ribbon. Its UseForRibbon flag is cleared
        /// in onAddinInitialize on hosts above major version 12.
        /// </summary>
        private AddinExpress.MSO.ADXOlExplorerMainMenu explorerMainMenu;
        private AddinExpress.MSO.ADXCommandBarPopup commandBarEvtenix;
        private AddinExpress.MSO.ADXCommandBarButton commandBarButtonShare;
        private AddinExpress.MSO.ADXCommandBarButton commandBarButtonServe;
        private AddinExpress.MSO.ADXCommandBarButton commandBarButtonFile;
        private AddinExpress.MSO.ADXCommandBarButton commandBarButtonSaveLog;
        public AddinExpress.MSO.ADXCommandBarButton commandBarButtonLogout;
        private AddinExpress.MSO.ADXRibbonButton rbLargeShare;
        private AddinExpress.MSO.ADXCommandBarButton commandBarButtonLargeShare;
        public AddinExpress.MSO.ADXRibbonButton rbAttach;
        private AddinExpress.MSO.ADXRibbonButton rbNewFile;
        private AddinExpress.MSO.ADXRibbonButton rbNewShare;
        private AddinExpress.MSO.ADXRibbonButton rbNewServe;
        private AddinExpress.MSO.ADXRibbonButton rbSupport;
        internal AddinExpress.MSO.ADXRibbonButton rbUpdate;
        private AddinExpress.MSO.ADXRibbonButton rbNewConsent;
        private AddinExpress.MSO.ADXCommandBarButton commandBarButtonConsent;
        private AddinExpress.MSO.ADXRibbonMenuSeparator mSeparator2;
        private AddinExpress.MSO.ADXRibbonButton aboutButton;
        #endregion
        #endregion
    }
}
