// Stand-in for Outlook's windows: the explorer (command bar, ribbon, folders, items, reading pane) and the inspector (To, Subject, Body, Attach, Send, ribbon, form region), plain Windows Forms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;

namespace Office.StandIn
{
    public class OutlookExplorer : Explorer
    {
        List<object> selected = new List<object>();
        OutlookFolder currentFolder;

        internal OutlookExplorer(OutlookApplication app, OutlookFolder folder)
        {
            Application = app;
            currentFolder = folder;
            Window = new ExplorerWindow(this);
        }

        public OutlookApplication Application { get; }
        public ExplorerWindow Window { get; }
        public Selection Selection => new OutlookSelection(selected.ToList());
        public int Height => Window.Height;
        public Microsoft.Office.Core.CommandBars CommandBars { get; } = new OfficeCommandBars();
        /// <summary>
        /// Always null in this stub. In Outlook this gives the Word editor of an inline reply or
        /// forward that is open in the reading pane, and null only when none is open, so code that
        /// handles inline responses never runs here.
        /// </summary>
        public object ActiveInlineResponseWordEditor => null;
        public event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        public event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
        public event ExplorerEvents_10_CloseEventHandler Close;

        public MAPIFolder CurrentFolder
        {
            get => currentFolder;
            set
            {
                if (value == currentFolder) return;
                currentFolder = (OutlookFolder)value;
                FolderSwitch?.Invoke();
                Window.RefreshAll();
            }
        }

        internal void SetSelection(List<object> items)
        {
            if (items.SequenceEqual(selected)) return;
            selected = items;
            SelectionChange?.Invoke();
        }

        internal void OnClose() => Close?.Invoke();
    }

    public class OutlookInspector : Inspector
    {
        internal OutlookInspector(OutlookApplication app, OutlookItem item)
        {
            Application = app;
            CurrentItem = item;
            Window = new InspectorWindow(this);
            WordEditor = new BodyEditor(Window.BodyBox);
        }

        public OutlookApplication Application { get; }
        public InspectorWindow Window { get; }
        public object CurrentItem { get; }
        public int Height => Window.Height;
        /// <summary>
        /// In Outlook this is a Word Document object. Here it is a BodyEditor over the plain Body
        /// text box, which offers only Application.Selection (Start, End, InsertBefore) and
        /// Range(start, end).Select(), so any other Word member used on it fails.
        /// </summary>
        public object WordEditor { get; }
        public event InspectorEvents_10_ActivateEventHandler Activate;
        public event InspectorEvents_10_CloseEventHandler Close;

        internal void OnActivate() { Application.Activated(this); Activate?.Invoke(); }
        internal void OnClose() { Application.Closed(this); Close?.Invoke(); }
    }

    /// <summary>The inspector's WordEditor, over the Body box: Application.Selection (InsertBefore, End) and Range(start, end).Select().</summary>
    public class BodyEditor
    {
        readonly TextBox box;

        internal BodyEditor(TextBox box) { this.box = box; Application = new BodyEditorApplication(box); }

        public BodyEditorApplication Application { get; }
        public BodyRange Range(int Start, int End) => new BodyRange(box, Start, End);
    }

    public class BodyEditorApplication
    {
        internal BodyEditorApplication(TextBox box) { Selection = new BodySelection(box); }

        public BodySelection Selection { get; }
    }

    public class BodySelection
    {
        readonly TextBox box;

        internal BodySelection(TextBox box) { this.box = box; }

        public int Start => box.SelectionStart;
        public int End => box.SelectionStart + box.SelectionLength;

        /// <summary>Inserts the text at the caret; the selection grows to hold it, as Word's does.</summary>
        public void InsertBefore(string Text)
        {
            int start = box.SelectionStart, length = box.SelectionLength;
            box.Text = box.Text.Insert(start, Text);
            box.Select(start, length + Text.Length);
        }
    }

    public class BodyRange
    {
        readonly TextBox box;
        readonly int start, end;

        internal BodyRange(TextBox box, int start, int end) { this.box = box; this.start = start; this.end = end; }

        public void Select() => box.Select(start, end - start);
    }

    static class ToolStripSearch
    {
        /// <summary>The item whose Tag (a control's Id) or Text equals idOrCaption, looked for in the strips and their drop-downs.</summary>
        public static ToolStripItem Find(string idOrCaption, params ToolStrip[] strips)
        {
            var queue = new Queue<ToolStripItem>(strips.SelectMany(s => s.Items.Cast<ToolStripItem>()));
            while (queue.Count > 0)
            {
                var item = queue.Dequeue();
                if (item.Tag as string == idOrCaption || item.Text == idOrCaption) return item;
                if (item is ToolStripDropDownItem dropDown)
                    foreach (ToolStripItem child in dropDown.DropDownItems) queue.Enqueue(child);
            }
            return null;
        }

