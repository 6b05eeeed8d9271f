// Stand-in for Windows Media Player's ActiveX control wrapper (AxWMPLib): Mono's AxHost hosts nothing,
// so this is a plain Control that plays the player's part: it opens a playlist's files, keeps the play
// state and a position that a timer moves on in real time, and raises the player's events. It shows
// and sounds nothing. Buffering, CdromMediaChange, MarkerHit and Disconnect are never raised here:
// nothing streams, changes discs or has markers.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using WMPLib;

namespace AxWMPLib
{
    public delegate void _WMPOCXEvents_MouseDownEventHandler(object sender, _WMPOCXEvents_MouseDownEvent e);
    public delegate void _WMPOCXEvents_MouseMoveEventHandler(object sender, _WMPOCXEvents_MouseMoveEvent e);
    public delegate void _WMPOCXEvents_MouseUpEventHandler(object sender, _WMPOCXEvents_MouseUpEvent e);
    public delegate void _WMPOCXEvents_KeyDownEventHandler(object sender, _WMPOCXEvents_KeyDownEvent e);
    public delegate void _WMPOCXEvents_KeyUpEventHandler(object sender, _WMPOCXEvents_KeyUpEvent e);
    public delegate void _WMPOCXEvents_BufferingEventHandler(object sender, _WMPOCXEvents_BufferingEvent e);
    public delegate void _WMPOCXEvents_ClickEventHandler(object sender, _WMPOCXEvents_ClickEvent e);
    public delegate void _WMPOCXEvents_DoubleClickEventHandler(object sender, _WMPOCXEvents_DoubleClickEvent e);
    public delegate void _WMPOCXEvents_CdromMediaChangeEventHandler(object sender, _WMPOCXEvents_CdromMediaChangeEvent e);
    public delegate void _WMPOCXEvents_MarkerHitEventHandler(object sender, _WMPOCXEvents_MarkerHitEvent e);
    public delegate void _WMPOCXEvents_CurrentMediaItemAvailableEventHandler(object sender, _WMPOCXEvents_CurrentMediaItemAvailableEvent e);
    public delegate void _WMPOCXEvents_OpenStateChangeEventHandler(object sender, _WMPOCXEvents_OpenStateChangeEvent e);
    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);
    public delegate void _WMPOCXEvents_PositionChangeEventHandler(object sender, _WMPOCXEvents_PositionChangeEvent e);
    public delegate void _WMPOCXEvents_DisconnectEventHandler(object sender, _WMPOCXEvents_DisconnectEvent e);
    public delegate void _WMPOCXEvents_EndOfStreamEventHandler(object sender, _WMPOCXEvents_EndOfStreamEvent e);

    public class _WMPOCXEvents_MouseDownEvent
    {
        public short nButton, nShiftState;
        public int fX, fY;
        public _WMPOCXEvents_MouseDownEvent(short button, short shiftState, int x, int y)
        {
            nButton = button; nShiftState = shiftState; fX = x; fY = y;
        }
    }
    public class _WMPOCXEvents_MouseMoveEvent
    {
        public short nButton, nShiftState;
        public int fX, fY;
        public _WMPOCXEvents_MouseMoveEvent(short button, short shiftState, int x, int y)
        {
            nButton = button; nShiftState = shiftState; fX = x; fY = y;
        }
    }
    public class _WMPOCXEvents_MouseUpEvent
    {
        public short nButton, nShiftState;
        public int fX, fY;
        public _WMPOCXEvents_MouseUpEvent(short button, short shiftState, int x, int y)
        {
            nButton = button; nShiftState = shiftState; fX = x; fY = y;
        }
    }
    public class _WMPOCXEvents_KeyDownEvent
    {
        public short nKeyCode, nShiftState;
        public _WMPOCXEvents_KeyDownEvent(short keyCode, short shiftState)
        {
            nKeyCode = keyCode; nShiftState = shiftState;
        }
    }
    public class _WMPOCXEvents_KeyUpEvent
    {
        public short nKeyCode, nShiftState;
        public _WMPOCXEvents_KeyUpEvent(short keyCode, short shiftState)
        {
            nKeyCode = keyCode; nShiftState = shiftState;
        }
    }
    public class _WMPOCXEvents_BufferingEvent
    {
        public bool start;
    }
    public class _WMPOCXEvents_ClickEvent
    {
    }
    public class _WMPOCXEvents_DoubleClickEvent
    {
    }
    public class _WMPOCXEvents_CdromMediaChangeEvent
    {
        public int cdromNum;
    }
    public class _WMPOCXEvents_MarkerHitEvent
    {
        public int markerNum;
    }
    public class _WMPOCXEvents_CurrentMediaItemAvailableEvent
    {
        public string bstrItemName;
        public _WMPOCXEvents_CurrentMediaItemAvailableEvent(string itemName)
        {
            bstrItemName = itemName;
        }
    }
    public class _WMPOCXEvents_OpenStateChangeEvent
    {
        public int newState;
        public _WMPOCXEvents_OpenStateChangeEvent(int state)
        {
            newState = state;
        }
    }
    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;
        public _WMPOCXEvents_PlayStateChangeEvent(int state)
        {
            newState = state;
        }
    }
    public class _WMPOCXEvents_PositionChangeEvent
    {
        public double oldPosition, newPosition;
        public _WMPOCXEvents_PositionChangeEvent(double oldPos, double newPos)
        {
            oldPosition = oldPos; newPosition = newPos;
        }
    }
    public class _WMPOCXEvents_DisconnectEvent
    {
        public int result;
    }
    public class _WMPOCXEvents_EndOfStreamEvent
    {
        public int result;
    }

    /// <summary>the player control; GetOcx() gives the player object, which is the control itself</summary>
    public class AxWindowsMediaPlayer : Control, ISupportInitialize, WindowsMediaPlayer, IWMPControls, IWMPSettings
    {
        const int MEDIA_OPEN = 13;
        Timer tmPlay = new Timer();
        DateTime dtLast;
        string sURL = "";
        WMPPlaylist objPlaylist = new WMPPlaylist();
        IWMPMedia objMedia = null;
        int nCurrent = -1;
        bool bOpen = false;
        double dPosition = 0;

        public event _WMPOCXEvents_MouseDownEventHandler MouseDownEvent;
        public event _WMPOCXEvents_MouseMoveEventHandler MouseMoveEvent;
        public event _WMPOCXEvents_MouseUpEventHandler MouseUpEvent;
        public event _WMPOCXEvents_KeyDownEventHandler KeyDownEvent;
        public event _WMPOCXEvents_KeyUpEventHandler KeyUpEvent;
        public event _WMPOCXEvents_BufferingEventHandler Buffering;
        public event _WMPOCXEvents_ClickEventHandler ClickEvent;
        public event _WMPOCXEvents_DoubleClickEventHandler DoubleClickEvent;
        public event _WMPOCXEvents_CdromMediaChangeEventHandler CdromMediaChange;
        public event _WMPOCXEvents_MarkerHitEventHandler MarkerHit;
        public event _WMPOCXEvents_CurrentMediaItemAvailableEventHandler CurrentMediaItemAvailable;
        public event _WMPOCXEvents_OpenStateChangeEventHandler OpenStateChange;
        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        public event _WMPOCXEvents_PositionChangeEventHandler PositionChange;
        public event _WMPOCXEvents_DisconnectEventHandler Disconnect;
        public event _WMPOCXEvents_EndOfStreamEventHandler EndOfStream;

        public AxWindowsMediaPlayer()
        {
            tmPlay.Interval = 50;
            tmPlay.Tick += new EventHandler(tmPlay_Tick);
            autoStart = true;
            volume = 50;
            playCount = 1;
            enableContextMenu = true;
            Ctlenabled = true;
            uiMode = "full";
        }
        public void BeginInit()
        {
        }
        public void EndInit()
        {
        }
        public AxHost.State OcxState { get; set; }
        /// <summary>
        /// The real AxHost returns the hosted ActiveX object here, a COM object separate from the
        /// control itself.
        /// </summary>
        public object GetOcx()
        {
            return this;
        }

        public bool enableContextMenu { get; set; }
        public bool fullScreen { get; set; }
        public bool stretchToFit { get; set; }
        public bool windowlessVideo { get; set; }
        public bool Ctlenabled { get; set; }
        public string uiMode { get; set; }
        public bool autoStart { get; set; }
        public bool mute { get; set; }
        public int volume { get; set; }
        public int playCount { get; set; }
        public WMPPlayState playState { get; private set; }
        public IWMPCdromCollection cdromCollection { get; } = new WMPCdromCollection();
        public IWMPDvd dvd { get; } = new WMPDvd();

        /// <summary>setting it makes a one-item playlist and opens it</summary>
        public string URL
        {
            get { return sURL; }
            set
            {
                sURL = value;
                objPlaylist = new WMPPlaylist();
                objPlaylist.appendItem(newMedia(value));
                open(0);
            }
        }
        public IWMPMedia currentMedia
        {
            get { return objMedia; }
        }
        public IWMPPlaylist currentPlaylist
        {
            get { return objPlaylist; }
        }
        public IWMPMedia newMedia(string url)
        {
            return new WMPMedia(url);
        }
        public void close()
        {
            tmPlay.Stop();
            objMedia = null;
            bOpen = false;
            dPosition = 0;
            playState = WMPPlayState.wmppsUndefined;
        }

        /// <summary>makes an item of the playlist current; its file opens when it exists, and plays at once with autoStart</summary>
        void open(int index)
        {
            tmPlay.Stop();
            nCurrent = index;
            objMedia = objPlaylist[index];
            dPosition = 0;
            string path = ((WMPMedia)objMedia).LocalPath;
            bOpen = path != null && File.Exists(path);
            // A missing file or a non-local URL leaves nothing open and raises no event, whereas
            // the real player reports a media error.
            if (!bOpen)
                return;
            // Every open state from 8 up to MEDIA_OPEN is raised here, one after another, before
            // open returns; the real player raises its open states later and asynchronously as the
            // media loads.
            for (int state = 8; state <= MEDIA_OPEN; state++)
                if (OpenStateChange != null)
                    OpenStateChange(this, new _WMPOCXEvents_OpenStateChangeEvent(state));
            if (CurrentMediaItemAvailable != null)
                CurrentMediaItemAvailable(this, new _WMPOCXEvents_CurrentMediaItemAvailableEvent(Path.GetFileNameWithoutExtension(path)));
            if (autoStart)
                play();
        }
        void setState(WMPPlayState state)
        {
            if (playState == state)
                return;
            playState = state;
            if (PlayStateChange != null)
                PlayStateChange(this, new _WMPOCXEvents_PlayStateChangeEvent((int)state));
        }

        public double currentPosition
        {
            get { return dPosition; }
            set
            {
                double old = dPosition;
                dPosition = value;
                if (PositionChange != null)
                    PositionChange(this, new _WMPOCXEvents_PositionChangeEvent(old, value));
            }
        }
        /// <summary>
        /// Always 0 here because no media has markers; the real player gives the number of the
        /// current marker.
        /// </summary>
        public int currentMarker
        {
            get { return 0; }
        }
        public void play()
        {
            if (objMedia == null && objPlaylist.count > 0)
                open(0);
            if (!bOpen)
                return;
            dtLast = DateTime.Now;
            tmPlay.Start();
            setState(WMPPlayState.wmppsPlaying);
        }
        /// <summary>the position stops moving; an open media takes the new state</summary>
        void hold(WMPPlayState state)
        {
            tmPlay.Stop();
            if (bOpen)
                setState(state);
        }
        public void pause()
        {
            hold(WMPPlayState.wmppsPaused);
        }
        public void stop()
        {
            dPosition = 0;
            hold(WMPPlayState.wmppsStopped);
        }
        /// <summary>
        /// Scanning here only freezes the position, as pausing does, for both directions; the real
        /// player moves through the media at a raised rate instead.
        /// </summary>
        public void fastForward()
        {
            hold(WMPPlayState.wmppsScanForward);
        }
        public void fastReverse()
        {
            hold(WMPPlayState.wmppsScanReverse);
        }
        public void next()
        {
            if (nCurrent + 1 < objPlaylist.count)
                open(nCurrent + 1);
        }
        public void previous()
        {
            if (nCurrent > 0 && nCurrent - 1 < objPlaylist.count)
                open(nCurrent - 1);
        }
        void tmPlay_Tick(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            dPosition += (now - dtLast).TotalSeconds;
            dtLast = now;
            if (dPosition < objMedia.duration)
                return;
            tmPlay.Stop();
            dPosition = objMedia.duration;
            if (EndOfStream != null)
                EndOfStream(this, new _WMPOCXEvents_EndOfStreamEvent());
            setState(WMPPlayState.wmppsMediaEnded);
            // playCount is never consulted, so each item plays once before the playlist moves on,
            // while the real player repeats an item playCount times.
            if (nCurrent + 1 < objPlaylist.count)
            {
                open(nCurrent + 1);
                play();
            }
            else
                stop();
        }

        static short ShiftState(Keys keys)
        {
            return (short)(((keys & Keys.Shift) != 0 ? 1 : 0) | ((keys & Keys.Control) != 0 ? 2 : 0) | ((keys & Keys.Alt) != 0 ? 4 : 0));
        }
        static short Button(MouseEventArgs e)
        {
            return (short)(e.Button == MouseButtons.Left ? 1 : e.Button == MouseButtons.Right ? 2 : e.Button == MouseButtons.Middle ? 4 : 0);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (MouseDownEvent != null)
                MouseDownEvent(this, new _WMPOCXEvents_MouseDownEvent(Button(e), ShiftState(ModifierKeys), e.X, e.Y));
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (MouseMoveEvent != null)
                MouseMoveEvent(this, new _WMPOCXEvents_MouseMoveEvent(Button(e), ShiftState(ModifierKeys), e.X, e.Y));
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (MouseUpEvent != null)
                MouseUpEvent(this, new _WMPOCXEvents_MouseUpEvent(Button(e), ShiftState(ModifierKeys), e.X, e.Y));
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (KeyDownEvent != null)
                KeyDownEvent(this, new _WMPOCXEvents_KeyDownEvent((short)e.KeyCode, ShiftState(e.Modifiers)));
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (KeyUpEvent != null)
                KeyUpEvent(this, new _WMPOCXEvents_KeyUpEvent((short)e.KeyCode, ShiftState(e.Modifiers)));
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (ClickEvent != null)
                ClickEvent(this, new _WMPOCXEvents_ClickEvent());
        }
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (DoubleClickEvent != null)
                DoubleClickEvent(this, new _WMPOCXEvents_DoubleClickEvent());
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                tmPlay.Dispose();
            base.Dispose(disposing);
        }
    }
}
