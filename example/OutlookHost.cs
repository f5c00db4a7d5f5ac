// Does Outlook's part so that the add-in can be tried where Outlook can't run: it connects Connect
// to a stand-in Application, shows a button for each <button> of the add-in's two ribbons and, on a
// click, calls its onAction method by name with the explorer, whose selection is the ticked messages.
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using Ralridex.OutlookAIReply;

static class OutlookHost
{
    [STAThread]
    static void Main(string[] args)
    {
        var folder = new Outlook.MAPIFolder { StoreID = "Personal Folders" };
        var mails = args.Select(id => new Outlook.MailItem { EntryID = id, Parent = folder }).ToList();
        var explorer = new Outlook.Explorer();
        var connect = new Connect();
        Array custom = new object[0];
        connect.OnConnection(new Outlook.Application { Explorer = explorer }, 0, null, ref custom);

        var messages = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        messages.Items.AddRange(args);
        var ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        foreach (string ribbonId in new[] { "Microsoft.Outlook.Explorer", "Microsoft.Outlook.Mail.Compose" })
            foreach (var button in XDocument.Parse(connect.GetCustomUI(ribbonId)).Descendants().Where(e => e.Name.LocalName == "button"))
            {
                var onAction = typeof(Connect).GetMethod((string)button.Attribute("onAction"));
                var control = new Button { Text = (string)button.Attribute("label"), AutoSize = true };
                control.Click += (s, e) =>
                {
                    explorer.Selection.Clear();
                    explorer.Selection.AddRange(messages.CheckedIndices.Cast<int>().Select(i => mails[i]));
                    onAction.Invoke(connect, new object[] { new RibbonControl { Context = explorer } });
                };
                ribbon.Controls.Add(control);
            }

        var window = new Form { Text = "Outlook" };
        window.Controls.Add(messages);
        window.Controls.Add(ribbon);
        window.FormClosed += (s, e) => connect.OnDisconnection(0, ref custom);
        Application.Run(window);
    }
}