        public static void Click(string idOrCaption, params ToolStrip[] strips)
        {
            var item = Find(idOrCaption, strips) ?? throw new ArgumentException("No button " + idOrCaption);
            if (!item.Enabled || !item.Available) throw new InvalidOperationException("The button " + idOrCaption + " is hidden or disabled");
            item.PerformClick();
        }
    }

    /// <summary>The explorer window. Add-in Express puts the command bar into CommandBar, the ribbon into Ribbon and its form into FormRegion.</summary>
    public class ExplorerWindow : Form
    {
        public readonly OutlookExplorer Explorer;
        public readonly MenuStrip CommandBar = new MenuStrip();
        public readonly ToolStrip Ribbon = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, ImageScalingSize = new Size(32, 32) };
        public readonly TreeView FolderTree = new TreeView { Dock = DockStyle.Left, Width = 200, HideSelection = false };
        public readonly ListView ItemList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
        public readonly Panel ReadingPane = new Panel { Dock = DockStyle.Right, Width = 640 };
        public readonly Panel FormRegion = new Panel { Dock = DockStyle.Top, Height = 0 };
        public readonly TextBox Preview = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        bool refreshing;

        internal ExplorerWindow(OutlookExplorer explorer)
        {
            Explorer = explorer;
            Size = new Size(1280, 860);
            ItemList.Columns.Add("Subject", 320);
            ItemList.Columns.Add("Categories", 120);
            ReadingPane.Controls.Add(Preview);
            ReadingPane.Controls.Add(FormRegion);
            Controls.Add(ItemList);
            Controls.Add(ReadingPane);
            Controls.Add(FolderTree);
            Controls.Add(Ribbon);
            Controls.Add(CommandBar);
            MainMenuStrip = CommandBar;
            FolderTree.AfterSelect += (s, e) => { if (!refreshing) Explorer.CurrentFolder = (MAPIFolder)e.Node.Tag; };
            ItemList.SelectedIndexChanged += (s, e) => { if (!refreshing) SelectionChanged(); };
            ItemList.DoubleClick += (s, e) => { if (ItemList.SelectedItems.Count > 0) OpenItem(ItemList.SelectedItems[0].Tag); };
            explorer.Application.Changed += RefreshAll;
            FormClosed += (s, e) => { explorer.Application.Changed -= RefreshAll; Explorer.OnClose(); };
            RefreshAll();
        }

        /// <summary>The ribbon or command-bar button whose control Id or caption is idOrCaption.</summary>
        public ToolStripItem FindButton(string idOrCaption) => ToolStripSearch.Find(idOrCaption, Ribbon, CommandBar);

        /// <summary>Clicks a visible ribbon or command-bar button (also one inside a drop-down menu) by Id or caption.</summary>
        public void ClickButton(string idOrCaption) => ToolStripSearch.Click(idOrCaption, Ribbon, CommandBar);

        public void SelectFolder(MAPIFolder folder) => Explorer.CurrentFolder = folder;

        /// <summary>Selects the items (of the current folder) in the list; Explorer.SelectionChange follows.</summary>
        public void SelectItems(params object[] items)
        {
            refreshing = true;
            foreach (ListViewItem row in ItemList.Items) row.Selected = items.Contains(row.Tag);
            refreshing = false;
            SelectionChanged();
        }

        /// <summary>Opens the item in an inspector, as a double-click does.</summary>
        public OutlookInspector OpenItem(object item) => Explorer.Application.Display(item);

        internal void RefreshAll()
        {
            refreshing = true;
            FolderTree.BeginUpdate();
            FolderTree.Nodes.Clear();
            var folder = (OutlookFolder)Explorer.CurrentFolder;
            TreeNode current = null;
            FolderTree.Nodes.Add(FolderNode(Explorer.Application.Namespace.Root, folder, ref current));
            FolderTree.ExpandAll();
            FolderTree.SelectedNode = current;
            FolderTree.EndUpdate();
            Text = folder.Name + " - Outlook";
            var selected = ItemList.SelectedItems.Cast<ListViewItem>().Select(r => r.Tag).ToList();
            ItemList.BeginUpdate();
            ItemList.Items.Clear();
            foreach (var item in folder.ItemList.List)
                ItemList.Items.Add(new ListViewItem(new[] { item.Subject, item.Categories }) { Tag = item, Selected = selected.Contains(item) });
            ItemList.EndUpdate();
            refreshing = false;
            SelectionChanged();
        }

        static TreeNode FolderNode(OutlookFolder folder, OutlookFolder currentFolder, ref TreeNode current)
        {
            var node = new TreeNode(folder.Name) { Tag = folder };
            foreach (var child in folder.SubFolders.List) node.Nodes.Add(FolderNode(child, currentFolder, ref current));
            if (folder == currentFolder) current = node;
            return node;
        }

