/*
 * Adds ribbon buttons to Outlook as a COM add-in and hands all real work to a separate worker
 * executable that sits next to the add-in assembly. On connection, the host passes in the Outlook
 * application object. It is kept until disconnection and used only as a fallback for finding the
 * active explorer window. The ribbon XML returned by GetCustomUI wires each button's onAction to
 * one of the four public handlers by name. Each handler builds a command line and calls Launch,
 * and any exception raised is shown in an error message box rather than passed back to Outlook.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Extensibility;

namespace Ralridex.OutlookAIReply
{
    /// <summary>
    /// The Guid and ProgId identify the class for COM registration, and AutoDual exposes a dual
    /// interface so Office can late-bind the ribbon callbacks by their string names.
    /// </summary>
    [ComVisible(true)]
    [Guid("91EA091E-E65D-4666-9461-9BF21FB3E123"), ProgId("Ralridex.OutlookAIReply.Customer"), ClassInterface(ClassInterfaceType.AutoDual)]
    public class Connect : IDTExtensibility2, IRibbonExtensibility
    {
        private Microsoft.Office.Interop.Outlook.Application application;

        public void OnConnection(object app, ext_ConnectMode mode, object addIn, ref Array custom)
        {
            // The as-cast leaves the field null when the host object isn't an Outlook Application;
            // OnAIReply copes with that by relying on the control's context.
            application = app as Microsoft.Office.Interop.Outlook.Application;
        }

        public void OnDisconnection(ext_DisconnectMode mode, ref Array custom) { application = null; }
        public void OnAddInsUpdate(ref Array custom) { }
        public void OnStartupComplete(ref Array custom) { }
        public void OnBeginShutdown(ref Array custom) { }

        public string GetCustomUI(string ribbonId)
        {
            // Explorer windows get three buttons on the mail tab and compose windows get the
            // single polish button; any other ribbon id gets an empty string, so that window
            // receives no custom UI.
            if (ribbonId == "Microsoft.Outlook.Explorer")
                return "<customUI xmlns=\"http://schemas.microsoft.com/office/2009/07/customui\">\n<ribbon><tabs><tab idMso=\"TabMail\"><group id=\"RalridexAIReplyCustomerGroup\" label=\"AI Reply\">\n<button id=\"RalridexAIReplyCustomerButton\" label=\"AI Reply\" size=\"large\" imageMso=\"Reply\"\n screentip=\"Draft an AI reply\" supertip=\"Read the conversation and draft a reply to the newest incoming message.\" onAction=\"OnAIReply\" />\n<button id=\"RalridexAIReplySettingsButton\" label=\"Settings\" size=\"normal\" imageMso=\"ToolsOptions\"\n onAction=\"OnSettings\" />\n<button id=\"RalridexAIReplyLicenseButton\" label=\"License\" size=\"normal\" imageMso=\"ProtectDocument\"\n onAction=\"OnActivate\" />\n</group></tab></tabs></ribbon></customUI>";
            if (ribbonId == "Microsoft.Outlook.Mail.Compose")
                return "<customUI xmlns=\"http://schemas.microsoft.com/office/2009/07/customui\">\n<ribbon><tabs><tab idMso=\"TabNewMailMessage\"><group id=\"RalridexPolishCustomerGroup\" label=\"AI Reply\">\n<button id=\"RalridexAIReplyPolishButton\" label=\"AI Polish\" size=\"large\" imageMso=\"Spelling\"\n screentip=\"Polish the edited reply\" supertip=\"Fix spelling and grammar, then rephrase the reply you edited.\" onAction=\"OnPolish\" />\n</group></tab></tabs></ribbon></customUI>";
            return "";
        }

        public void OnAIReply(IRibbonControl control)
        {
            try
            {
                // Context is the window whose ribbon was clicked; if it isn't an explorer, the
                // application's active explorer is tried instead.
                var explorer = control.Context as Microsoft.Office.Interop.Outlook.Explorer;
                if (explorer == null && application != null) explorer = application.ActiveExplorer();
                if (explorer == null) throw new InvalidOperationException("Open an Outlook mail window first.");
                var selection = explorer.Selection;
                // Outlook collections are 1-based, so after this check selection[1] is the one
                // selected item.
                if (selection.Count != 1) throw new InvalidOperationException("Select exactly one email message.");
                object item = selection[1];
                var mail = item as Microsoft.Office.Interop.Outlook.MailItem;
                var meeting = item as Microsoft.Office.Interop.Outlook.MeetingItem;
                // Only mail and meeting items yield an entry ID; any other item type leaves entry
                // null and is rejected just below.
                string entry = mail != null ? mail.EntryID : meeting != null ? meeting.EntryID : null;
                object parent = mail != null ? mail.Parent : meeting != null ? meeting.Parent : null;
                if (entry == null) throw new InvalidOperationException("Select an email message.");
                var folder = parent as Microsoft.Office.Interop.Outlook.MAPIFolder;
                if (folder == null) throw new InvalidOperationException("Outlook could not identify the message store.");
                // Each ID is wrapped in quotes so the worker receives the entry ID and the store
                // ID as two separate arguments, which together locate the message.
                Launch("\"" + entry + "\" \"" + folder.StoreID + "\"");
            }
            catch (Exception ex) { MessageBox.Show(ex.Message, "BLoc Email Suite AI Reply", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        public void OnPolish(IRibbonControl control)
        {
            // Unlike OnAIReply, no item or store ID is passed, only the mode flag.
            try { Launch("--polish"); } catch (Exception ex) { MessageBox.Show(ex.Message, "BLoc Email Suite AI Reply", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        public void OnSettings(IRibbonControl control)
        {
            try { Launch("--settings"); } catch (Exception ex) { MessageBox.Show(ex.Message, "BLoc Email Suite AI Reply", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        public void OnActivate(IRibbonControl control)
        {
            try { Launch("--activate"); } catch (Exception ex) { MessageBox.Show(ex.Message, "BLoc Email Suite AI Reply", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        private static void Launch(string arguments)
        {
            // The worker is resolved from the add-in assembly's own folder, not the current
            // directory, and that folder also becomes its working directory.
            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string path = Path.Combine(directory, "RalridexEmailTools.exe");
            if (!File.Exists(path)) throw new FileNotFoundException("AI Reply worker is missing. Reinstall the tool.");
            var info = new ProcessStartInfo(path, "--ai-worker " + arguments);
            // Without the shell and with CreateNoWindow, the worker starts without a console
            // window appearing.
            info.WorkingDirectory = directory; info.UseShellExecute = false; info.CreateNoWindow = true;
            // Process.Start may return null, hence the null-conditional; the handle is disposed at
            // once, so the add-in never waits for the worker or reads its exit code.
            Process.Start(info)?.Dispose();
        }
    }
}
