using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using EPControl;

namespace EPWinMedia9.Tests
{
    /// <summary>does the host's part for the tests: a form with the control, media files, the message loop</summary>
    static class Host
    {
        public static clsEPWinMedia9 NewControl(EPForm frm, bool bRun)
        {
            clsAppGlobals.RunMode = bRun;
            clsEPWinMedia9 ctl = new clsEPWinMedia9();
            frm.Controls.Add(ctl);
            // The form is shown before OnDeserialize so that window handles exist. AxHost cannot
            // call into its ActiveX control until its handle is made.
            frm.Show();
            ((IPerformer)ctl).OnDeserialize();
            return ctl;
        }

        /// <summary>a silent 8 kHz, 8-bit mono WAV file lasting the given seconds</summary>
        public static string MakeWav(double seconds)
        {
            string sFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            // For example, 0.3 s gives 2400 data bytes, a RIFF size of 2436 (36 + 2400) and a file
            // of 2444 bytes.
            int nData = (int)(8000 * seconds);
            using (BinaryWriter w = new BinaryWriter(File.Create(sFile)))
            {
                // A char array goes through the writer's UTF-8 encoding, so these ASCII tags take
                // one byte per character.
                w.Write("RIFF".ToCharArray()); w.Write(36 + nData); w.Write("WAVEfmt ".ToCharArray());
                // The fmt chunk is 16 bytes: PCM (1), one channel, 8000 Hz, 8000 bytes a second
                // (8000 × 1 channel × 1 byte), block align 1, and 8 bits.
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000);
                w.Write((short)1); w.Write((short)8); w.Write("data".ToCharArray()); w.Write(nData);
                w.Write(new byte[nData]);
            }
            return sFile;
        }

        /// <summary>runs the message loop until the condition holds, for 3 s at the most</summary>
        public static bool Pump(Func<bool> until, int ms = 3000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!until() && sw.ElapsedMilliseconds < ms)
            {
                // The player's events arrive through the message loop of this thread, so the loop
                // has to run while waiting.
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            // The condition is checked once more so the result shows the final state, even when
            // time ran out.
            return until();
        }

        public static clsAction Action(IPerformer p, int methodID, params object[] values)
        {
            clsAction act = new clsAction(p.getMethod(methodID));
            for (int i = 0; i < values.Length; i++)
                act.methodParams[i].setProperty(values[i]);
            return act;
        }

        public static AxWMPLib.AxWindowsMediaPlayer Player(clsEPWinMedia9 ctl)
        {
            return (AxWMPLib.AxWindowsMediaPlayer)ctl.Controls[0];
        }

        /// <summary>answers the next modal dialog from a timer: types the text, if any, and presses the button</summary>
        public static void Answer(string sText, string sButton)
        {
            Timer tm = new Timer();
            tm.Interval = 100;
            tm.Tick += delegate
            {
                // While the top form is still the EPForm, the dialog has not opened yet, and the
                // next tick tries again.
                Form dlg = Application.OpenForms[Application.OpenForms.Count - 1];
                if (dlg is EPForm)
                    return;
                // The timer is disposed before answering, so it acts on one dialog only.
                tm.Dispose();
                foreach (Control c in All(dlg))
                    if (sText != null && c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
                        c.Text = sText;
                foreach (Control c in All(dlg))
                    if (c is Button && c.Text.Replace("&", "") == sButton)
                    {
                        ((Button)c).PerformClick();
                        return;
                    }
            };
            tm.Start();
        }
        static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            // This is depth first, and a parent comes before its children.
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }

        /// <summary>gives a control input through its protected handler, as Windows Forms does</summary>
        public static void Input(Control c, string sHandler, EventArgs e)
        {
            // GetMethod finds the method declared on Control, and Invoke dispatches virtually, so
            // any override in the player runs. A handler name that does not exist gives null and
            // throws here.
            typeof(Control).GetMethod(sHandler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(c, new object[] { e });
        }

        /// <summary>gives each event a task that writes the event's name, and its input where it has one, to the log</summary>
        public static void Record(IPerformer p, System.Collections.Generic.List<string> log, params int[] ids)
        {
            foreach (int id in ids)
            {
                // Each task keeps its own ID for the name it logs.
                int eventID = id;
                p.getEventByID(id).getBaseEvent().setTask(new clsTask(delegate(object sender, EventArgs e)
                {
                    MouseEventArgs m = e as MouseEventArgs;
                    KeyEventArgs k = e as KeyEventArgs;
                    log.Add(p.getEventNameByID(eventID) + (m != null ? " " + m.Button + m.X : k != null ? " " + k.KeyData : ""));
                }));
            }
        }

        public static object Get(clsEPWinMedia9 ctl, int index)
        {
            return ((IProperties)ctl).getProperty(index, null);
        }
    }
}
