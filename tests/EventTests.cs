/*
 * Runs the control on a real form through IPerformer and IProperties and checks what the host
 * sees. This covers which events fire and in what order, how an action hands a host task to an
 * event, and how properties come through saving, data binding, design mode and closing. Several
 * tests play short generated wave files, wait on player events with Host.Pump and assert on logged
 * event names. The tests change static clsAppGlobals state, and parallel test runs are turned off
 * for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using EPControl;
using Xunit;

namespace EPWinMedia9.Tests
{
    public class EventTests
    {
        const int ID_Filename = 8, ID_Playing = 29, ID_CurMedia = 31;

        [Fact]
        public void AssignActsGivesAnEventTheHostsTask()
        {
            using (EPForm frm = new EPForm())
            {
                clsEPWinMedia9 ctl = Host.NewControl(frm, true);
                IPerformer p = ctl;
                string asked = null;
                int fired = 0;
                // Records how it is asked and returns a task that counts its runs; bIsTask is left
                // false below, and the expected answer has bAction True.
                clsAppGlobals.OnLoadEventHandler = delegate(bool bAction, int id)
                {
                    asked = bAction + " " + id;
                    return new clsTask(delegate { fired++; });
                };
                clsEventID evt = new clsEventID();
                evt.EventID = 999;
                clsPerformerActions acts = new clsPerformerActions();
                acts.ActionID = 7;
                // An event ID the control does not have, 999, never reaches the handler.
                p.DO(Host.Action(p, 16, evt, acts), null, null);
                Assert.Null(asked);
                evt.EventID = 203;
                p.DO(Host.Action(p, 16, evt, acts), null, null);
                // The handler is removed before the click, so the "True 7" checked below can only
                // come from the DO call with event 203. The control keeps the task it got then and
                // runs it once for the click.
                clsAppGlobals.OnLoadEventHandler = null;
                Host.Input(Host.Player(ctl), "OnClick", EventArgs.Empty);
                Assert.Equal("True 7", asked);
                Assert.Equal(1, fired);
            }
        }

        [Fact]
        public void PlayerEventsReachTheControlsEvents()
        {
            string wav = Host.MakeWav(0.3);
            using (EPForm frm = new EPForm())
            {
                clsEPWinMedia9 ctl = Host.NewControl(frm, true);
                IPerformer p = ctl;
                List<string> log = new List<string>();
                // Tasks that log event names are set on these events. The assert below fixes their
                // exact order from opening the file to its end.
                Host.Record(p, log, 20908, 20909, 20910, 20911, 20912, 20913, 207, 209, 210, 212, 21903);
                object endMedia = null;
                p.getEventByID(21908).getBaseEvent().setTask(new clsTask(delegate
                {
                    log.Add("MediaEnded");
                    // Read inside the task, so it is the value at the moment MediaEnded fires.
                    endMedia = Host.Get(ctl, 32);
                }));
                ((IProperties)ctl).setProperty(ID_Filename, null, wav);
                // Pump gives true once the condition holds; setting the file name alone starts
                // playback here, with no play action.
                Assert.True(Host.Pump(() => log.Contains("MediaEnded")));
                Assert.Equal("MediaChanging MediaLocating MediaConnecting MediaLoading MediaOpening MediaOpen ItemAvailable"
                    + " PlayStateChange PositionChange Playing EndOfStream PlayStateChange PlayStateChange MediaEnded", string.Join(" ", log));
                // Property 20 gives the file name without its folder or extension.
                Assert.Equal(Path.GetFileNameWithoutExtension(wav), Host.Get(ctl, 20));
                Assert.Equal("file://" + wav, endMedia);

                log.Clear();
                ((IProperties)ctl).setProperty(18, null, false);
                p.DO(Host.Action(p, 5, wav), null, null);
                p.DO(Host.Action(p, 7), null, null);
                p.DO(Host.Action(p, 6), null, null);
                // False means no MediaEnded was logged within the wait of 1200 that Pump was
                // given.
                Assert.False(Host.Pump(() => log.Contains("MediaEnded"), 1200));
                p.DO(Host.Action(p, 7), null, null);
                p.DO(Host.Action(p, 9), null, null);
                Assert.False(Host.Pump(() => log.Contains("MediaEnded"), 1200));
            }
        }

        [Fact]
        public void InputEvents()
        {
            string wav = Host.MakeWav(0.1);
            using (EPForm frm = new EPForm())
            {
                clsEPWinMedia9 ctl = Host.NewControl(frm, true);
                Control ax = Host.Player(ctl);
                List<string> log = new List<string>();
                Host.Record(ctl, log, 0, 1, 2, 3, 4, 203, 204);
                // The expected log keeps only the button and X of each mouse event, such as Right3
                // from X 3. Keys show with their modifiers as Keys prints them.
                Host.Input(ax, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 3, 4, 0));
                Host.Input(ax, "OnMouseMove", new MouseEventArgs(MouseButtons.Middle, 0, 5, 6, 0));
                Host.Input(ax, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 7, 8, 0));
                Host.Input(ax, "OnKeyDown", new KeyEventArgs(Keys.A | Keys.Shift | Keys.Control));
                Host.Input(ax, "OnKeyUp", new KeyEventArgs(Keys.B | Keys.Alt));
                Host.Input(ax, "OnClick", EventArgs.Empty);
                ((IProperties)ctl).setProperty(27, null, true);
                // With property 27 set true, the double-click brings the file given to Host.Answer
                // into the player, as the current-media assert shows.
                Host.Answer(wav, "Open");
                Host.Input(ax, "OnDoubleClick", EventArgs.Empty);
                Assert.Equal("MouseDown Right3|MouseMove Middle5|MouseUp Left7|KeyDown A, Shift, Control|KeyUp B, Alt|Click|DoubleClick",
                    string.Join("|", log));
                Assert.Equal("file://" + wav, Host.Get(ctl, ID_CurMedia));

                log.Clear();
                // In design mode no recorded event is logged, neither from loading media nor from
                // a click; Pump only waits out its 300 here, and its result is not used.
                clsAppGlobals.RunMode = false;
                Host.Record(ctl, log, 20913, 21903);
                ((IPerformer)ctl).DO(Host.Action(ctl, 5, wav), null, null);
                Host.Input(ax, "OnClick", EventArgs.Empty);
                Host.Pump(() => log.Count > 0, 300);
                Assert.Empty(log);
            }
        }

        [Fact]
        public void SaveAndLoad()
        {
            string wav = Host.MakeWav(1);
            MemoryStream ms = new MemoryStream();
            using (EPForm frm = new EPForm())
            {
                // Saved from a design-mode control and loaded into a run-mode one.
                clsEPWinMedia9 ctl = Host.NewControl(frm, false);
                ((IProperties)ctl).setProperty(ID_Filename, null, wav);
                ((IProperties)ctl).setProperty(17, null, 30);
                ((IProperties)ctl).setProperty(1, null, 12);
                new BinaryFormatter().Serialize(ms, ctl);
            }
            using (EPForm frm = new EPForm())
            {
                clsAppGlobals.RunMode = true;
                ms.Position = 0;
                clsEPWinMedia9 ctl = (clsEPWinMedia9)new BinaryFormatter().Deserialize(ms);
                // The control is added to its form before OnDeserialize, which is followed by
                // checks of the saved volume (property 17) and Left (property 1).
                frm.Controls.Add(ctl);
                ((IPerformer)ctl).OnDeserialize();
                Assert.Equal(30, Host.Player(ctl).volume);
                Assert.Equal(12, ctl.Left);
                // The player is closed first, so the playing state checked after OnDeserialize2
                // must come from that call starting the saved file again.
                Host.Player(ctl).close();
                ((IDeserialize2)ctl).OnDeserialize2();
                Assert.Equal(true, Host.Get(ctl, ID_Playing));
                Assert.Equal("file://" + wav, Host.Get(ctl, ID_CurMedia));
            }
        }

        [Fact]
        public void DataBinding()
        {
            string a = Host.MakeWav(1), b = Host.MakeWav(1), c = Host.MakeWav(1);
            DataTable table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("File", typeof(string));
            table.Rows.Add(1, a);
            table.Rows.Add(2, b);
            EPTable epTable = new EPTable(table);
            using (EPForm frm = new EPForm())
            {
                clsEPWinMedia9 ctl = Host.NewControl(frm, true);
                DataBind bind = new DataBind();
                bind.Table = epTable;
                bind.BoundField = "File";
                ((IProperties)ctl).setProperty(28, null, bind);
                // With property 28 bound to the File column, each row move loads that row's file
                // and plays it.
                epTable.MoveTo(0);
                Assert.Equal(true, Host.Get(ctl, ID_Playing));
                Assert.Equal("file://" + a, Host.Get(ctl, ID_CurMedia));
                // Row -1 leaves no current row, and playback stops.
                epTable.MoveTo(-1);
                Assert.Equal(false, Host.Get(ctl, ID_Playing));
                epTable.MoveTo(1);
                Assert.Equal("file://" + b, Host.Get(ctl, ID_CurMedia));
                ((IProperties)ctl).setProperty(ID_Filename, null, c);
                // The new file name went into the bound field of the current row, row 1, only; row
                // 0 keeps its file.
                Assert.Equal(c, table.Rows[1]["File"]);
                Assert.Equal(a, table.Rows[0]["File"]);
            }
        }

        [Fact]
        public void ClosingAndLanguageChange()
        {
            string wav = Host.MakeWav(1);
            using (EPForm frm = new EPForm())
            {
                clsEPWinMedia9 ctl = Host.NewControl(frm, true);
                IPerformer p = ctl;
                ((IProperties)ctl).setProperty(ID_Filename, null, wav);
                p.DO(Host.Action(p, 9), null, null);
                // A language change leaves playback running.
                p.OnLanguageChange();
                Assert.Equal(true, Host.Get(ctl, ID_Playing));

                // After AppClosing and the switch to design mode, setting Left to 40 does not move
                // the control, and action 9 leaves the player playing.
                clsAppGlobals.AppClosing();
                clsAppGlobals.RunMode = false;
                ((IProperties)ctl).setProperty(1, null, 40);
                p.DO(Host.Action(p, 9), null, null);
                Assert.NotEqual(40, ctl.Left);
                Assert.Equal(WMPLib.WMPPlayState.wmppsPlaying, Host.Player(ctl).playState);
            }
        }
    }
}
