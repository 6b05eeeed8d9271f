using System;
using System.IO;
using System.Windows.Forms;
using EPControl;

namespace EPWinMedia9.Example
{
    /// <summary>
    /// does the host's part: a form filled by the player, a task for each of its events that prints
    /// the event's name, and the media file named on the command line
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            clsAppGlobals.RunMode = true;
            EPForm frm = new EPForm();
            clsEPWinMedia9 ctl = new clsEPWinMedia9();
            ctl.Dock = DockStyle.Fill;
            frm.Controls.Add(ctl);
            IPerformer p = ctl;
            p.setDefault();
            for (int i = 0; i < p.getEventCount(); i++)
            {
                clsEPEvent evt = p.getEventByIndex(i).getBaseEvent();
                PrintName(p, evt);
                if (evt is clsMultiEvent)
                    foreach (clsEPEvent subEvent in ((clsMultiEvent)evt).Events)
                        PrintName(p, subEvent);
            }
            if (args.Length > 0)
                ((IProperties)ctl).setProperty(8, null, Path.GetFullPath(args[0]));
            frm.FormClosing += delegate { clsAppGlobals.AppClosing(); };
            Application.Run(frm);
        }

        static void PrintName(IPerformer p, clsEPEvent evt)
        {
            int id = evt.EventID;
            evt.setTask(new clsTask(delegate { Console.WriteLine(p.getEventNameByID(id)); }));
        }
    }
}