        void SelectionChanged()
        {
            var items = ItemList.SelectedItems.Cast<ListViewItem>().Select(r => r.Tag).ToList();
            Preview.Text = items.Count > 0 ? ((OutlookItem)items[0]).Body : "";
            Explorer.SetSelection(items);
        }
    }

    /// <summary>The inspector window. Add-in Express puts the compose ribbon into Ribbon and its form into FormRegion.</summary>
    public class InspectorWindow : Form
    {
        public readonly OutlookInspector Inspector;
        public readonly ToolStrip Ribbon = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, ImageScalingSize = new Size(32, 32) };
        public readonly Button SendButton = new Button { Text = "Send", Location = new Point(8, 8), Size = new Size(72, 56) };
        public readonly Button AttachButton = new Button { Text = "Attach File", Location = new Point(8, 68), Size = new Size(72, 24) };
        public readonly TextBox ToBox = new TextBox { Location = new Point(150, 10), Width = 600, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
        public readonly TextBox SubjectBox = new TextBox { Location = new Point(150, 40), Width = 600, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
        public readonly Label AttachmentsLabel = new Label { Location = new Point(150, 70), Size = new Size(600, 20), Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
        public readonly Panel FormRegion = new Panel { Dock = DockStyle.Top, Height = 0 };
        public readonly TextBox BodyBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical };
        readonly OutlookItem item;
        bool syncing;

        internal InspectorWindow(OutlookInspector inspector)
        {
            Inspector = inspector;
            item = (OutlookItem)inspector.CurrentItem;
            Size = new Size(1000, 860);
            var header = new Panel { Dock = DockStyle.Top, Height = 100, Width = ClientSize.Width };
            ToBox.Width = SubjectBox.Width = AttachmentsLabel.Width = ClientSize.Width - 160;
            header.Controls.AddRange(new Control[] { SendButton, AttachButton, new Label { Text = "To...", Location = new Point(90, 13), AutoSize = true }, ToBox,
                new Label { Text = "Subject", Location = new Point(90, 43), AutoSize = true }, SubjectBox, AttachmentsLabel });
            SendButton.Visible = ToBox.Enabled = item is OutlookMailItem;
            Controls.Add(BodyBox);
            Controls.Add(FormRegion);
            Controls.Add(header);
            Controls.Add(Ribbon);
            SendButton.Click += (s, e) => Send();
            AttachButton.Click += (s, e) => { using (var dialog = new OpenFileDialog()) if (dialog.ShowDialog(this) == DialogResult.OK) Attach(dialog.FileName); };
            ToBox.TextChanged += (s, e) => { if (!syncing && item is OutlookMailItem mail) mail.To = ToBox.Text; };
            SubjectBox.TextChanged += (s, e) => { if (!syncing) item.Subject = SubjectBox.Text; };
            BodyBox.TextChanged += (s, e) => { if (!syncing) item.Body = BodyBox.Text; };
            item.Changed += ShowItem;
            Activated += (s, e) => Inspector.OnActivate();
            FormClosed += (s, e) => { item.Changed -= ShowItem; Inspector.OnClose(); };
            ShowItem();
        }

        public ToolStripItem FindButton(string idOrCaption) => ToolStripSearch.Find(idOrCaption, Ribbon);
        public void ClickButton(string idOrCaption) => ToolStripSearch.Click(idOrCaption, Ribbon);

        /// <summary>Attaches the file, as the Attach button does after its file dialog (the item's BeforeAttachmentAdd may cancel it).</summary>
        public void Attach(string path) => item.Attachments.Add(path);

        /// <summary>Sends the item, as the Send button does (Application.ItemSend may cancel it).</summary>
        public void Send() => (item as OutlookMailItem)?.Send();

        void ShowItem()
        {
            syncing = true;
            Text = (item.Subject == "" ? "Untitled" : item.Subject) + " - Message";
            if (item is OutlookMailItem mail && !ToBox.Focused && ToBox.Text != mail.To) ToBox.Text = mail.To;
            if (SubjectBox.Text != item.Subject) SubjectBox.Text = item.Subject;
            if (BodyBox.Text != item.Body) BodyBox.Text = item.Body;
            AttachmentsLabel.Text = string.Join("; ", item.AttachmentList.List.Select(a => a.DisplayName));
            syncing = false;
        }
    }

    /// <summary>The address book dialog of SelectNamesDialog.Display: one recipient, typed as "Name&lt;address&gt;" or "address".</summary>
    public class SelectNamesWindow : Form
    {
        public readonly TextBox NameBox = new TextBox { Location = new Point(12, 12), Width = 360 };
        public readonly Button OkButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(216, 44) };
        public readonly Button CancelButton2 = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(297, 44) };

        public SelectNamesWindow()
        {
            Text = "Select Names";
            ClientSize = new Size(384, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Controls.AddRange(new Control[] { NameBox, OkButton, CancelButton2 });
            AcceptButton = OkButton;
            CancelButton = CancelButton2;
        }
    }
}
