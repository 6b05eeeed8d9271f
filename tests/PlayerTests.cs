/*
 * tests that drive the media player control through the host interfaces: property writes and
 * reads, actions sent through DO, and design-time parameter dialogs, each checked against the
 * embedded Windows Media Player. Every test builds its controls on an EPForm with Host.NewControl,
 * which must come before any property or action call. Run mode is chosen per control: run-mode
 * controls act on the player at once, design-mode ones only record settings or show dialogs. Media
 * comes from silent WAV files made by Host.MakeWav, and anything asynchronous is awaited with
 * Host.Pump.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using AxWMPLib;
using EPControl;
using Xunit;

namespace EPWinMedia9.Tests
{
    public class PlayerTests
    {
        /// <summary>
        /// property indexes shared by setProperty and getProperty; TextTests expects index 8 to be
        /// named "Filename".
        /// </summary>
        const int ID_Filename = 8, ID_AutoStart = 18, ID_Playing = 29, ID_PlayList = 30, ID_CurMedia = 31, ID_PlayListCount = 34;

        [Fact]
        public void SettingAPropertyAppliesIt()
        {
            string wav = Host.MakeWav(1);
            // the copy sits in the base directory so that the bare name "rel.wav" set below is
            // expected to resolve to this full path.
            string rel = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rel.wav");
            File.Copy(wav, rel, true);
            using (EPForm frm = new EPForm())
            {
                // other is added first, so ctl starts at index 1 of frm.Controls; the z-order
                // checks with property 35 depend on that.
                clsEPWinMedia9 other = Host.NewControl(frm, true);
                clsEPWinMedia9 ctl = Host.NewControl(frm, true);
                IProperties props = ctl;
                AxWindowsMediaPlayer ax = Host.Player(ctl);
                props.setProperty(ID_Filename, null, wav);
                // with AutoStart still at its default, setting Filename in run mode is expected to
                // start playback at once.
                Assert.Equal(true, Host.Get(ctl, ID_Playing));
                Assert.Equal("file://" + wav, Host.Get(ctl, ID_CurMedia));
                props.setProperty(ID_Filename, null, "rel.wav");
                Assert.Equal("file://" + rel, ax.URL);
                props.setProperty(ID_Filename, null, "mms://media/a.wma");
                Assert.Equal("mms://media/a.wma", ax.URL);

                props.setProperty(1, null, 5);
                props.setProperty(2, null, 6);
                props.setProperty(3, null, 200);
                // a height of 0 is expected to leave 100, as the Rectangle below shows.
                props.setProperty(4, null, 0);
                Assert.Equal(new Rectangle(5, 6, 200, 100), ctl.Bounds);
                props.setProperty(6, null, false);
                props.setProperty(5, null, false);
                Assert.False(ctl.Visible);
                Assert.False(ctl.Enabled);
                // nine values go to properties 9 to 17, so the trailing 0 lands on 17 and is then
                // replaced by 70 below; the joined string checks each one against its player
                // member in order.
                object[] values = { false, true, true, true, false, "mini", 3, true, 0 };
                for (int i = 0; i < values.Length; i++)
                    props.setProperty(9 + i, null, values[i]);
                props.setProperty(17, null, 70);
                props.setProperty(ID_AutoStart, null, false);
                Assert.Equal("False True True True False mini 3 True 70 False", string.Join(" ", ax.enableContextMenu, ax.fullScreen,
                    ax.stretchToFit, ax.windowlessVideo, ax.Ctlenabled, ax.uiMode, ax.playCount, ax.mute, ax.volume, ax.autoStart));
                clsFileList list = new clsFileList();
                list.AddFile("a.wav");
                list.AddFile("b.wav");
                props.setProperty(ID_PlayList, null, list);
                Assert.Equal(2, ax.currentPlaylist.count);
                // 35 with 5 is expected to move ctl to index 0, and -1 to put other back in front
                // of it.
                props.setProperty(35, null, 5);
                Assert.Same(ctl, frm.Controls[0]);
                props.setProperty(35, null, -1);
                Assert.Same(other, frm.Controls[0]);
                props.setProperty(37, null, DockStyle.Fill);
                Assert.Equal(DockStyle.Fill, ctl.Dock);

                // a design-mode control is expected to keep the Filename without playing, stay
                // visible after Visible is set to false, and mark itself Changed.
                clsEPWinMedia9 design = Host.NewControl(frm, false);
                ((IProperties)design).setProperty(ID_Filename, null, wav);
                ((IProperties)design).setProperty(6, null, false);
                Assert.Equal(false, Host.Get(design, ID_Playing));
                Assert.True(design.Visible);
                Assert.True(((IProperties)design).Changed);
            }
            File.Delete(rel);
        }

        [Fact]
        public void ReadingAPropertyGivesTheLiveValue()
        {
            string wav = Host.MakeWav(0.5);
            using (EPForm frm = new EPForm())
            {
                clsEPWinMedia9 ctl = Host.NewControl(frm, true);
                ((IProperties)ctl).setProperty(ID_Filename, null, wav);
                // 0.5 s at 8000 one-byte samples is a 4000-byte data chunk, and property 36 is
                // expected to report 0.5 to three decimals.
                Assert.Equal(0.5, (double)Host.Get(ctl, 36), 3);
                // waits until property 22 passes 0.1, which shows the live value being read during
                // playback.
                Assert.True(Host.Pump(() => (double)Host.Get(ctl, 22) > 0.1));
                Assert.Equal(true, Host.Get(ctl, ID_Playing));
                Assert.Equal("file://" + wav, Host.Get(ctl, ID_CurMedia));
                Assert.Equal("file://" + wav, Host.Get(ctl, 32));
                Assert.Equal(1, Host.Get(ctl, ID_PlayListCount));
                clsFileList list = (clsFileList)Host.Get(ctl, ID_PlayList);
                Assert.Equal("file://" + wav, list[0].getCoreValue());
                Assert.Equal("1 False False", string.Join(" ", Host.Get(ctl, 23), Host.Get(ctl, 25), Host.Get(ctl, 26)));
                // the half-second file should finish well inside Pump's 3 s limit, after which
                // Playing reads false.
                Assert.True(Host.Pump(() => Host.Get(ctl, ID_Playing).Equals(false)));
                // Bounds is set on the control directly, so properties 1 to 4 must read the
                // current geometry, not a stored copy.
                ctl.Bounds = new Rectangle(7, 8, 90, 60);
                Assert.Equal("7 8 90 60", string.Join(" ", Host.Get(ctl, 1), Host.Get(ctl, 2), Host.Get(ctl, 3), Host.Get(ctl, 4)));
            }
        }

        [Fact]
        public void TransportActions()
        {
            string a = Host.MakeWav(1), b = Host.MakeWav(1);
            using (EPForm frm = new EPForm())
            {
                clsEPWinMedia9 ctl = Host.NewControl(frm, true);
                IPerformer p = ctl;
                AxWindowsMediaPlayer ax = Host.Player(ctl);
                ((IProperties)ctl).setProperty(ID_AutoStart, null, false);
                string url = ax.URL;
                // an empty file name must leave the player's URL unchanged.
                p.DO(Host.Action(p, 5, ""), null, null);
                Assert.Equal(url, ax.URL);
                p.DO(Host.Action(p, 5, a), null, null);
                Assert.Equal("file://" + a, ax.currentMedia.sourceURL);
                // opening through action 5 is also expected to update the Filename property.
                Assert.Equal(a, Host.Get(ctl, ID_Filename));
                int[] methods = { 7, 6, 2, 3, 9 };
                string states = "";
                foreach (int m in methods)
                {
                    p.DO(Host.Action(p, m), null, null);
                    states += (int)ax.playState;
                }
                // each digit is the integer playState read straight after actions 7, 6, 2, 3 and 9
                // in that order.
                Assert.Equal("32451", states);
                ax.currentPlaylist.appendItem(ax.newMedia(b));
                p.DO(Host.Action(p, 4), null, null);
                Assert.Equal(b, ax.currentMedia.sourceURL);
                p.DO(Host.Action(p, 8), null, null);
                Assert.Equal("file://" + a, ax.currentMedia.sourceURL);
            }
        }

        [Fact]
        public void PlaylistActions()
        {
            using (EPForm frm = new EPForm())
            {
                clsEPWinMedia9 ctl = Host.NewControl(frm, true);
                IPerformer p = ctl;
                // action 20 empties the playlist first, so the counts below start from zero.
                p.DO(Host.Action(p, 20), null, null);
                foreach (string f in new[] { "a.wav", "b.wav", "c.wav" })
                    p.DO(Host.Action(p, 17, f), null, null);
                p.DO(Host.Action(p, 18, "b.wav"), null, null);
                // with two entries left, action 19 with 5 is expected to leave the count at 2.
                p.DO(Host.Action(p, 19, 5), null, null);
                Assert.Equal(2, Host.Get(ctl, ID_PlayListCount));
                p.DO(Host.Action(p, 21, "c.wav"), null, null);
                // property 33 reports true for c.wav while it is in the list, and false after
                // action 19 with 1.
                Assert.Equal(true, Host.Get(ctl, 33));
                p.DO(Host.Action(p, 19, 1), null, null);
                p.DO(Host.Action(p, 21, "c.wav"), null, null);
                Assert.Equal(false, Host.Get(ctl, 33));
                p.DO(Host.Action(p, 20), null, null);
                Assert.Equal(0, Host.Get(ctl, ID_PlayListCount));
            }
        }

        [Fact]
        public void LayoutActions()
        {
            using (EPForm frm = new EPForm())
            {
                // a first control is added so that action 22 has something to move ctl in front
                // of.
                Host.NewControl(frm, true);
                clsEPWinMedia9 ctl = Host.NewControl(frm, true);
                IPerformer p = ctl;
                p.DO(Host.Action(p, 1, new Point(30, 40)), null, null);
                Assert.Equal(new Point(30, 40), ctl.Location);
                p.DO(Host.Action(p, 22), null, null);
                Assert.Same(ctl, frm.Controls[0]);
                // action 0 takes a property descriptor and a value; PropertyID 3 is expected to
                // set Width.
                clsPerformerProp prop = new clsPerformerProp();
                prop.PropertyID = 3;
                p.DO(Host.Action(p, 0, prop, 250), null, null);
                Assert.Equal(250, ctl.Width);
            }
        }

        [Fact]
        public void CDAndDVDActions()
        {
            // the CD and DVD actions write their commands to standard error, so it is captured
            // here and restored in finally even when an assertion fails.
            StringWriter err = new StringWriter();
            TextWriter stderr = Console.Error;
            Console.SetError(err);
            try
            {
                using (EPForm frm = new EPForm())
                {
                    clsEPWinMedia9 ctl = Host.NewControl(frm, true);
                    IPerformer p = ctl;
                    p.DO(Host.Action(p, 10, "D:"), null, null);
                    p.DO(Host.Action(p, 11, "D:", 2, 3), null, null);
                    Assert.Equal("wmpdvd://D/2/3", Host.Player(ctl).URL);
                    p.DO(Host.Action(p, 11, "D:", 2, 3, Path.GetTempPath()), null, null);
                    Assert.Equal("wmpdvd://D/2/3?contentdir=" + Path.GetTempPath(), Host.Player(ctl).URL);
                    p.DO(Host.Action(p, 11, 0, 0, 3), null, null);
                    Assert.Equal("wmpdvd://D", Host.Player(ctl).URL);
                    for (int m = 12; m <= 15; m++)
                        p.DO(Host.Action(p, m), null, null);
                }
            }
            finally
            {
                Console.SetError(stderr);
            }
            // each written line becomes a trailing "|"; action 11 writes nothing, and actions 12
            // to 15 write one line each in order.
            Assert.Equal("eject D:|dvd back|dvd resume|dvd titleMenu|dvd topMenu|",
                err.ToString().Replace(Environment.NewLine, "|"));
        }

        [Fact]
        public void CDDriveProperty()
        {
            using (EPForm frm = new EPForm())
            {
                Host.NewControl(frm, false);
                clsPropCDDriveDesc desc = new clsPropCDDriveDesc();
                // the first drive offered is D:, and it can be set either by index 0 or by name,
                // while E: is refused.
                Assert.Equal("D:", desc.GetSelectionList()[0].sName);
                Assert.True(desc.objProperty.setProperty(0));
                Assert.True(desc.objProperty.setProperty("D:"));
                Assert.False(desc.objProperty.setProperty("E:"));
                Assert.Equal("D:", desc.ToDispString());
                MemoryStream ms = new MemoryStream();
                new BinaryFormatter().Serialize(ms, desc.objProperty);
                ms.Position = 0;
                // after a BinaryFormatter round trip the copy keeps the index 0 as its core value
                // and still displays D:.
                clsPropCDDrive copy = (clsPropCDDrive)new BinaryFormatter().Deserialize(ms);
                Assert.Equal(0, copy.getCoreValue());
                Assert.Equal("D:", copy.ToDispString());
            }
        }

        [Fact]
        public void DesignTimeActionParameters()
        {
            // a 0.1 s file is enough because only its path goes into the dialog.
            string wav = Host.MakeWav(0.1);
            using (EPForm frm = new EPForm())
            {
                IPerformer p = Host.NewControl(frm, false);
                clsAction open = new clsAction(p.getMethod(5));
                // Answer is queued before SetActionParameters because the dialog is modal; the
                // timer fills the combo box and presses Open.
                Host.Answer(wav, "Open");
                Assert.Equal(DialogResult.OK, p.SetActionParameters(p.getMethod(5), open));
                Assert.Equal(wav, open.methodParams[0].getCoreValue());
                // pressing Cancel is expected to make SetActionParameters return Ignore.
                Host.Answer(null, "Cancel");
                Assert.Equal(DialogResult.Ignore, p.SetActionParameters(p.getMethod(5), new clsAction(p.getMethod(5))));
                clsAction eject = new clsAction(p.getMethod(10));
                Host.Answer(null, "OK");
                Assert.Equal(DialogResult.OK, p.SetActionParameters(p.getMethod(10), eject));
                Assert.Equal("D:", eject.methodParams[0].ToDispString());
                Host.Answer(null, "Cancel");
                Assert.Equal(DialogResult.Ignore, p.SetActionParameters(p.getMethod(10), new clsAction(p.getMethod(10))));
                // action 7 has no parameters, so no Answer is queued; the call must return Ignore
                // without opening a dialog, or the test would block.
                Assert.Equal(DialogResult.Ignore, p.SetActionParameters(p.getMethod(7), new clsAction(p.getMethod(7))));
            }
        }
    }
}
