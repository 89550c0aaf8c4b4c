// Does the host's part, as SQL Server Management Studio does, on the stand-in host: loads the
// add-in, opens a query window on a .sql file, selects a text in it, clicks one of the add-in's menu
// items, prints the query window and each file the add-in opened, and unloads the add-in.
using System;
using Extensibility;
using MireRex_SSMS_Tools_2012;
using SsmsHost;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: RunAddin <file.sql> <menu item> [<text to select>]");
            return 2;
        }

        Host host = new Host();
        Connect addin = new Connect();
        Array custom = new object[0];
        addin.OnConnection(host.DTE, ext_ConnectMode.ext_cm_Startup, host.AddIn, ref custom);
        addin.OnStartupComplete(ref custom);

        HostWindow query = host.OpenQueryWindow(args[0]);
        if (args.Length > 2)
            query.Select(args[2]);
        if (!host.Click(args[1]))
            Console.WriteLine("The add-in has no menu item \"{0}\".", args[1]);

        Console.WriteLine("== {0}", query.Caption);
        Console.WriteLine(query.Content);
        foreach (HostWindow opened in host.OpenedFiles)
        {
            Console.WriteLine("== {0}", opened.FullName);
            Console.WriteLine(opened.Content);
        }

        addin.OnBeginShutdown(ref custom);
        addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        return 0;
    }
}
