// Stand-in for the Office interop assemblies (Extensibility, Microsoft.Office.Core,
// Microsoft.Office.Interop.Outlook) and Outlook's object model, which can't be had here. It holds
// only what Connect uses; Outlook's objects are plain classes whose values a host sets.
using System;
using System.Collections.Generic;

namespace Extensibility
{
    public enum ext_ConnectMode { }
    public enum ext_DisconnectMode { }

    public interface IDTExtensibility2
    {
        void OnConnection(object app, ext_ConnectMode mode, object addIn, ref Array custom);
        void OnDisconnection(ext_DisconnectMode mode, ref Array custom);
        void OnAddInsUpdate(ref Array custom);
        void OnStartupComplete(ref Array custom);
        void OnBeginShutdown(ref Array custom);
    }
}

namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility { string GetCustomUI(string ribbonId); }
    public interface IRibbonControl { object Context { get; } }

    // What a host hands to the ribbon callbacks.
    public class RibbonControl : IRibbonControl { public object Context { get; set; } }
}

namespace Microsoft.Office.Interop.Outlook
{
    public class Application
    {
        public Explorer Explorer { get; set; }
        public Explorer ActiveExplorer() { return Explorer; }
    }

    public class Explorer { public Selection Selection { get; } = new Selection(); }

    // Counts from 1, as Outlook's collections do.
    public class Selection : List<object> { public new object this[int index] => base[index - 1]; }

    public class MailItem { public string EntryID { get; set; } public object Parent { get; set; } }
    public class MeetingItem { public string EntryID { get; set; } public object Parent { get; set; } }
    public class MAPIFolder { public string StoreID { get; set; } }
}
