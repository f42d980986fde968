// The add-in form's features: sign-in, recipient lists, PINs, collaborators, attachments, tags, fields, reading pane, each started
// from its button, read back from the web-service stand-in and the stand-in Outlook's items.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DallaZa.WebService;
using Newtonsoft.Json.Linq;
using Office.StandIn;
using OlItemType = Microsoft.Office.Interop.Outlook.OlItemType;
using Xunit;

namespace DallaZa.Tests
{
    public class FormTests
    {
        /// <summary>A private field of the object, declared by its type or a base type (Mono's own dialogs).</summary>
        static T Field<T>(object owner, string name)
        {
            // Private fields of a base type are not returned through the derived type, so the walk
            // asks each type for its own fields. If no type declares the name, the walk passes
            // object to a null type and the call throws.
            for (Type type = owner.GetType(); ; type = type.BaseType)
                if (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo field) return (T)field.GetValue(owner);
        }

        /// <summary>Raises a control's event as Windows Forms does for a user's click or drop (its protected On... method).</summary>
        static void On(Control control, string method, EventArgs e) =>
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });

        /// <summary>
        /// Posted rather than run because the click may open a modal window, which would hold the
        /// UI thread until the window closes.
        /// </summary>
        static void Press(Form form, string button) => Ui.Post(() => form.Control<Button>(button).PerformClick());
        static string Text(Func<string> text) => Ui.Run(text);
        static OutlookMailItem ItemOf(InspectorWindow window) => Ui.Run(() => (OutlookMailItem)window.Inspector.CurrentItem);
        static string Prop(OutlookItem item, string name) => Ui.Run(() => OutlookUtils.GetUserProperty(item, name));
        static string NewList(params string[] people) => WebServiceClient.SetRecipientsList("List " + Guid.NewGuid().ToString("N").Substring(0, 8),
            people.Select(p => new RecipientWrapper(p.Split('<')[0], p.Split('<')[1].TrimEnd('>'), null)).ToList()).recipient_list.name;

        static void SignIn(LoginForm login, string password) => login.Invoke((Action)(() =>
        {
            login.Control<TextBox>("tbEmail").Text = Host.Email;
            login.Control<TextBox>("tbPassword").Text = password;
            login.Control<Button>("buttonSignIn").PerformClick();
        }));

        /// <summary>Picks the named list in the open ListsForm once the service's lists are in.</summary>
        static ListsForm PickList(string name)
        {
            ListsForm lists = Ui.Window<ListsForm>();
            ListBox box = lists.Control<ListBox>("listBoxLists");
            // Null until the service's lists have filled the box, which keeps WaitFor polling.
            Ui.WaitFor(() => box.Items.Cast<RecipientListResult>().FirstOrDefault(l => l.name == name));
            Ui.Run(() => box.SelectedItem = box.Items.Cast<RecipientListResult>().First(l => l.name == name));
            return lists;
        }

        /// <summary>Answers the open file dialog (Mono's own form) with the file, as a user typing its path and pressing Open.</summary>
        internal static void ChooseFile(string path)
        {
            // Matched by type name and visibility, because the dialog is shown by a posted click
            // and may not be up yet.
            Form dialog = Ui.WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible));
            Ui.Run(() =>
            {
                // The dialog form holds its FileDialog in "owner", and the name box and Open
                // button are private fields of that.
                var fileDialog = Field<FileDialog>(dialog, "owner");
                Field<ComboBox>(fileDialog, "fileNameComboBox").Text = path;
                Field<Button>(fileDialog, "openSaveButton").PerformClick();
            });
        }

        /// <summary>A new item, opened by the add-in, also selected in the Evtenix folder (the reading pane shows it).</summary>
        static (InspectorWindow window, EvtenixForm form) OpenFromList(Host host, Action create)
        {
            int before = host.EvtenixItems.Count;
            create();
            // The add-in appends the new item, so the last one is the new one once the count
            // grows.
            OutlookItem created = Ui.WaitFor(() => host.EvtenixItems.Count > before ? host.EvtenixItems.Last() : null);
            Ui.Run(() => { host.Explorer.SelectFolder(host.EvtenixFolder); host.Explorer.SelectItems(created); });
            return host.Open(created);
        }

        static void Send(InspectorWindow window)
        {
            Ui.Post(() => window.Send());
            // The success box gets 60 seconds, twice the default wait, because the send goes
            // through the service first.
            Assert.Equal(Text(() => strings.MessageSuccess), Ui.CloseMessage(60));
        }

        [Fact]
        public void SignIn_SaysWhatIsMissing_RefusesAWrongPassword_RemembersTheEmail_AndLogoutAsksAgain()
        {
            // Settings outlive the test, so the remembered login is restored in the finally block.
            string lastLogin = AddinSettings.LastLogin;
            try
            {
                // Emptied so that the email read back later can only come from this sign-in.
                AddinSettings.LastLogin = "";
                using (var host = new Host(signedIn: false))
                {
                    Assert.False(host.Button("rbLogout").Available);
                    int items = host.EvtenixItems.Count;
                    // While signed out, New Share asks for a sign-in instead of creating an item.
                    host.Click("rbNewShare");
                    LoginForm login = Ui.Window<LoginForm>();
                    Func<string> said = () => Ui.Run(() => login.Control<Label>("labelMessage").Text);
                    // Run, not Post: with no email the form only sets its label and opens no box.
                    Ui.Run(() => login.Control<Button>("buttonSignIn").PerformClick());
                    Assert.Equal(Text(() => strings.WarningEmptyEmail), said());
                    SignIn(login, "wrong");
                    string refused = Text(() => strings.ErrorSignInRefused);
                    // A refused password arrives later from the service, so the label is polled.
                    Ui.WaitUntil(() => said() == refused);
                    Assert.True(Ui.Run(() => login.Visible) && host.EvtenixItems.Count == items);

                    SignIn(login, Host.Password);
                    // The successful sign-in completes the pending New Share, so exactly one item
                    // appears.
                    Ui.WaitUntil(() => host.EvtenixItems.Count == items + 1);
                    Ui.WaitUntil(() => host.Button("rbLogout").Available);
                    Assert.Equal(Host.Email, AddinSettings.LastLogin);

                    host.Click("rbLogout");
                    Ui.WaitUntil(() => !host.Button("rbLogout").Available);
                    Assert.Null(AddinSettings.LastAuthResult);
                    host.Click("rbNewShare");
                    login = Ui.Window<LoginForm>();
                    // After logout the login form opens again with the last email already filled
                    // in.
                    Assert.Equal(Host.Email, Ui.Run(() => login.Control<TextBox>("tbEmail").Text));
                    Press(login, "buttonCancel");
                    Ui.WaitUntil(() => !Ui.Run(() => login.Visible));
                    // Lets any posted work from Cancel run before the count shows that no item was
                    // made.
                    Host.Settle();
                    Assert.Equal(items + 1, host.EvtenixItems.Count);
                }
            }
            finally { AddinSettings.LastLogin = lastLogin; }
        }

        [Fact]
        public void LoadRecipients_PutsTheListsRecipientsOnTheItem_SendsTheListId_AndAChangeDropsIt()
        {
            using (var host = new Host())
            {
                string name = NewList("Alice Martin<alice@example.com>", "Bob Roy<bob@example.com>");
                string id = Service.State["recipient_lists"].Single(l => (string)l["name"] == name)["id"].ToString();
                var (window, form) = host.NewItem("rbNewServe");
                OutlookMailItem item = ItemOf(window);
                // A different address is put in first so the check on To proves that loading
                // replaces it.
                Ui.Run(() => window.ToBox.Text = "carl@example.com");
                Action load = () => { Press(form, "buttonLoadRecipients"); ListsForm lists = PickList(name); Press(lists, "buttonSelect"); Ui.WaitUntil(() => Ui.Run(() => item.To) == "Alice Martin; Bob Roy"); };

                load();
                Ui.Run(() => item.Save());
                // The list id is written to the item only when it is saved.
                Assert.Equal(id, Prop(item, "Evtenix-recipients-list-id"));
                // Editing To away from the loaded names empties the id on the next save.
                Ui.Run(() => { window.ToBox.Text = "Alice Martin"; item.Save(); });
                Assert.Equal("", Prop(item, "Evtenix-recipients-list-id"));

                // Loaded again so that the sent item carries the id once more.
                load();
                Send(window);
                JToken serving = Service.State["servings"].Last;
                Assert.Equal(id, (string)serving["recipient_list_id"]);
                Assert.Equal(new[] { "alice@example.com", "bob@example.com" }, serving["recipients"].Select(r => (string)r["email"]));
            }
        }

        [Fact]
        public void EditRecipients_NamesAndPINsGoIntoTheItemAndTheSend_SaveAsListAddsIt_RemoveFromListDestroysOnTheService()
        {
            using (var host = new Host())
            {
                var (window, form) = host.NewItem("rbNewServe");
                OutlookMailItem item = ItemOf(window);
                string name = "Team " + Guid.NewGuid().ToString("N").Substring(0, 8);
                Ui.Run(() => window.ToBox.Text = "alice@example.com; bob@example.com");
                Press(form, "buttonEditRecipients");
                RecipientsForm recipients = Ui.Window<RecipientsForm>();
                // The PIN box opens enabled only when Secure is ticked.
                Assert.False(Ui.Run(() => recipients.Control<TextBox>("tbPIN").Enabled)); // PINs only with secure transfer
                Ui.Run(() => { recipients.Close(); form.Control<CheckBox>("checkBoxSecure").Checked = true; });
                Press(form, "buttonEditRecipients");
                recipients = Ui.Window<RecipientsForm>();
                Assert.True(Ui.Run(() => recipients.Control<TextBox>("tbPIN").Enabled));
                Ui.Run(() =>
                {
                    DataGridView grid = recipients.Control<DataGridView>("grid");
                    // Column 0 holds the name and column 2 the recipient's own PIN. Bob gets no
                    // PIN of his own.
                    grid.Rows[0].Cells[0].Value = "Alice Martin";
                    grid.Rows[0].Cells[2].Value = "1234";
                    grid.Rows[1].Cells[0].Value = "Bob Roy";
                    recipients.Control<TextBox>("tbPIN").Text = "9999";
                    recipients.Control<TextBox>("tbListName").Text = name;
                    recipients.Control<Button>("buttonSaveList").PerformClick();
                });
                Assert.Equal(Text(() => string.Format(strings.InfoListSavedFormat, name)), Text(() => recipients.Control<Label>("labelStatus").Text));
                Press(recipients, "buttonOK");
                Ui.WaitUntil(() => Ui.Run(() => item.To) == "Alice Martin; Bob Roy");
                // Only per-recipient PINs are stored, as JSON keyed by email, so Bob is absent.
                Assert.Equal("{\"alice@example.com\":\"1234\"}", Prop(item, "Evtenix-pins"));
                Assert.Equal("9999", Prop(item, "Evtenix-secure-pin"));
                JToken list = Service.State["recipient_lists"].Single(l => (string)l["name"] == name);
                Assert.Equal(new[] { "Alice Martin", "Bob Roy" }, list["recipients"].Select(r => (string)r["full_name"]));

                Send(window);
                // A recipient without a PIN is sent the secure PIN: Alice 1234, Bob 9999.
                Assert.Equal(new[] { "1234", "9999" }, Service.State["servings"].Last["recipients"].Select(r => (string)r["pin"]));

                string other = NewList("Carl Roy<carl@example.com>");
                var (window2, form2) = host.NewItem("rbNewServe");
                Press(form2, "buttonLoadRecipients");
                ListsForm lists = PickList(name);
                ListBox box = lists.Control<ListBox>("listBoxLists");
                Func<string, string[]> shown = list => Ui.Run(() => box.Items.Cast<RecipientListResult>().Single(l => l.name == list).recipients.Select(r => r.full_name).ToArray());
                Ui.Run(() =>
                {
                    // Removes Bob, then switches lists at once, so the service's answer must
                    // update the edited list without moving the selection.
                    lists.Control<ListView>("listViewRecipients").Items[1].Selected = true;
                    lists.Control<Button>("buttonRemoveRecipient").PerformClick();
                    box.SelectedItem = box.Items.Cast<RecipientListResult>().Single(l => l.name == other); // another list, before the service answers
                });
                Ui.WaitUntil(() => shown(name).Length == 1);
                Assert.Equal(new[] { "Carl Roy" }, shown(other));
                Assert.Equal(other, Ui.Run(() => ((RecipientListResult)box.SelectedItem).name));
                // On the service, the edited list keeps only Alice.
                Assert.Equal(new[] { "Alice Martin" }, Service.State["recipient_lists"].Single(l => (string)l["name"] == name)["recipients"].Select(r => (string)r["full_name"]));
                Ui.Run(() => lists.Close());
            }
        }

        [Theory]
        [InlineData("rbNewServe", "servings")]
        [InlineData("rbNewConsent", "consent_requests")]
        public void Collaborators_ChosenFromTheService_ShownUnderTheButton_KeptWithTheItem_AndSent(string button, string kind)
        {
            using (var host = new Host())
            {
                var (window, form) = OpenFromList(host, () => host.Click(button));
                Ui.Run(() => { window.ToBox.Text = "Alice Martin<alice@example.com>"; form.Control<TextBox>("tbClientNumber").Text = "CL-9"; });
                Press(form, "buttonCollaborators");
                CollaboratorsForm chooser = Ui.Window<CollaboratorsForm>();
                CheckedListBox list = chooser.Control<CheckedListBox>("checkedList");
                // The two collaborators come from the service. Ticking index 1 shows Sophie Gagnon
                // and sends user id "3".
                Ui.WaitUntil(() => Ui.Run(() => list.Items.Count) == 2);
                Ui.Run(() => { list.SetItemChecked(1, true); chooser.Control<Button>("buttonOK").PerformClick(); });

                string shown = Text(() => string.Format(strings.LabelCollaboratorsFormat, "Sophie Gagnon"));
                Ui.WaitUntil(() => Text(() => form.Control<Label>("labelCollaborators").Text) == shown);
                Send(window); // the send reads them from the item
                Assert.Equal(new[] { "3" }, Service.State[kind].Last["collaborator_user_ids"].Select(c => (string)c));
                Assert.Equal("CL-9", (string)Service.State[kind].Last["client_number"]);
            }
        }

        [Fact]
        public void Attachments_FromRibbonLinkDropAndInspector_RemoveOne_RefuseExe_AndChooseWhichGetCleared()
        {
            using (var host = new Host())
            {
                var (window, form) = OpenFromList(host, () => host.Click("rbNewShare"));
                OutlookMailItem item = ItemOf(window);
                AttachmentsControl control = form.Control<AttachmentsControl>("attachmentsControl");
                // Names are plain Labels. The LinkLabels next to them are the remove links and are
                // left out.
                Func<string[]> shown = () => Ui.Run(() => control.Controls.OfType<Label>().Where(l => !(l is LinkLabel)).Select(l => l.Text).ToArray());

                // Files arrive by four routes in turn: the ribbon button, the drag-info link, a
                // drop on the main panel, and the inspector's own Attach.
                host.Click("rbAttach", window);
                ChooseFile(Files.Write("a.txt", "a"));
                Ui.WaitUntil(() => shown().Length == 1);
                LinkLabel dragLink = Ui.Run(() => Field<LinkLabel>(form.Control<CustomPanel>("panelDragInfo"), "infoLabel"));
                // Posted because the link opens the modal file dialog.
                Ui.Post(() => On(dragLink, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(dragLink.Links[0])));
                ChooseFile(Files.Write("b.txt", "b"));
                Ui.WaitUntil(() => shown().Length == 2);
                Ui.Post(() => On(form.Control<Control>("panelMain"), "OnDragDrop",
                    new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { Files.Write("c.txt", "c") }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy)));
                Ui.WaitUntil(() => shown().Length == 3);
                // Run synchronously: an attach through the inspector is taken into the add-in's
                // list.
                Ui.Run(() => window.Attach(Files.Write("d.txt", "d")));
                Assert.Equal(new[] { "a.txt", "b.txt", "c.txt", "d.txt" }, shown());

                // The second remove link removes b.txt. It opens no dialog, so Run is used.
                Ui.Run(() => On(control.Controls.OfType<LinkLabel>().ElementAt(1), "OnLinkClicked", new LinkLabelLinkClickedEventArgs(null)));
                // Posted because an .exe brings up the blocking warning box.
                Ui.Post(() => window.Attach(Files.Write("setup.exe", "MZ")));
                Assert.Equal(Text(() => strings.WarningBlockingAttachments), Ui.CloseMessage());
                // After the box closes, no second box follows.
                Host.Settle();
                Assert.False(Ui.MessageOpen());
                Assert.Equal(0, Ui.Run(() => item.Attachments.Count)); // none reaches Outlook's own list
                Assert.Equal(new[] { "a.txt", "c.txt", "d.txt" }, shown());

                Ui.Run(() => form.Control<CheckBox>("checkBoxClearMetadata").Checked = true);
                Ui.Post(() => On(form.Control<LinkLabel>("linkSelectAttachments"), "OnClick", EventArgs.Empty));
                AttachmentsForm chooser = Ui.Window<AttachmentsForm>();
                // Unticking index 1 (c.txt) leaves a.txt and d.txt to be cleared.
                Ui.Run(() => { chooser.Control<CheckedListBox>("checkedList").SetItemChecked(1, false); chooser.Control<Button>("buttonOK").PerformClick(); });
                Ui.WaitUntil(() => Text(() => form.Control<Label>("labelAttachmentsList").Text) == "a.txt, d.txt");

                Ui.Run(() => item.Save());
                var saved = JArray.Parse(Prop(item, "Evtenix-attachments"));
                Assert.Equal(new[] { "a.txt", "c.txt", "d.txt" }, saved.Select(a => (string)a["FileName"]));
                // The clear flag is stored for each attachment, in list order.
                Assert.Equal(new[] { true, false, true }, saved.Select(a => (bool)a["ClearMetadata"]));
            }
        }

        [Fact]
        public void Tags_GoIntoTheBodyAtTheCursor()
        {
            using (var host = new Host())
            {
                var (window, form) = host.NewItem("rbNewShare");
                // "Dear " is 5 characters, so the caret sits just before the comma. Each tag goes
                // in at the caret and the caret moves past it, so the tags come out in click
                // order.
                Ui.Run(() => { window.BodyBox.Text = "Dear , see you"; window.BodyBox.Select(5, 0); });
                foreach (string button in new[] { "buttonTagRecipient", "buttonTagRecipientEmail", "buttonTagSender", "buttonTagOrganization" })
                    Ui.Run(() => form.Control<Button>(button).PerformClick());
                Assert.Equal("Dear %{recipient_name}%{recipient_address}%{sender_name}%{organization_name}, see you", Ui.Run(() => ItemOf(window).Body));
            }
        }

        [Fact]
        public void Fields_SurviveSaveCloseAndReopen()
        {
            using (var host = new Host())
            {
                var (window, form) = OpenFromList(host, () => Ui.Post(() => AddinManager.NewItem(MailItemStatus.File))); // the File button of editions with filing
                OutlookMailItem item = ItemOf(window);
                // Three days ahead at 14:30. The date picker and the time picker together give
                // FutureSendDate.
                DateTime future = DateTime.Today.AddDays(3).AddHours(14).AddMinutes(30);
                ComboBox courthouses = form.Control<ComboBox>("cbCourthouse");
                // The courthouses come from the service, and there must be three of them before
                // index 1 can be picked.
                Ui.WaitUntil(() => Ui.Run(() => courthouses.Items.Count) == 3);
                string[] texts = { "tbCourtFileNumber", "tbCaseName", "tbInternalNumber", "tbSender", "tbClientNumber", "tbLawyerNumber", "tbPickupAddress", "tbCity", "tbPostalCode" };
                // The text boxes' values come first, then seven other values, so the asserts skip
                // texts.Length entries to reach them.
                Func<EvtenixForm, object[]> read = f => Ui.Run(() => texts.Select(t => (object)f.Control<TextBox>(t).Text).Concat(new object[] {
                    f.Control<CheckBox>("checkBoxSecure").Checked, f.Control<NumericUpDown>("tbExpiration").Value, f.FutureSendDate,
                    f.Control<RadioButton>("radioLanguageEn").Checked, f.Control<ComboBox>("cbCourthouse").Text, f.Control<ComboBox>("cbFilingMethod").Text, f.Control<CheckBox>("checkBoxPickup").Checked }).ToArray());
                Ui.Run(() =>
                {
                    foreach (string t in texts) form.Control<TextBox>(t).Text = t + " 42";
                    form.Control<CheckBox>("checkBoxSecure").Checked = true;
                    form.Control<NumericUpDown>("tbExpiration").Value = 9;
                    form.Control<CheckBox>("checkBoxFutureSendDate").Checked = true;
                    form.Control<DateTimePicker>("datePickerFutureSendDate").Value = future.Date;
                    form.Control<DateTimePicker>("datePickerFutureSendTime").Value = future;
                    form.Control<RadioButton>("radioLanguageEn").Checked = true;
                    courthouses.SelectedIndex = 1;
                    form.Control<ComboBox>("cbFilingMethod").SelectedIndex = 1;
                    form.Control<CheckBox>("checkBoxPickup").Checked = true;
                });
                object[] typed = read(form);
                // 9m because NumericUpDown.Value is a decimal, and a boxed int 9 would not be
                // equal to it.
                Assert.Equal(new object[] { true, 9m, future, true, "Palais de justice de Québec", "Signification par huissier", true }, typed.Skip(texts.Length));

                Ui.Run(() => { item.Save(); window.Close(); });
                var (reopened, form2) = host.Open(item);
                // The filing methods reload on reopen, and until they arrive the combo's text
                // would read empty.
                Ui.WaitUntil(() => Ui.Run(() => form2.Control<ComboBox>("cbFilingMethod").Items.Count) == 2);
                Assert.Equal(typed, read(form2));
            }
        }

        [Fact]
        public void ReadingPane_ShowsAnEvtenixItemWithItsGroup_HidesForOthers_ShowsAProcessedOneDisabled_AndSeesLessOrMore()
        {
            using (var host = new Host())
            {
                var (window, form) = host.NewItem("rbNewServe");
                OutlookMailItem item = ItemOf(window);
                // A saved draft with a court file number, which the reading pane must show.
                Ui.Run(() => { window.ToBox.Text = "Alice Martin<alice@example.com>"; form.Control<TextBox>("tbCourtFileNumber").Text = "500-17-1"; item.Save(); window.Close(); });
                var (window2, form2) = host.NewItem("rbNewServe");
                Ui.Run(() => window2.ToBox.Text = "Alice Martin<alice@example.com>");
                // This second item is sent and becomes the Served item selected further down.
                Send(window2);
                // A plain mail moved into the Evtenix folder, which is not an add-in item.
                OutlookMailItem plain = Ui.Run(() => { var m = (OutlookMailItem)host.App.CreateItem(OlItemType.olMailItem); m.Subject = "plain"; m.Move(host.EvtenixFolder); return m; });
                EvtenixForm pane = Ui.Run(() => (EvtenixForm)host.Module.olFormReadingPaneItem.GetForm(host.App.Explorer));
                // the inline group sits in Outlook's contextual TabComposeTools, which the stand-in explorer does not draw: read its Visible
                Func<bool> group = () => Ui.Run(() => host.Field<AddinExpress.MSO.ADXRibbonGroup>("rgInline").Visible);
                // The pane reacts to the selection through posted messages, hence the Settle.
                Action<object> select = selected => { Ui.Run(() => host.Explorer.SelectItems(selected)); Host.Settle(); };
                Ui.Run(() => host.Explorer.SelectFolder(host.EvtenixFolder));

                select(item);
                Assert.True(Ui.Run(() => pane.Visible && pane.Control<Panel>("panelCaseInformation").Enabled) && group());
                Assert.Equal("500-17-1", Text(() => pane.Control<TextBox>("tbCourtFileNumber").Text));

                select(plain);
                Assert.False(Ui.Run(() => pane.Visible) || group());

                // Polled because the sent item's status may be set after the send returns.
                select(Ui.WaitFor(() => host.EvtenixItems.FirstOrDefault(i => OutlookUtils.GetItemStatus(i) == MailItemStatus.Served)));
                Assert.True(Ui.Run(() => pane.Visible && !pane.Control<Panel>("panelCaseInformation").Enabled) && !group());
                Assert.Equal(Text(() => Utils.GetStatusDescription(MailItemStatus.Served) + "/" + strings.ButtonServe),
                    Text(() => pane.Control<Label>("labelStatus").Text + "/" + pane.Control<Label>("labelTitle").Text));

                // The same button toggles. The first click hides the bottom panel and reads "See
                // more", and the second click brings the panel back.
                foreach (bool more in new[] { false, true })
                {
                    Ui.Run(() => pane.Control<Button>("seeLessButton").PerformClick());
                    Assert.Equal(more, Ui.Run(() => pane.Control<Panel>("panelBottom").Visible));
                    Assert.Equal(Text(() => more ? strings.SeeLess : strings.SeeMore), Text(() => pane.Control<Button>("seeLessButton").Text));
                }
            }
        }
    }
}
