/*
 * Wraps the media player ActiveX control as a form element that the host designer and runtime
 * drive through numbered properties, events and actions. Property values live in the propDescs
 * descriptor array. OnPropertyChange pushes a stored value into the player, and the indexer pulls
 * live player state back before a value is read. Player callbacks become numbered events;
 * play-state changes are queued and replayed on a short timer, and a one-second watcher raises the
 * media-ended event when playback stops without one. Media loaded from the Filename property, an
 * Open action, a data row or deserialization all go through the same stop, set URL, rewind and
 * watch sequence.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using EPControl;
using AxWMPLib;

namespace EPWinMedia9
{
    /// <summary>
    /// Serializable so a designed form can be saved and restored. GetObjectData and the
    /// serialization constructor both hand the work to clsPerformerSerializer, which reads or fills
    /// the same propDescs array that Init builds.
    /// </summary>
    [Serializable]
    public class clsEPWinMedia9 : UserControl, IPerformer, Iepid, IProperties, ISerializable, IUIResource, IControlAttributes, IDeserialize2
    {
        /// <summary>
        /// Reported through IPerformer.Version.
        /// </summary>
        internal const short VERSION = 1;
        const ushort CatID = 19;
        /// <summary>
        /// Only stored and returned through IPerformer.ParentID; nothing else in this class reads
        /// it.
        /// </summary>
        int nParentID = 0;
        /// <summary>
        /// Per-instance icon; when it is null, ImageIcon falls back to the shared blank DefImg.
        /// </summary>
        Image instImg = null;//type image
        int nID = 0;
        /// <summary>
        /// Dirty flag behind IProperties.Changed. It is only ever set while the application is not
        /// in run mode, by OnPropertyChange and by the Changed setter.
        /// </summary>
        bool bDirty = false;
        /// <summary>
        /// Once true, the indexer returns descriptors without refreshing them from the player, and
        /// OnPropertyChange, DO and OnDesignModeChange return at once. OnClosing and the
        /// app-closing hook set it, and no code here clears it.
        /// </summary>
        public bool bClosing = false;
        /// <summary>
        /// True while the one-second watcher should check for the end of playback; startWatcher
        /// sets it, and Stop, a queued media-ended state or the watcher itself clear it.
        /// </summary>
        bool bPlaying = false;

        /// <summary>
        /// Pending media name for EndMedia. Example: A plays, and B opens before A's queued
        /// media-ended state is replayed. Then sEndMedia stays A and this holds B, so handlers of
        /// that end event read EndMedia as A, and timer1_Tick then moves B into sEndMedia.
        /// </summary>
        String sNewEndMedia = "";
        /// <summary>
        /// Value reported by the EndMedia property. It is set when media opens, and after a
        /// media-ended replay it is either replaced by the pending name or cleared.
        /// </summary>
        String sEndMedia = "";

        /// <summary>
        /// Property indexes into propDescs, PROPNames and PROPDescs; the order of names in the
        /// static constructor must match these numbers.
        /// </summary>
        internal const short ID_Name = 0;
        internal const short ID_Left = 1;
        internal const short ID_Top = 2;
        internal const short ID_Width = 3;
        internal const short ID_Height = 4;
        internal const short ID_Enabled = 5;
        internal const short ID_Visible = 6;
        internal const short ID_TabOrder = 7;
        //property: file or url
        internal const short ID_Filename = 8;
        //property: Enable Menu
        internal const short ID_EnableMenu = 9;
        //property fullscreen
        internal const short ID_FullScreen = 10;
        internal const short ID_StrToFit = 11;
        internal const short ID_WindowLess = 12;
        internal const short ID_EnabledCtrl = 13;
        //uimode of player
        internal const short ID_UIMode = 14;
        internal const short ID_PlayCount = 15;
        internal const short ID_Mute = 16;
        internal const short ID_Volume = 17;
        internal const short ID_AutoStart = 18;
        internal const short ID_CDROMNum = 19;
        internal const short ID_ItemAvailable = 20;
        /// <summary>
        /// Written by the Disconnect, MarkerHit and EndOfStream handlers just before they fire
        /// their events, so actions run by those events can read the code or marker number.
        /// </summary>
        internal const short ID_EventResult = 21;
        /// <summary>
        /// Updated by PositionChange callbacks and refreshed from the player each time the indexer
        /// reads it.
        /// </summary>
        internal const short ID_Position = 22;
        internal const short ID_CDCount = 23;
        internal const short ID_CurMarker = 24;
        internal const short ID_DVDSupport = 25;
        internal const short ID_DVDLoaded = 26;
        internal const short ID_DblClick = 27;
        internal const short ID_DataBind = 28;
        internal const short ID_Playing = 29;
        internal const short ID_PlayList = 30;
        internal const short ID_CurMedia = 31;
        internal const short ID_EndMedia = 32;
        internal const short ID_InPlayList = 33;
        internal const short ID_PlayListCount = 34;

        internal const short ID_ZOrder = 35;
        internal const short ID_Duration = 36;
        internal const short ID_Dock = 37;

        /// <summary>
        /// One past the highest property index (ID_Dock is 37); it sizes propDescs and bounds the
        /// OnDeserialize loop.
        /// </summary>
        const short PropertyCount = 38;

        /// <summary>
        /// Event IDs for the focus-based MouseIn and MouseOut events, which GetEventIndexByID maps
        /// to event slots 5 and 6.
        /// </summary>
        const int IDE_MouseIn = 100;
        const int IDE_MouseOut = 101;

        /// <summary>
        /// Number of leading event slots (0 to 6) used by the mouse, key and focus events; the
        /// 201-based player events start right after them.
        /// </summary>
        const int IDE_STTCOUNT = 7;
        /// <summary>
        /// The IDs from 201 to 214 are consecutive and map to slots 7 to 20 by subtracting
        /// IDE_BufStart and adding IDE_STTCOUNT; for example, 209 maps to slot 15.
        /// </summary>
        const int IDE_BufStart = 201;
        const int IDE_BufEnd = 202;
        const int IDE_Click = 203;
        const int IDE_DblClick = 204;
        const int IDE_CDChange = 205;
        const int IDE_MarkerHit = 206;
        const int IDE_ItemAvailable = 207;

        /// <summary>
        /// Used both as event IDs for the two multi-events and as the mainID category that
        /// GetEventIndexByID returns for their sub-events.
        /// </summary>
        const int IDE_OpenState = 208;
        const int IDE_PlayState = 209;
        const int IDE_PosChange = 210;
        const int IDE_Disconnect = 211;
        const int IDE_EndOfStream = 212;
        const int IDE_EndOfPlay = 213;
        const int IDE_StartPlay = 214;

        /// <summary>
        /// A sub-event's ID is the base plus the player's state number: open state 13 is ID 20913,
        /// and play state 8 is ID 21908.
        /// </summary>
        const int OpenStateBase = 20900;
        const int PlayStateBase = 21900;

        /// <summary>
        /// Indexes into the play-state and open-state name tables built in the static constructor;
        /// entry 8 there is MediaEnded and entry 13 is MediaOpen.
        /// </summary>
        const int PLAYEVENT_MEDIAEND = 8;
        const int OPENEVENT_MEDIASTART = 13;


        [DllImport("kernel32.dll")]
        private static extern uint GetTickCount();

        /// <summary>
        /// One descriptor per property, filled by Init; each descriptor's objProperty holds the
        /// stored value that the IProperties members read and write.
        /// </summary>
        private clsPropertyDesc[] propDescs = new clsPropertyDesc[PropertyCount];

        /**Added 2005/9/10 for event related functions**/
        private IEvent[] EPevents = new IEvent[eventCount];
        /// <summary>
        /// The numbers 0 to 4 passed here are also the event IDs that GetEventIndexByID maps to
        /// slots 0 to 4.
        /// </summary>
        private clsEPMouseEvent eMouseDown = new clsEPMouseEvent(0);
        private clsEPMouseEvent eMouseMove = new clsEPMouseEvent(1);
        private clsEPMouseEvent eMouseUp = new clsEPMouseEvent(2);
        private clsEPKeyEvent eKeyDown = new clsEPKeyEvent(3);
        private clsEPKeyEvent eKeyUp = new clsEPKeyEvent(4);
        private clsEPEvent eMouseEnter = new clsEPEvent(IDE_MouseIn);
        private clsEPEvent eMouseLeave = new clsEPEvent(IDE_MouseOut);

        /// <summary>
        /// One sub-event per player state number. The arrays are indexed directly by e.newState,
        /// which is why both handlers check that the state is in range first.
        /// </summary>
        private EPControl.clsEPEvent[] EPeventsOpenState = new EPControl.clsEPEvent[eventOpenStateCount];
        private EPControl.clsEPEvent[] EPeventsPlayState = new EPControl.clsEPEvent[eventPlayStateCount];

        /// <summary>
        /// Queue of play states waiting for timer1. It is null until the first state arrives, and
        /// -1 marks a slot that has been replayed and can be reused.
        /// </summary>
        int[] nPlayStates = null;
        /**End 2005/9/10**/

        //container is an interface to a group or window
        IEPUIDesigner grpOwner = null;

        /// <summary>
        /// Column of the bound field in the current data table; it is -1 until onRowIndexChange
        /// finds the column, and saveToDatabase does nothing while it is negative.
        /// </summary>
        int nDataFieldIndex = -1;
        /// <summary>
        /// Set by setDefault and OnDeserialize; until then, a ZOrder change does not ask the form
        /// to reorder its controls.
        /// </summary>
        bool bLoaded = false;

        /// <summary>
        /// Action numbers used as indexes into objMethods and the method name tables, and as the
        /// cases DO and SetActionParameters switch on.
        /// </summary>
        const int IDM_SetProp = 0;
        const int IDM_Move = 1;
        const int IDM_FastFor = 2;
        const int IDM_FastRev = 3;
        const int IDM_Next = 4;
        const int IDM_Open = 5;
        const int IDM_Pause = 6;
        const int IDM_Play = 7;
        const int IDM_Prev = 8;
        const int IDM_Stop = 9;
        const int IDM_EjectCD = 10;
        const int IDM_DVDPlay = 11;

        const int IDM_DVDBack = 12;
        const int IDM_DVDResume = 13;
        const int IDM_DVDTitleMenu = 14;
        const int IDM_DVDTopMenu = 15;
        const int IDM_AssignActs = 16;

        const int IDM_AddToPlayList = 17;
        const int IDM_DelFromPlayListByName = 18;
        const int IDM_DelFromPlayListByIndex = 19;
        const int IDM_ClearPlayList = 20;
        const int IDM_InPlayList = 21;
        const int IDM_BringUp = 22;


        /// <summary>
        /// One past IDM_BringUp; it sizes objMethods and is the count reported by getMethodCount.
        /// </summary>
        const int MethodCount = 23;

        /// <summary>
        /// These static tables are built once in the static constructor and shared by every
        /// instance; the UI message objects give the localized texts by index.
        /// </summary>
        private static string TYPENAME;
        private static string sDesc;
        private static System.Drawing.Image DefImg;
        private static clsUIMessages objUIType;
        private static clsUIMessages objUIProperty;
        private static clsUIMessages objUIPropertyDesc;
        private static clsUIMessages objUIEvent;
        private static clsUIMessages objUIEventDesc;
        private static clsUIMessages objUIMethod;
        private static clsUIMessages objUIMethodDesc;
        private static clsUIMessages objUIEventOpen;
        private static clsUIMessages objUIEventOpenDesc;
        private static clsUIMessages objUIEventPlay;
        private static clsUIMessages objUIEventPlayDesc;

        private static String[] PROPNames;
        private static String[] PROPDescs;

        /// <summary>
        /// 7 + 214 - 201 + 1 = 21 slots: 7 mouse, key and focus events plus the 14 player events
        /// from 201 to 214.
        /// </summary>
        private static short eventCount = IDE_STTCOUNT + IDE_StartPlay - IDE_BufStart + 1;
        private static String[] EventNames;
        private static String[] EventDescs;

        /// <summary>
        /// 13 + 1 = 14 open-state sub-events, numbered 0 to 13.
        /// </summary>
        private static short eventOpenStateCount = OPENEVENT_MEDIASTART + 1;
        private static String[] EventNamesOpenState;
        private static String[] EventDescsOpenState;
        
        /// <summary>
        /// 8 + 1 = 9 play-state sub-events, numbered 0 to 8.
        /// </summary>
        private static short eventPlayStateCount = PLAYEVENT_MEDIAEND + 1;
        private static String[] EventNamesPlayState;
        private static String[] EventDescsPlayState;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// One-shot deferral timer: OnEPPlayStateChange enables it, and its Tick disables it and
        /// replays the queued states. No Interval is set, so the Windows Forms default of 100 ms
        /// applies.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;
        /// <summary>
        /// One-second watcher that raises the media-ended event if the player is no longer active
        /// while bPlaying is still set.
        /// </summary>
        private System.Windows.Forms.Timer tmWatcher;

        /// <summary>
        /// Shared action descriptors. getMethod points the shared object at whichever instance
        /// asked for it most recently.
        /// </summary>
        private static clsMethod[] objMethods;
        /// <summary>
        /// Builds the per-instance property defaults and wires the player's callbacks to the
        /// numbered events. It must run after InitializeComponent, because it subscribes to
        /// axWindowsMediaPlayer1, which that method creates.
        /// </summary>
        private void Init()
        {
            // Default instance name; it cannot be changed at run time.
            propDescs[ID_Name] = new clsPropertyDesc(ID_Name, false, "MediaPlayer0");
            propDescs[ID_Name].bRuntimeReadOnly = true;
            propDescs[ID_Name].nAttributes = 1;

            propDescs[ID_Left] = new clsPropertyDesc(ID_Left, true, 0);
            propDescs[ID_Top] = new clsPropertyDesc(ID_Top, true, 0);

            propDescs[ID_Width] = new clsPropertyDesc(ID_Width, true, 100);
            propDescs[ID_Height] = new clsPropertyDesc(ID_Height, true, 100);
            propDescs[ID_Enabled] = new clsPropBoolDesc(ID_Enabled, true, true);
            propDescs[ID_Visible] = new clsPropBoolDesc(ID_Visible, true, true);
            propDescs[ID_TabOrder] = new clsPropertyDesc(ID_TabOrder, true, 0);

            propDescs[ID_Filename] = new clsPropFileDesc(ID_Filename, false, "");

            propDescs[ID_EnableMenu] = new clsPropBoolDesc(ID_EnableMenu, false, true);
            propDescs[ID_FullScreen] = new clsPropBoolDesc(ID_FullScreen, false, false);
            propDescs[ID_StrToFit] = new clsPropBoolDesc(ID_StrToFit, false, false);
            propDescs[ID_WindowLess] = new clsPropBoolDesc(ID_WindowLess, false, false);
            propDescs[ID_EnabledCtrl] = new clsPropBoolDesc(ID_EnabledCtrl, false, true);
            propDescs[ID_UIMode] = new PropWMUIModeDesc(ID_UIMode, false, "full");
            propDescs[ID_PlayCount] = new clsPropertyDesc(ID_PlayCount, false, 1);
            propDescs[ID_Mute] = new clsPropBoolDesc(ID_Mute, false, false);
            // Default 0; OnPropertyChange ignores volumes of 0 or less, so this default never
            // changes the player's own volume.
            propDescs[ID_Volume] = new clsPropertyDesc(ID_Volume, false, 0);
            propDescs[ID_AutoStart] = new clsPropBoolDesc(ID_AutoStart, false, true);
            propDescs[ID_CDROMNum] = new clsPropertyDesc(ID_CDROMNum, false, 0);
            // The read-only properties below are written only by player callbacks or refreshed by
            // the indexer, not entered by the user.
            propDescs[ID_CDROMNum].bReadOnly = true;
            propDescs[ID_ItemAvailable] = new clsPropertyDesc(ID_ItemAvailable, false, "");
            propDescs[ID_ItemAvailable].bReadOnly = true;
            propDescs[ID_EventResult] = new clsPropertyDesc(ID_EventResult, false, 0);
            propDescs[ID_EventResult].bReadOnly = true;
            propDescs[ID_CDCount] = new clsPropertyDesc(ID_CDCount, false, 0);
            propDescs[ID_CDCount].bReadOnly = true;
            propDescs[ID_CurMarker] = new clsPropertyDesc(ID_CurMarker, false, 0);
            propDescs[ID_CurMarker].bReadOnly = true;
            propDescs[ID_DVDSupport] = new clsPropBoolDesc(ID_DVDSupport, false, false);
            propDescs[ID_DVDSupport].bReadOnly = true;
            propDescs[ID_DVDLoaded] = new clsPropBoolDesc(ID_DVDLoaded, false, false);
            propDescs[ID_DVDLoaded].bReadOnly = true;
            propDescs[ID_DblClick] = new clsPropBoolDesc(ID_DblClick, false, false);
            propDescs[ID_DataBind] = new PropDataBindDesc(ID_DataBind, false, null);
            propDescs[ID_Playing] = new clsPropBoolDesc(ID_Playing, false, false);
            propDescs[ID_Playing].bReadOnly = true;
            propDescs[ID_Playing].bRuntimeReadOnly = true;
            propDescs[ID_PlayList] = new clsPropFileListDesc(ID_PlayList, false, null);
            propDescs[ID_CurMedia] = new clsPropertyDesc(ID_CurMedia, false, "");
            propDescs[ID_CurMedia].bReadOnly = true;
            propDescs[ID_CurMedia].bRuntimeReadOnly = true;
            propDescs[ID_EndMedia] = new clsPropertyDesc(ID_EndMedia, false, "");
            propDescs[ID_EndMedia].bReadOnly = true;
            propDescs[ID_EndMedia].bRuntimeReadOnly = true;
            propDescs[ID_InPlayList] = new clsPropBoolDesc(ID_InPlayList, false, false);
            propDescs[ID_InPlayList].bReadOnly = true;
            propDescs[ID_InPlayList].bRuntimeReadOnly = true;
            propDescs[ID_PlayListCount] = new clsPropertyDesc(ID_PlayListCount, false, 0);
            propDescs[ID_PlayListCount].bReadOnly = true;
            propDescs[ID_PlayListCount].bRuntimeReadOnly = true;
            propDescs[ID_Position] = new clsPropertyDesc(ID_Position, false, 0d);
            propDescs[ID_Position].bReadOnly = true;

            propDescs[ID_ZOrder] = new clsPropertyDesc(ID_ZOrder, false, 0);
            propDescs[ID_Duration] = new clsPropertyDesc(ID_Duration, false, 0);
            propDescs[ID_Duration].bReadOnly = true;
            propDescs[ID_Duration].bRuntimeReadOnly = true;

            propDescs[ID_Dock] = new PropDockStyleDesc(ID_Dock, false, DockStyle.None);
            
            clsProperty.AssignOwner(this);

            // Slots 0 to 6 must match the indexes GetEventIndexByID returns for IDs 0 to 4, 100
            // and 101.
            EPevents[0] = eMouseDown;
            EPevents[1] = eMouseMove;
            EPevents[2] = eMouseUp;
            EPevents[3] = eKeyDown;
            EPevents[4] = eKeyUp;
            EPevents[5] = eMouseEnter;
            EPevents[6] = eMouseLeave;

            axWindowsMediaPlayer1.MouseDownEvent += new _WMPOCXEvents_MouseDownEventHandler(this.OnEPPlayerMouseDownEvent);
            axWindowsMediaPlayer1.MouseMoveEvent += new _WMPOCXEvents_MouseMoveEventHandler(OnEPPlayerMouseMoveEvent);
            axWindowsMediaPlayer1.MouseUpEvent += new _WMPOCXEvents_MouseUpEventHandler(OnPlayerMouseUpEvent);
            axWindowsMediaPlayer1.KeyDownEvent += new _WMPOCXEvents_KeyDownEventHandler(OnPlayerKeyDownEvent);
            axWindowsMediaPlayer1.KeyUpEvent += new _WMPOCXEvents_KeyUpEventHandler(OnPlayerKeyUpEvent);
            // Focus changes on the player, not mouse movement, drive the MouseIn and MouseOut
            // events.
            this.axWindowsMediaPlayer1.Enter += new System.EventHandler(eMouseEnter.epHandler);
            this.axWindowsMediaPlayer1.Leave += new System.EventHandler(eMouseLeave.epHandler);

            // Both buffering events are fed by the single Buffering callback, which chooses one by
            // its start flag.
            EPevents[7] = new clsEPEvent(IDE_BufStart);
            EPevents[8] = new clsEPEvent(IDE_BufEnd);
            axWindowsMediaPlayer1.Buffering += new _WMPOCXEvents_BufferingEventHandler(OnEPBuffering);
            
            EPevents[9] = new clsEPEvent(IDE_Click);
            axWindowsMediaPlayer1.ClickEvent += new _WMPOCXEvents_ClickEventHandler(OnClick);
            
            EPevents[10] = new clsEPEvent(IDE_DblClick);
            axWindowsMediaPlayer1.DoubleClickEvent += new _WMPOCXEvents_DoubleClickEventHandler(OnDblClick);
            
            EPevents[11] = new clsEPEvent(IDE_CDChange);
            axWindowsMediaPlayer1.CdromMediaChange += new _WMPOCXEvents_CdromMediaChangeEventHandler(OnCDChange);
            
            EPevents[12] = new clsEPEvent(IDE_MarkerHit);
            axWindowsMediaPlayer1.MarkerHit += new _WMPOCXEvents_MarkerHitEventHandler(OnMarkerHit);
            
            EPevents[13] = new clsEPEvent(IDE_ItemAvailable);
            axWindowsMediaPlayer1.CurrentMediaItemAvailable += new _WMPOCXEvents_CurrentMediaItemAvailableEventHandler(OnItemAvailable);
            
            // Slot 14 is a multi-event whose Events are the open-state sub-events. It fires on
            // every open-state change, and then the matching sub-event fires too.
            clsMultiEvent mulOpenEvents = new clsMultiEvent(IDE_OpenState);
            EPevents[14] = mulOpenEvents;

            axWindowsMediaPlayer1.OpenStateChange += new _WMPOCXEvents_OpenStateChangeEventHandler(OnEPOpenStateChange);

            // IDs run from 20900 to 20913, matching the player's open-state numbers.
            for (int i = 0; i < eventOpenStateCount; i++)
                EPeventsOpenState[i] = new clsEPEvent(OpenStateBase + i);
            mulOpenEvents.Events = EPeventsOpenState;

            clsMultiEvent mulPlayEvents = new clsMultiEvent(IDE_PlayState);
            EPevents[15] = mulPlayEvents;

            axWindowsMediaPlayer1.PlayStateChange += new _WMPOCXEvents_PlayStateChangeEventHandler(OnEPPlayStateChange);
            // IDs run from 21900 to 21908, matching the player's play-state numbers.
            for (int i = 0; i < eventPlayStateCount; i++)
                EPeventsPlayState[i] = new clsEPEvent(PlayStateBase + i);
            mulPlayEvents.Events = EPeventsPlayState;

            EPevents[16] = new clsEPEvent(IDE_PosChange);
            axWindowsMediaPlayer1.PositionChange += new _WMPOCXEvents_PositionChangeEventHandler(OnPositionChange);
            
            EPevents[17] = new clsEPEvent(IDE_Disconnect);
            axWindowsMediaPlayer1.Disconnect += new _WMPOCXEvents_DisconnectEventHandler(OnDisconnect);
            
            EPevents[18] = new clsEPEvent(IDE_EndOfStream);
            axWindowsMediaPlayer1.EndOfStream += new _WMPOCXEvents_EndOfStreamEventHandler(OnEndOfStream);

            // EndOfPlay (slot 19) and StartPlay (slot 20) share their objects with the MediaEnded
            // play-state and MediaOpen open-state sub-events, so tasks assigned to either name run
            // for both.
            EPevents[19] = EPeventsPlayState[PLAYEVENT_MEDIAEND];
            EPevents[20] = EPeventsOpenState[OPENEVENT_MEDIASTART];

            // Global hooks: a switch between design and run mode re-runs OnModeChange, and
            // application closing sets bClosing.
            clsAppGlobals.OnDesignRunChange += new System.EventHandler(this.OnDesignModeChange);
            clsAppGlobals.OnAppClosing += new EventHandler(OnAppClosing);



        }
        /// <summary>
        /// Builds the shared text tables and action descriptors once for all instances. Each name
        /// array must keep the order of its ID constants, because lookups go by index.
        /// </summary>
        static clsEPWinMedia9()
        {
            TYPENAME = "MediaPlayer";
            sDesc = "Windows Media Player 9: plays video and audio files, playlists, CDs and DVDs";
            objUIType = new clsUIMessages(CatID, new String[] { TYPENAME, sDesc });

            // 38 names, in the same order as ID_Name to ID_Dock.
            PROPNames = new String[] {
                "Name", "Left", "Top", "Width", "Height", "Enabled", "Visible", "TabOrder",
                "Filename", "EnableMenu", "FullScreen", "StretchToFit", "WindowLess", "EnabledControls",
                "UIMode", "PlayCount", "Mute", "Volume", "AutoStart", "CDROMNum", "ItemAvailable",
                "EventResult", "Position", "CDCount", "CurrentMarker", "DVDSupport", "DVDLoaded",
                "DoubleClick", "DataBind", "Playing", "PlayList", "CurrentMedia", "EndMedia",
                "InPlayList", "PlayListCount", "ZOrder", "Duration", "Dock" };
            PROPDescs = new String[] {
                "Name of the player",
                "Left position of the player",
                "Top position of the player",
                "Width of the player",
                "Height of the player",
                "Whether the player accepts user input",
                "Whether the player is visible",
                "Tab order of the player",
                "Media file or URL to play",
                "Whether the player's context menu is enabled",
                "Whether video is shown in full screen",
                "Whether video is stretched to fit the player",
                "Whether video is drawn windowless",
                "Whether the player's controls are enabled",
                "User interface of the player: invisible, none, mini, full or custom",
                "Number of times the media plays",
                "Whether the sound is muted",
                "Sound volume, 1 to 100",
                "Whether the media plays as soon as it is opened",
                "CD drive whose media changed",
                "Name of the media item that became available",
                "Result code of the last event",
                "Current position in the media, in seconds",
                "Number of CD drives",
                "Current marker of the media",
                "Whether a DVD decoder is available",
                "Whether a DVD is loaded",
                "Whether a double-click lets the user choose a file to play",
                "Database field that gives the media file",
                "Whether the player is playing",
                "Files of the playlist",
                "Media being played",
                "Media that ended last",
                "Whether the file given to the InPlayList action is in the playlist",
                "Number of items in the playlist",
                "Stacking order of the player on its form",
                "Duration of the current media, in seconds",
                "How the player is docked in its container" };

            // 21 names in event-slot order: the seven mouse, key and focus events, then the player
            // events 201 to 214.
            EventNames = new String[] {
                "MouseDown", "MouseMove", "MouseUp", "KeyDown", "KeyUp", "MouseIn", "MouseOut",
                "BufferingStart", "BufferingEnd", "Click", "DoubleClick", "CDChange", "MarkerHit",
                "ItemAvailable", "OpenStateChange", "PlayStateChange", "PositionChange", "Disconnect",
                "EndOfStream", "EndOfPlay", "StartPlay" };
            EventDescs = new String[] {
                "A mouse button is pressed on the player",
                "The mouse moves over the player",
                "A mouse button is released on the player",
                "A key is pressed",
                "A key is released",
                "The player gets the focus",
                "The player loses the focus",
                "Buffering starts",
                "Buffering ends",
                "The player is clicked",
                "The player is double-clicked",
                "The media of a CD drive changed",
                "A marker of the media is reached",
                "A media item became available",
                "The open state of the player changed",
                "The play state of the player changed",
                "The position in the media changed",
                "The player is disconnected from the server",
                "The end of the media stream is reached",
                "Playing ended",
                "Media is opened and ready to play" };

            // 14 names whose positions are the player's open-state numbers, so e.newState selects
            // the name and the sub-event directly.
            EventNamesOpenState = new String[] {
                "Undefined", "PlaylistChanging", "PlaylistLocating", "PlaylistConnecting",
                "PlaylistLoading", "PlaylistOpening", "PlaylistOpenNoMedia", "PlaylistChanged",
                "MediaChanging", "MediaLocating", "MediaConnecting", "MediaLoading", "MediaOpening",
                "MediaOpen" };
            // Each description is generated from its name, for example "Open state becomes
            // MediaOpen".
            EventDescsOpenState = new String[EventNamesOpenState.Length];
            for (int i = 0; i < EventNamesOpenState.Length; i++)
                EventDescsOpenState[i] = "Open state becomes " + EventNamesOpenState[i];

            // 9 names whose positions are the player's play-state numbers; entry 8 is the
            // MediaEnded state used for end-of-play handling.
            EventNamesPlayState = new String[] {
                "Undefined", "Stopped", "Paused", "Playing", "ScanForward", "ScanReverse",
                "Buffering", "Waiting", "MediaEnded" };
            EventDescsPlayState = new String[EventNamesPlayState.Length];
            for (int i = 0; i < EventNamesPlayState.Length; i++)
                EventDescsPlayState[i] = "Play state becomes " + EventNamesPlayState[i];

            // 23 names, in the same order as IDM_SetProp to IDM_BringUp.
            String[] MethodNames = new String[] {
                "SetProp", "Move", "FastFor", "FastRev", "Next", "Open", "Pause", "Play", "Prev",
                "Stop", "EjectCD", "DVDPlay", "DVDBack", "DVDResume", "DVDTitleMenu", "DVDTopMenu",
                "AssignActs", "AddToPlayList", "DelFromPlayListByName", "DelFromPlayListByIndex",
                "ClearPlayList", "InPlayList", "BringUp" };
            String[] MethodDescs = new String[] {
                "Set a property of the player",
                "Move the player to a point",
                "Fast forward",
                "Fast reverse",
                "Play the next item of the playlist",
                "Open a media file",
                "Pause",
                "Play",
                "Play the previous item of the playlist",
                "Stop",
                "Eject the CD of a drive",
                "Play a DVD: drive, title, chapter and content folder",
                "Go back to the previous DVD menu",
                "Resume playing the DVD from its menu",
                "Show the DVD's title menu",
                "Show the DVD's top menu",
                "Assign actions to an event",
                "Add a file to the playlist",
                "Remove a file from the playlist by its name",
                "Remove an item from the playlist by its index",
                "Clear the playlist",
                "Set the InPlayList property to whether a file is in the playlist",
                "Bring the player to the front" };

            objUIProperty = new clsUIMessages(CatID, PROPNames);
            objUIPropertyDesc = new clsUIMessages(CatID, PROPDescs);
            objUIEvent = new clsUIMessages(CatID, EventNames);
            objUIEventDesc = new clsUIMessages(CatID, EventDescs);
            objUIMethod = new clsUIMessages(CatID, MethodNames);
            objUIMethodDesc = new clsUIMessages(CatID, MethodDescs);
            objUIEventOpen = new clsUIMessages(CatID, EventNamesOpenState);
            objUIEventOpenDesc = new clsUIMessages(CatID, EventDescsOpenState);
            objUIEventPlay = new clsUIMessages(CatID, EventNamesPlayState);
            objUIEventPlayDesc = new clsUIMessages(CatID, EventDescsPlayState);

            // Only actions that take parameters get parameter descriptors here: SetProp takes a
            // property and a value, Move a point, DVDPlay a drive, title, chapter and folder, and
            // the others one value each.
            objMethods = new clsMethod[MethodCount];
            objMethods[IDM_SetProp] = new clsMethod(IDM_SetProp, new clsPropPerformerPropDesc(), new clsPropertyDesc());
            objMethods[IDM_Move] = new clsMethod(IDM_Move, new clsPropertyDesc(0, false, new Point(0, 0)));
            objMethods[IDM_Open] = new clsMethod(IDM_Open, new clsPropFileDesc(0, false, ""));
            objMethods[IDM_EjectCD] = new clsMethod(IDM_EjectCD, new clsPropCDDriveDesc());
            objMethods[IDM_DVDPlay] = new clsMethod(IDM_DVDPlay, new clsPropCDDriveDesc(),
                new clsPropertyDesc(1, false, 0), new clsPropertyDesc(2, false, 0), new clsPropFileDesc(3, false, ""));
            objMethods[IDM_AssignActs] = new clsMethod(IDM_AssignActs, new clsPropertyDesc(), new clsPropertyDesc());
            objMethods[IDM_AddToPlayList] = new clsMethod(IDM_AddToPlayList, new clsPropFileDesc(0, false, ""));
            objMethods[IDM_DelFromPlayListByName] = new clsMethod(IDM_DelFromPlayListByName, new clsPropFileDesc(0, false, ""));
            objMethods[IDM_DelFromPlayListByIndex] = new clsMethod(IDM_DelFromPlayListByIndex, new clsPropertyDesc(0, false, 0));
            objMethods[IDM_InPlayList] = new clsMethod(IDM_InPlayList, new clsPropFileDesc(0, false, ""));
            // Any action without a descriptor above gets a parameterless clsMethod, so every index
            // below MethodCount is non-null for getMethod.
            for (int i = 0; i < MethodCount; i++)
                if (objMethods[i] == null)
                    objMethods[i] = new clsMethod(i);

            //toolbox icon: a blank 16x16 image
            DefImg = new Bitmap(16, 16);
        }
        /// <summary>
        /// Creates the child controls first, then Init, which wires events to those controls.
        /// </summary>
        public clsEPWinMedia9()
        {
            InitializeComponent();
            Init();
        }
        /// <summary>
        /// Only sets bClosing; the player itself is released in Dispose.
        /// </summary>
        void IPerformer.OnClosing()
        {
            bClosing = true;
        }
        void IPerformer.OnRebindData()
        {

        }
        /// <summary>
        /// Routes the global closing notice to the same code as IPerformer.OnClosing.
        /// </summary>
        void OnAppClosing(Object sender, EventArgs e)
        {
            ((IPerformer)this).OnClosing();
        }
        /// <summary>
        /// Ignored after closing; otherwise it passes the new global run mode on to OnModeChange.
        /// </summary>
        void OnDesignModeChange(Object sender, EventArgs e)
        {
            if (bClosing)
                return;
            ((IPerformer)this).OnModeChange(clsAppGlobals.RunMode);
        }
        /// <summary>
        /// Stores the result code in EventResult before firing slot 17 (Disconnect).
        /// </summary>
        private void OnDisconnect(object sender, _WMPOCXEvents_DisconnectEvent e)
        {
            propDescs[ID_EventResult].objProperty.setProperty(e.result);
            (EPevents[17] as clsEPEvent).epHandler(this, null);
        }
        /// <summary>
        /// Keeps Position current between reads, then fires slot 16 (PositionChange).
        /// </summary>
        private void OnPositionChange(object sender, _WMPOCXEvents_PositionChangeEvent e)
        {
            propDescs[ID_Position].objProperty.setProperty(e.newPosition);
            (EPevents[16] as clsEPEvent).epHandler(this, null);
        }
        /// <summary>
        /// Open-state changes are acted on only in run mode. The multi-event fires first, then the
        /// sub-event for the new state, if that state number is within 0 to 13.
        /// </summary>
        private void OnEPOpenStateChange(object sender, _WMPOCXEvents_OpenStateChangeEvent e)
        {
            if (clsAppGlobals.RunMode)
            {
                (EPevents[14] as clsMultiEvent).epHandler(this, null);
                if (e.newState >= 0 && e.newState < EPeventsOpenState.Length)
                {
                    // On MediaOpen, this records the opened media's URL so that EndMedia can name
                    // the media that ended, even when the next item opens before the end event is
                    // replayed.
                    if (e.newState == OPENEVENT_MEDIASTART)
                    {
                        WMPLib.WindowsMediaPlayer ctl = (WMPLib.WindowsMediaPlayer)axWindowsMediaPlayer1.GetOcx();
                        if (ctl.currentMedia != null)
                        {
                            String curMedia = ctl.currentMedia.sourceURL;
                            // If nothing is recorded yet, this media becomes EndMedia. If other
                            // media is recorded, this one waits in sNewEndMedia. If it is the same
                            // media again, any pending name is dropped.
                            if (sEndMedia.Length == 0)
                            {
                                sEndMedia = curMedia;
                                sNewEndMedia = "";
                            }
                            else if (sEndMedia != curMedia)
                                sNewEndMedia = curMedia;
                            else
                            {
                                sEndMedia = curMedia;
                                sNewEndMedia = "";
                            }
                        }
                    }
                    EPeventsOpenState[e.newState].epHandler(this, null);
                }
            }
        }
        /// <summary>
        /// Play-state changes are acted on only in run mode. The multi-event fires at once, but
        /// each specific state event is queued and fired later from timer1_Tick.
        /// </summary>
        private void OnEPPlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
        {
             
            if (clsAppGlobals.RunMode)
            {
                (EPevents[15] as clsMultiEvent).epHandler(this, null);
                // States with no assigned handler are not queued at all, which keeps the queue to
                // states that will run actions.
                if (e.newState >= 0 && e.newState < EPeventsPlayState.Length && ((IEvent)EPeventsPlayState[e.newState]).hasHandler())
                {
                    // Clearing bPlaying here stops the watcher from raising a second media-ended
                    // event before the queued one is replayed.
                    if (e.newState == PLAYEVENT_MEDIAEND)
                        bPlaying = false;
                    addPlayState(e.newState);
                    timer1.Enabled = true;
                }
            }
        }
        /// <summary>
        /// Stores the marker number in EventResult, then fires slot 12 (MarkerHit).
        /// </summary>
        private void OnMarkerHit(object sender, _WMPOCXEvents_MarkerHitEvent e)
        {
            propDescs[ID_EventResult].objProperty.setProperty(e.markerNum);
            (EPevents[12] as clsEPEvent).epHandler(this, null);
        }
        /// <summary>
        /// Stores the result code in EventResult, then fires slot 18 (EndOfStream).
        /// </summary>
        private void OnEndOfStream(object sender, _WMPOCXEvents_EndOfStreamEvent e)
        {
            propDescs[ID_EventResult].objProperty.setProperty(e.result);
            (EPevents[18] as clsEPEvent).epHandler(this, null);
        }
        /// <summary>
        /// Stores the item name in ItemAvailable, then fires slot 13.
        /// </summary>
        private void OnItemAvailable(object sender, _WMPOCXEvents_CurrentMediaItemAvailableEvent e)
        {

            propDescs[ID_ItemAvailable].objProperty.setProperty(e.bstrItemName);
            (EPevents[13] as clsEPEvent).epHandler(this, null);
        }
        /// <summary>
        /// Stores the drive number in CDROMNum, then fires slot 11.
        /// </summary>
        private void OnCDChange(object sender, _WMPOCXEvents_CdromMediaChangeEvent e)
        {

            propDescs[ID_CDROMNum].objProperty.setProperty(e.cdromNum);
            (EPevents[11] as clsEPEvent).epHandler(this, null);
        }
        /// <summary>
        /// Turns the player's button mask into a single MouseButtons value. The first set bit wins,
        /// checked in the order 1 Left, 2 Right, 4 Middle, so a mask of 3 reports Left; a mask of 0
        /// reports None.
        /// </summary>
        void OnEPPlayerMouseDownEvent(Object sender, _WMPOCXEvents_MouseDownEvent e)
        {
            MouseButtons btn = MouseButtons.Left;
            if ((e.nButton & 1) != 0)
                btn = MouseButtons.Left;
            else if ((e.nButton & 2) != 0)
                btn = MouseButtons.Right;
            else if ((e.nButton & 4) != 0)
                btn = MouseButtons.Middle;
            else
                btn = MouseButtons.None;
            // Reports one click and no wheel delta, with the player's coordinates passed through
            // unchanged.
            MouseEventArgs mevt = new MouseEventArgs(btn, 1, e.fX, e.fY, 0);
            eMouseDown.epMouseHandler(sender, mevt);
        }
        /// <summary>
        /// Same button mapping as mouse down; it feeds the MouseMove event object.
        /// </summary>
        void OnEPPlayerMouseMoveEvent(Object sender, _WMPOCXEvents_MouseMoveEvent e)
        {
            MouseButtons btn = MouseButtons.Left;
            if ((e.nButton & 1) != 0)
                btn = MouseButtons.Left;
            else if ((e.nButton & 2) != 0)
                btn = MouseButtons.Right;
            else if ((e.nButton & 4) != 0)
                btn = MouseButtons.Middle;
            else
                btn = MouseButtons.None;
            MouseEventArgs mevt = new MouseEventArgs(btn, 1, e.fX, e.fY, 0);
            eMouseMove.epMouseHandler(sender, mevt);
        }
        /// <summary>
        /// Same button mapping as mouse down; it feeds the MouseUp event object.
        /// </summary>
        void OnPlayerMouseUpEvent(Object sender, _WMPOCXEvents_MouseUpEvent e)
        {
            MouseButtons btn = MouseButtons.Left;
            if ((e.nButton & 1) != 0)
                btn = MouseButtons.Left;
            else if ((e.nButton & 2) != 0)
                btn = MouseButtons.Right;
            else if ((e.nButton & 4) != 0)
                btn = MouseButtons.Middle;
            else
                btn = MouseButtons.None;
            MouseEventArgs mevt = new MouseEventArgs(btn, 1, e.fX, e.fY, 0);
            eMouseUp.epMouseHandler(sender, mevt);
        }
        /// <summary>
        /// Builds a Keys value from the key code with modifier flags OR'd in: bit 1 Shift, bit 2
        /// Control, bit 4 Alt. For example, code 65 with state 3 gives A with Shift and Control.
        /// </summary>
        void OnPlayerKeyUpEvent(Object sender, _WMPOCXEvents_KeyUpEvent e)
        {
            Keys key = (Keys)e.nKeyCode;
            if ((e.nShiftState & 1) != 0)
                key |= Keys.Shift;
            if ((e.nShiftState & 2) != 0)
                key |= Keys.Control;
            if ((e.nShiftState & 4) != 0)
                key |= Keys.Alt;
            KeyEventArgs kevt = new KeyEventArgs(key);
            eKeyUp.epKeyHandler(sender, kevt);
            // In design mode, key releases on the player are also passed to the designer's key
            // hook as an EPKeyEventArgs holding the key code and the Alt, Control and Shift flags,
            // but only when the control sits on an EPForm and the hook is set.
            if (!clsAppGlobals.RunMode)
            {
                EPForm frm = this.FindForm() as EPForm;
                if (frm != null && clsAppGlobals.SendDesignKey != null)
                {
                    EPKeyEventArgs e1 = new EPKeyEventArgs();
                    e1.setParameter(0, kevt.KeyCode);
                    e1.setParameter(1, kevt.Alt);
                    e1.setParameter(2, kevt.Control);
                    e1.setParameter(3, kevt.Shift);
                    clsAppGlobals.SendDesignKey(this, frm, 1, e1);
                }
            }
        }
        /// <summary>
        /// Same modifier mapping as key up, with no design-mode forwarding.
        /// </summary>
        void OnPlayerKeyDownEvent(Object sender, _WMPOCXEvents_KeyDownEvent e)
        {
            Keys key = (Keys)e.nKeyCode;
            if ((e.nShiftState & 1) != 0)
                key |= Keys.Shift;
            if ((e.nShiftState & 2) != 0)
                key |= Keys.Control;
            if ((e.nShiftState & 4) != 0)
                key |= Keys.Alt;
            KeyEventArgs kevt = new KeyEventArgs(key);
            eKeyDown.epKeyHandler(sender, kevt);
        }
        /// <summary>
        /// A start flag of true fires BufferingStart (slot 7); anything else fires BufferingEnd
        /// (slot 8).
        /// </summary>
        void OnEPBuffering(Object sender, _WMPOCXEvents_BufferingEvent e)
        {
            if (e.start == true)
                (EPevents[7] as clsEPEvent).epHandler(this, null);
            else
                (EPevents[8] as clsEPEvent).epHandler(this, null);
        }
        /// <summary>
        /// Click fires slot 9, only in run mode.
        /// </summary>
        void OnClick(Object sender, _WMPOCXEvents_ClickEvent e)
        {
            if (clsAppGlobals.RunMode)
                (EPevents[9] as clsEPEvent).epHandler(this, null);
        }
        /// <summary>
        /// In run mode, when the DoubleClick property is true, this offers a file chooser seeded
        /// with the current file name, and an accepted choice is stored and loaded through
        /// OnPropertyChange. The DoubleClick event fires after that either way.
        /// </summary>
        void OnDblClick(Object sender, _WMPOCXEvents_DoubleClickEvent e)
        {
            if (clsAppGlobals.RunMode)
            {
                if (clsProperty.ToBool(propDescs[ID_DblClick].objProperty.getCoreValue()))
                {
                    object file = propDescs[ID_Filename].objProperty.getCoreValue();
                    if (propDescs[ID_Filename].showSelectionDialog(this.FindForm(), ref file))
                    {
                        propDescs[ID_Filename].objProperty.setProperty(file);
                        bool bReload = false;
                        ((IProperties)this).OnPropertyChange(ID_Filename, file, ref bReload);
                    }
                }
                (EPevents[10] as clsEPEvent).epHandler(this, null);
            }
        }
        #region IPerformer Members
        short IPerformer.Version
        {
            get { return VERSION; }
        }

        int IPerformer.ParentID
        {
            get
            {
                return nParentID;
            }
            set
            {
                nParentID = value;
            }
        }
        /// <summary>
        /// Re-applies the Filename property, which closes the player and, in run mode, reloads the
        /// media.
        /// </summary>
        void IPerformer.OnLanguageChange()
        {
            bool bReload = false;
            ((IProperties)this).OnPropertyChange(ID_Filename, null, ref bReload);
        }
        /// <summary>
        /// The serializer reads the property values from this instance's descriptors.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            clsPerformerSerializer serializer = new clsPerformerSerializer(this);
            serializer.Save(info, context);
        }
        /// <summary>
        /// Init has to come before Load, because Load writes the saved values into the descriptors
        /// that Init creates.
        /// </summary>
        protected clsEPWinMedia9(SerializationInfo info, StreamingContext context)
        {
            InitializeComponent();
            Init();
            clsPerformerSerializer serializer = new clsPerformerSerializer(this);
            serializer.Load(info, context);
        }
        /// <summary>
        /// Run data is not used by this control: the setter does nothing and the getter returns
        /// null.
        /// </summary>
        void IPerformer.setRunData(string dataName, object oValue)
        {
        }
	    object IPerformer.getRunData(string dataName)
	    {
            return null;
	    }
        #endregion
        #region Iepid Members
        /// <summary>
        /// The getter returns entry 0 of the localized type texts; the setter only overwrites the
        /// shared TYPENAME field.
        /// </summary>
        String Iepid.StaticTypeName
        {
            get
            {
                return clsAppGlobals.objUIText.GetText(objUIType, (ushort)0);
            }
            set
            {
                TYPENAME = value;
            }
        }
        String Iepid.StaticParentCategory
        {
            get
            {
                return "";
            }
        }
        String Iepid.StaticCategory
        {
            get
            {
                return clsAppGlobals.objUIText.GetText(ep.objCtrlTypes, (ushort)2);
            }
        }
        /// <summary>
        /// Reads and writes the Name property's stored value.
        /// </summary>
        string Iepid.InstanceName
        {
            set
            {
                propDescs[ID_Name].objProperty.setProperty(value);
            }
            get
            {
                return propDescs[ID_Name].objProperty.getCoreValue().ToString();
            }
        }
        /// <summary>
        /// Falls back to the shared blank 16x16 DefImg when no instance image has been set.
        /// </summary>
        System.Drawing.Image Iepid.ImageIcon
        {
            set
            {
                instImg = value;
            }
            get
            {
                if (instImg != null)
                    return instImg;
                return DefImg;
            }
        }
        /// <summary>
        /// The getter returns entry 1 of the localized type texts; the setter only overwrites the
        /// shared description field.
        /// </summary>
        string Iepid.StaticDescription
        {
            set
            {
                sDesc = value;
            }
            get
            {
                return clsAppGlobals.objUIText.GetText(objUIType, (ushort)1);
            }
        }
        int Iepid.ID
        {
            set
            {
                nID = value;
            }
            get
            {
                return nID;
            }
        }
        #endregion
        #region IPerformer Members
        /// <summary>
        /// Writes the current name back into Name, copies it into Text, runs the mode hook, and
        /// marks the control as loaded so later ZOrder changes reorder the form.
        /// </summary>
        void IPerformer.setDefault()
        {
            String sName = ((Iepid)this).InstanceName;
            propDescs[ID_Name].objProperty.setProperty(sName);
            this.Text = sName;
            ((IPerformer)this).OnModeChange(clsAppGlobals.RunMode);
            bLoaded = true;
        }

        IEPUIDesigner IPerformer.GroupOwner
        {
            get
            {
                return grpOwner;
            }
            set
            {
                grpOwner = value;
            }
        }
        /// <summary>
        /// After deserialization, this registers the player's CD drives for the drive-choosing
        /// descriptors and pushes every stored property except Name into the player.
        /// </summary>
        void IPerformer.OnDeserialize()
        {
            bool bReload = false;
            WMPLib.IWMPCdromCollection item = axWindowsMediaPlayer1.cdromCollection;

            clsPropCDDriveDesc.SetCDDrives(item);

            ((IProperties)this).OnPropertyChange(ID_AutoStart, null, ref bReload);
            // AutoStart was applied just before this loop, so the Filename step (index 8), which
            // runs before AutoStart's own turn (index 18), already sees the loaded autoStart
            // setting when it decides whether to start the watcher.
            for (int i = 1; i < PropertyCount; i++)
                ((IProperties)this).OnPropertyChange(i, null, ref bReload);

            ((IPerformer)this).OnModeChange(clsAppGlobals.RunMode);
            bLoaded = true;
        }
        #endregion
        #region IProperties Members
        /// <summary>
        /// The setter has effect only outside run mode, so run-time changes never mark the design
        /// as modified.
        /// </summary>
        bool IProperties.Changed
        {
            get
            {
                return bDirty;
            }
            set
            {
            if (!clsAppGlobals.RunMode)
                bDirty = value;
            }
        }
        int IProperties.Count
        {
            get
            {
                return propDescs.Length;
            }
        }
        /// <summary>
        /// Out-of-range indexes give an empty string rather than an error.
        /// </summary>
        string IProperties.GetPropertyName(int index)
        {
            if (index >= 0 && index < PROPNames.Length)
                return clsAppGlobals.objUIText.GetText(objUIProperty, (ushort)index);
            return "";
        }

        string IProperties.GetPropertyDesc(int index)
        {
            if (index >= 0 && index < PROPDescs.Length)
                return clsAppGlobals.objUIText.GetText(objUIPropertyDesc, (ushort)index);
            return "";
        }

        /// <summary>
        /// Returns the descriptor without refreshing it from the player, unlike the indexer.
        /// </summary>
        clsPropertyDesc IProperties.GetDescObject(int index)
        {
            if (propDescs != null && index >= 0 && index < propDescs.Length)
                return propDescs[index];
            return null;
        }
        /// <summary>
        /// Before returning a descriptor, this copies the live value for properties that the player
        /// or layout can change on its own. Indexes that are out of range return null.
        /// </summary>
        clsPropertyDesc IProperties.this[int index]
        {
            get
            {
                clsPropertyDesc objPropDesc = null;
                if (index >= 0 && index < propDescs.Length)
                {
                    objPropDesc = propDescs[index];
                    // After closing starts, the player is not queried, and the last stored value
                    // is returned.
                    if (bClosing)
                        return objPropDesc;
                    try
                    {
                        switch (index)
                        {
                            case ID_Left:
                                objPropDesc.objProperty.setProperty(Location.X);
                                break;
                            case ID_Top:
                                objPropDesc.objProperty.setProperty(Location.Y);
                                break;

                            case ID_Width:
                                objPropDesc.objProperty.setProperty(Size.Width);
                                break;
                            case ID_Height:
                                objPropDesc.objProperty.setProperty(Size.Height);
                                break;
                            // Visible and Enabled are read back only in run mode; in design mode
                            // the stored values stay as the user set them, since OnPropertyChange
                            // also applies them only in run mode.
                            case ID_Visible:
                                if (clsAppGlobals.RunMode)
                                    objPropDesc.objProperty.setProperty(Visible);
                                break;
                            case ID_Enabled:
                                if (clsAppGlobals.RunMode)
                                    objPropDesc.objProperty.setProperty(Enabled);
                                break;
                            case ID_TabOrder:
                                objPropDesc.objProperty.setProperty(TabIndex);
                                break;

                            // Position and CurMarker come from the player's controls interface,
                            // which the OCX object also implements.
                            case ID_Position:
                                {
                                    WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                                    objPropDesc.objProperty.setProperty(controller.currentPosition);
                                }
                                break;
                            case ID_CDCount:
                                {
                                    objPropDesc.objProperty.setProperty(axWindowsMediaPlayer1.cdromCollection.count);
                                }
                                break;
                            case ID_CurMarker:
                                {
                                    WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                                    objPropDesc.objProperty.setProperty(controller.currentMarker);
                                }
                                break;
                            // These ask the player's DVD object whether the decoder and a disc are
                            // available.
                            case ID_DVDSupport:
                                objPropDesc.objProperty.setProperty(axWindowsMediaPlayer1.dvd.get_isAvailable("dvdDecoder"));
                                break;
                            case ID_DVDLoaded:
                                objPropDesc.objProperty.setProperty(axWindowsMediaPlayer1.dvd.get_isAvailable("dvd"));
                                break;

                            // Counts buffering as playing. Any failure while reading the state
                            // stores false.
                            case ID_Playing:
                                try
                                {
                                    bool bRet = axWindowsMediaPlayer1.playState == WMPLib.WMPPlayState.wmppsPlaying || axWindowsMediaPlayer1.playState == WMPLib.WMPPlayState.wmppsBuffering;
                                    objPropDesc.objProperty.setProperty(bRet);
                                }
                                catch { objPropDesc.objProperty.setProperty(false); }
                                break;
                            // Rebuilds the file list from the source URLs of the player's current
                            // playlist, in playlist order.
                            case ID_PlayList:
                                {
                                    clsFileList objPlayList = new clsFileList();
                                    WMPLib.WindowsMediaPlayer ctl = (WMPLib.WindowsMediaPlayer)axWindowsMediaPlayer1.GetOcx();
                                    for (int i = 0; i < ctl.currentPlaylist.count; i++)
                                        objPlayList.AddFile(ctl.currentPlaylist[i].sourceURL);
                                    objPropDesc.objProperty.setProperty(objPlayList);
                                }
                                break;
                            // When no media is loaded, the previous value is kept rather than
                            // cleared.
                            case ID_CurMedia:
                                {
                                    WMPLib.WindowsMediaPlayer ctl = (WMPLib.WindowsMediaPlayer)axWindowsMediaPlayer1.GetOcx();
                                    if (ctl.currentMedia != null)
                                        objPropDesc.objProperty.setProperty(ctl.currentMedia.sourceURL);
                                }
                                break;
                            // Duration is 0 when no media is loaded.
                            case ID_Duration:
                                {
                                    WMPLib.WindowsMediaPlayer ctl = (WMPLib.WindowsMediaPlayer)axWindowsMediaPlayer1.GetOcx();
                                    if (ctl.currentMedia != null)
                                        objPropDesc.objProperty.setProperty(ctl.currentMedia.duration);
                                    else
                                        objPropDesc.objProperty.setProperty(0);
                                }
                                break;
                            // Reports the name managed by the open-state and media-ended logic,
                            // not the player's current media.
                            case ID_EndMedia:
                                objPropDesc.objProperty.setProperty(sEndMedia);
                                break;
                            case ID_PlayListCount:
                                {
                                    WMPLib.WindowsMediaPlayer ctl = (WMPLib.WindowsMediaPlayer)axWindowsMediaPlayer1.GetOcx();
                                    if (ctl.currentPlaylist != null)
                                        objPropDesc.objProperty.setProperty(ctl.currentPlaylist.count);
                                    else
                                        objPropDesc.objProperty.setProperty(0);
                                }
                                break;
                            case ID_DblClick:
                            case ID_DataBind:
                            case ID_InPlayList:
                            case ID_ZOrder:
                            default:
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors while querying the player are reported only in design mode; in
                        // run mode they are swallowed, and the descriptor is still returned with
                        // whatever it held.
                        if (!clsAppGlobals.RunMode)
                            clsAppGlobals.NotifyException(this, e);
                    }
                }
                return objPropDesc;
            }
        }
        /// <summary>
        /// Applies the value already stored in the descriptor to the player or control; rawData is
        /// not read. Callers store the value first and then call this method.
        /// </summary>
        void IProperties.OnPropertyChange(int index, object rawData, ref bool bReload)
        {
            if (bClosing) 
                return;
            try
            {
                if (index >= 0 && index < propDescs.Length)
                {
                    object oValue = propDescs[index].objProperty.getCoreValue();
                    // A null stored value changes nothing and does not mark the design as
                    // modified.
                    if (oValue != null)
                    {
                        switch (index)
                        {
                            // Closes the current media (errors ignored) and saves the name to the
                            // bound data field. Then, in run mode only, it loads the media.
                            case ID_Filename:
                                try
                                {
                                    axWindowsMediaPlayer1.close();
                                }
                                catch { }
                                string sFile = oValue.ToString();
                                saveToDatabase();
                                if (clsAppGlobals.RunMode)
                                {
                                    if (sFile.IndexOf("://") < 0)
                                        sFile = "file://" + clsPropFile.GetFilePath(sFile);
                                    WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                                    controller.stop();
                                    axWindowsMediaPlayer1.URL = sFile;
                                    controller.currentPosition = 0;
                                    WMPLib.IWMPSettings setting = (WMPLib.IWMPSettings)axWindowsMediaPlayer1.GetOcx();
                                    // The watcher runs only when the player will start by itself;
                                    // otherwise a Play action starts it.
                                    if (setting.autoStart)
                                        startWatcher();
                                }
                                break;
                            case ID_Left:
                                Left = clsProperty.ToInt(oValue);
                                break;
                            case ID_Top:
                                Top = clsProperty.ToInt(oValue);
                                break;
                            case ID_Width:
                                // Sizes of 0 or less are ignored, so the control keeps its current
                                // size.
                                if (oValue != null)
                                {
                                    int val = clsProperty.ToInt(oValue);
                                    if (val > 0)
                                        Width = val;
                                }
                                break;
                            case ID_Height:
                                if (oValue != null)
                                {
                                    int val = clsProperty.ToInt(oValue);
                                    if (val > 0)
                                        Height = val;
                                }
                                break;
                            // Applied only in run mode, so a hidden or disabled player stays
                            // visible and usable in the designer.
                            case ID_Visible:
                                if (clsAppGlobals.RunMode)
                                    Visible = clsProperty.ToBool(oValue);
                                break;
                            case ID_Enabled:
                                if (clsAppGlobals.RunMode)
                                    Enabled = clsProperty.ToBool(oValue);
                                break;

                            case ID_TabOrder:
                                TabIndex = clsProperty.ToInt(oValue);
                                break;
                            case ID_EnableMenu:
                                axWindowsMediaPlayer1.enableContextMenu = clsProperty.ToBool(oValue);
                                break;
                            // Errors from the full-screen switch are swallowed, for example when
                            // the player cannot go full screen at that moment.
                            case ID_FullScreen:
                                try
                                {
                                    axWindowsMediaPlayer1.fullScreen = clsProperty.ToBool(oValue);
                                }
                                catch { }
                                break;
                            case ID_StrToFit:
                                axWindowsMediaPlayer1.stretchToFit = clsProperty.ToBool(oValue);
                                break;
                            case ID_WindowLess:
                                axWindowsMediaPlayer1.windowlessVideo = clsProperty.ToBool(oValue);
                                break;
                            case ID_EnabledCtrl:
                                axWindowsMediaPlayer1.Ctlenabled = clsProperty.ToBool(oValue);
                                break;
                            // Converts the stored mode text into the player's uiMode value.
                            case ID_UIMode:
                                axWindowsMediaPlayer1.uiMode = PropWMUIMode.ToWMUIMode(oValue);
                                break;
                            case ID_PlayCount:
                                {
                                    WMPLib.IWMPSettings setting = (WMPLib.IWMPSettings)axWindowsMediaPlayer1.GetOcx();
                                    setting.playCount = clsProperty.ToInt(oValue);
                                }
                                break;
                            case ID_Mute:
                                {
                                    WMPLib.IWMPSettings setting = (WMPLib.IWMPSettings)axWindowsMediaPlayer1.GetOcx();
                                    setting.mute = clsProperty.ToBool(oValue);
                                }
                                break;
                            case ID_Volume:
                                {
                                    // Only positive volumes are passed on; 0 or a negative value
                                    // leaves the player's volume as it is.
                                    int val = clsProperty.ToInt(oValue);
                                    if (val > 0)
                                    {
                                        WMPLib.IWMPSettings setting = (WMPLib.IWMPSettings)axWindowsMediaPlayer1.GetOcx();
                                        setting.volume = val;
                                    }
                                }
                                break;
                            case ID_AutoStart:
                                {
                                    WMPLib.IWMPSettings setting = (WMPLib.IWMPSettings)axWindowsMediaPlayer1.GetOcx();
                                    setting.autoStart = clsProperty.ToBool(oValue);
                                }
                                break;
                            // Registers onRowIndexChange so that moving to another data row loads
                            // the media named in the bound field.
                            case ID_DataBind:
                                {
                                    DataBind objBind = propDescs[ID_DataBind].objProperty.getCoreValue() as DataBind;
                                    if (objBind != null)
                                        objBind.SetOnRowChange(new fnOnRowIndexChange(onRowIndexChange));
                                }
                                break;

                            // Replaces the player's whole playlist with the stored files, in
                            // order, each made from its string value.
                            case ID_PlayList:
                                {
                                    clsFileList objPlayList = (clsFileList)clsPropFileList.ToFileList(oValue);
                                    WMPLib.WindowsMediaPlayer ctl = (WMPLib.WindowsMediaPlayer)axWindowsMediaPlayer1.GetOcx();
                                    ctl.currentPlaylist.clear();
                                    for (int i = 0; i < objPlayList.Count; i++)
                                        ctl.currentPlaylist.appendItem(ctl.newMedia(
                                            clsProperty.ToString(((clsProperty)objPlayList[i]).getCoreValue())));
                                }
                                break;

                            // Sets the stacking value from the stored property. After loading, it
                            // also asks an EPForm that is still open to reorder its controls.
                            case ID_ZOrder:
                                this.ZOrder = clsProperty.ToInt(propDescs[ID_ZOrder].objProperty.getCoreValue());
                                if (bLoaded)
                                {
                                    EPForm frm = this.FindForm() as EPForm;
                                    if (frm != null && !frm.IsDisposed)
                                        frm.SetZOrders();
                                }
                                break;
                            case ID_Dock:
                                this.Dock = PropDockStyle.ToDockStyle(oValue);
                                break;

                            default:
                                break;
                        }
                        // Any applied change in design mode marks the design as modified.
                        if (!clsAppGlobals.RunMode)
                            bDirty = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are reported only in design mode; in run mode, a failed property change
                // is silent.
                if (!clsAppGlobals.RunMode)
                    clsAppGlobals.NotifyException(this, e);
            }
        }

        /// <summary>
        /// Null values are ignored. The player is changed only when the descriptor accepts the
        /// value, that is when its setProperty returns true.
        /// </summary>
        void IProperties.setProperty(int index, Object key, Object oValue)
        {
            if (oValue == null)
                return;
            if (index >= 0 && index < propDescs.Length)
            {
                if (propDescs[index].objProperty.setProperty(key, oValue))
                {
                    bool bReload = false;
                    ((IProperties)this).OnPropertyChange(index, oValue, ref bReload);
                }
            }
        }

        /// <summary>
        /// Goes through the indexer, so live values such as Position are refreshed before being
        /// returned.
        /// </summary>
        Object IProperties.getProperty(int index, Object key)
        {
            clsPropertyDesc objPropDesc = ((IProperties)this)[index];
            if (objPropDesc != null && objPropDesc.objProperty != null)
                return objPropDesc.objProperty.getCoreValue(key);
            return null;
        }
        #endregion
        #region IPerformer Members

        /**Added 2006/1/10 for windows media 9**/
        
        int IPerformer.getMethodCount()
        {
            return MethodCount;
        }

        /// <summary>
        /// Lets the user fill in action parameters with a dialog for Open (file) and EjectCD
        /// (drive). Returns OK when a value was stored and Ignore for a cancelled dialog or any
        /// other action.
        /// </summary>
        DialogResult IPerformer.SetActionParameters(clsMethod Method, clsAction objAct)
        {
            switch (objAct.nMethodID)
            {
                case IDM_Open:
                    {
                        System.Windows.Forms.OpenFileDialog openDialog = new OpenFileDialog();
                        // Offers only .avi and .mpeg videos and .wav and .mid sounds.
                        openDialog.Filter = "Video|*.avi;*.mpeg|Audio|*.wav;*.mid";
                        openDialog.Title = ((Iepid)this).InstanceName;
                        if (clsAppGlobals.ShowModule(openDialog, null) == DialogResult.OK)
                        {
                            objAct.methodParams[0].setProperty(openDialog.FileName);
                            return DialogResult.OK;
                        }
                        break;
                    }
                case IDM_EjectCD:
                    {
                        dlgSelectDrive dlg = new dlgSelectDrive();
                        if (clsAppGlobals.ShowModule(dlg, null) == DialogResult.OK)
                        {
                            objAct.methodParams[0].setProperty(dlg.sRet);
                            return DialogResult.OK;
                        }
                        else
                            break;
                    }
                default:
                    break;
            }
            
            return DialogResult.Ignore;
        }
        /// <summary>
        /// Runs one numbered action on the player. Does nothing after closing starts. Any exception
        /// is reported through NotifyException in both modes, except inside Move, which swallows
        /// its own errors.
        /// </summary>
        void IPerformer.DO(clsAction objAction, object sender, EPSTDEventArgs e)
        {
            if (bClosing)
                return;
            try
            {
                switch (objAction.nMethodID)
                {
                    // The parameter must hold a Point; anything else is dropped silently by the
                    // inner catch.
                    case IDM_Move:
                        {
                            try
                            {

                                System.Drawing.Point pt = (System.Drawing.Point)objAction.methodParams[0].getCoreValue();
                                this.Location = pt;
                                this.Refresh();
                            }
                            catch { }
                        }
                        break;
                    // Parameter 0 must be a performer-property selector and parameter 1 the value,
                    // read with the selector's AdditionalID as key. Nothing happens unless both
                    // casts succeed.
                    case IDM_SetProp:
                        {
                            clsPropPerformerProp performerProp = objAction.methodParams[0] as clsPropPerformerProp;
                            clsPerformerProp PerfProp = objAction.methodParams[0].getValue() as clsPerformerProp;
                            if (PerfProp != null && performerProp != null)
                                ((IProperties)this).setProperty(PerfProp.PropertyID, PerfProp.AdditionalID, objAction.methodParams[1].getCoreValue(PerfProp.AdditionalID));
                        }
                        break;
                    case IDM_FastFor:
                        {
                            WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                            controller.fastForward();
                        }
                        break;
                    case IDM_FastRev:
                        {
                            WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                            controller.fastReverse();
                        }
                        break;
                    case IDM_Next:
                        {
                            WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                            controller.next();
                        }
                        break;
                    // Stores the name in Filename without running OnPropertyChange, so the player
                    // is not closed and the data field is not written. It then loads the media
                    // like the Filename property does. A null or empty name does nothing.
                    case IDM_Open:
                        {
                            String sFile = objAction.methodParams[0].getCoreValue() as String;
                            if (sFile != null && sFile.Length > 0)
                            {
                                propDescs[ID_Filename].objProperty.setProperty(sFile);

                                if (sFile.IndexOf("://") < 0)
                                    sFile = "file://" + clsPropFile.GetFilePath(sFile);
                                WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                                controller.stop();
                                axWindowsMediaPlayer1.URL = sFile;
                                controller.currentPosition = 0;
                                WMPLib.IWMPSettings setting = (WMPLib.IWMPSettings)axWindowsMediaPlayer1.GetOcx();
                                if (setting.autoStart)
                                    startWatcher();
                            }
                        }
                        break;
                    case IDM_Pause:
                        {
                            WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                            controller.pause();
                        }
                        break;
                    // Starts the watcher no matter what the autoStart setting is, so the
                    // media-ended event fires when playback stops.
                    case IDM_Play:
                        {
                            WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                            controller.play();
                            startWatcher();
                        }
                        break;
                    case IDM_Prev:
                        {
                            WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                            controller.previous();
                        }
                        break;
                    // Clearing bPlaying and the watcher here keeps a deliberate stop from being
                    // reported as the media-ended event.
                    case IDM_Stop:
                        {
                            WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                            controller.stop();
                            bPlaying = false;
                            tmWatcher.Enabled = false;
                        }
                        break;
                    case IDM_EjectCD:
                        {
                            // A drive value that gives no CD object leaves the action without
                            // effect.
                            WMPLib.IWMPCdrom cd = clsPropCDDriveDesc.GetCDObject(objAction.methodParams[0].getCoreValue());
                            if (cd != null)
                                cd.eject();
                        }
                        break;
                    case IDM_DVDPlay:
                        {
                            WMPLib.IWMPCdrom cd = clsPropCDDriveDesc.GetCDObject(objAction.methodParams[0].getCoreValue());
                            if (cd != null)
                            {
                                String path = "wmpdvd://" + cd.driveSpecifier.Substring(0, 1);
                                int iValue = clsProperty.ToInt(objAction.methodParams[1].getCoreValue());
                                if (iValue > 0)
                                {
                                    path = path + "/" + iValue.ToString();
                                    iValue = clsProperty.ToInt(objAction.methodParams[2].getCoreValue());
                                    if (iValue > 0)
                                        path = path + "/" + iValue.ToString();
                                }
                                // A content folder is added as "?contentdir=" only when its
                                // resolved path is an existing directory.
                                object val = objAction.methodParams[3].getCoreValue();
                                if (val != null && val.ToString().Length > 0)
                                {
                                    String sPath = clsPropFile.GetFilePath(val.ToString());
                                    if (System.IO.Directory.Exists(sPath))
                                        path = path + "?contentdir=" + sPath;
                                }
                                axWindowsMediaPlayer1.URL = path;
                            }
                        }
                        break;
                    case IDM_DVDBack:
                        axWindowsMediaPlayer1.dvd.back();
                        break;
                    case IDM_DVDResume:
                        axWindowsMediaPlayer1.dvd.resume();
                        break;
                    case IDM_DVDTitleMenu:
                        axWindowsMediaPlayer1.dvd.titleMenu();
                        break;
                    case IDM_DVDTopMenu:
                        axWindowsMediaPlayer1.dvd.topMenu();
                        break;
                    // Looks up the event by ID and attaches the task that the host's loader
                    // returns for the action ID, passing the negated bIsTask flag. Nothing happens
                    // if the event, the actions or the loader hook is missing.
                    case IDM_AssignActs:
                        {
                            clsEventID evtID = objAction.methodParams[0].getCoreValue() as clsEventID;
                            if (evtID != null)
                            {
                                clsPerformerActions acts = objAction.methodParams[1].getCoreValue() as clsPerformerActions;
                                if (acts != null)
                                {
                                    IEvent evt = ((IPerformer)this).getEventByID(evtID.EventID);
                                    if (evt != null && clsAppGlobals.OnLoadEventHandler != null) 
                                    {
                                        clsTask tsk = clsAppGlobals.OnLoadEventHandler(!acts.bIsTask, acts.ActionID);
		                                evt.getBaseEvent().setTask(tsk);
                                    }
                                }
                            }
                        }
                        break;
                    // Appends the name to the playlist as given; an empty name is ignored.
                    case IDM_AddToPlayList:
                        {
                            String sFile = clsProperty.ToString(objAction.methodParams[0].getCoreValue());
                            if (sFile.Length > 0)
                            {
                                WMPLib.WindowsMediaPlayer ctl = (WMPLib.WindowsMediaPlayer)axWindowsMediaPlayer1.GetOcx();
                                ctl.currentPlaylist.appendItem(ctl.newMedia(sFile));
                            }
                        }
                        break;
                    // Removes only the first playlist item whose source URL equals the name
                    // exactly, using ordinary case-sensitive string comparison.
                    case IDM_DelFromPlayListByName:
                        {
                            String sFile = clsProperty.ToString(objAction.methodParams[0].getCoreValue());
                            if (sFile.Length > 0)
                            {
                                WMPLib.WindowsMediaPlayer ctl = (WMPLib.WindowsMediaPlayer)axWindowsMediaPlayer1.GetOcx();
                                for (int i = 0; i < ctl.currentPlaylist.count; i++)
                                {
                                    WMPLib.IWMPMedia media = ctl.currentPlaylist[i];
                                    if (media != null && media.sourceURL == sFile)
                                    {
                                        ctl.currentPlaylist.removeItem(media);
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    // Zero-based index. Negative indexes and indexes past the end are ignored.
                    case IDM_DelFromPlayListByIndex:
                        {
                            int index = clsProperty.ToInt(objAction.methodParams[0].getCoreValue());
                            if (index >= 0)
                            {
                                WMPLib.WindowsMediaPlayer ctl = (WMPLib.WindowsMediaPlayer)axWindowsMediaPlayer1.GetOcx();
                                if (index < ctl.currentPlaylist.count)
                                {
                                    WMPLib.IWMPMedia media = ctl.currentPlaylist[index];
                                    if (media != null)
                                        ctl.currentPlaylist.removeItem(media);
                                }
                            }
                        }
                        break;
                    case IDM_ClearPlayList:
                        {
                            WMPLib.WindowsMediaPlayer ctl = (WMPLib.WindowsMediaPlayer)axWindowsMediaPlayer1.GetOcx();
                            ctl.currentPlaylist.clear();
                        }
                        break;
                    // Resets InPlayList to false first, so an empty name or no match leaves it
                    // false. A match uses the same exact URL comparison as removal by name.
                    case IDM_InPlayList:
                        {
                            propDescs[ID_InPlayList].objProperty.setProperty(false);
                            String sFile = clsProperty.ToString(objAction.methodParams[0].getCoreValue());
                            if (sFile.Length > 0)
                            {
                                WMPLib.WindowsMediaPlayer ctl = (WMPLib.WindowsMediaPlayer)axWindowsMediaPlayer1.GetOcx();
                                for (int i = 0; i < ctl.currentPlaylist.count; i++)
                                {
                                    WMPLib.IWMPMedia media = ctl.currentPlaylist[i];
                                    if (media != null && media.sourceURL == sFile)
                                    {
                                        propDescs[ID_InPlayList].objProperty.setProperty(true);
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    case IDM_BringUp:
                        base.BringToFront();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                clsAppGlobals.NotifyException(this, ex);
            }
        }
        /**End 2006/1/10**/

        clsMethod IPerformer.getMethod(int index)
        {
            // Fills the shared method object for this instance: it sets the owner, gives each
            // parameter descriptor this owner, and applies the localized name and description.
            // Out-of-range indexes give null.
            if (index >= 0 && index < MethodCount)
            {
                objMethods[index].owner = this; 
                for (int i = 0; i < objMethods[index].ParamCount; i++)
                    objMethods[index].getParameterType(i).SetOwner(this);
                objMethods[index].SetDescription(clsAppGlobals.objUIText.GetText(objUIMethod, (ushort)index), clsAppGlobals.objUIText.GetText(objUIMethodDesc, (ushort)index));
                return objMethods[index];
            }
            return null;
        }

        void IPerformer.OnSetMethodParameter(clsMethod Method)
        {
        }
        #endregion
        #region IPerformer Members
        /**Added 2005/9/10 for event related functions**/
        int IPerformer.getEventCount()
        {
            return eventCount;
        }

        /// <summary>
        /// Maps an event ID to a category and slot. IDs 0 to 4, 100 and 101 give category 0 and
        /// slots 0 to 6. IDs 201 to 214 give category 0 and slots 7 to 20. 20905 gives category 208
        /// and open-state slot 5, and 21903 gives category 209 and play-state slot 3. Any other ID
        /// returns false.
        /// </summary>
        protected static bool GetEventIndexByID(int eventID, ref int mainID, ref int index)
        {
            bool bRet = true;
            mainID = 0;
            switch (eventID)
            {
                case 0:
                    index = 0;
                    break;
                case 1:
                    index = 1;
                    break;
                case 2:
                    index = 2;
                    break;
                case 3:
                    index = 3;
                    break;
                case 4:
                    index = 4;
                    break;
                default:
                    switch (eventID)
                    {
                        case IDE_MouseIn:
                            index = 5;
                            break;
                        case IDE_MouseOut:
                            index = 6;
                            break;
                        default:
                            if (eventID >= IDE_BufStart && eventID <= IDE_StartPlay)
                            {
                                mainID = 0;
                                index = (eventID - IDE_BufStart) + IDE_STTCOUNT;
                            }
                            else if (eventID >= OpenStateBase && eventID < OpenStateBase + eventOpenStateCount)
                            {
                                mainID = IDE_OpenState;
                                index = eventID - OpenStateBase;
                            }
                            else if (eventID >= PlayStateBase && eventID < PlayStateBase + eventPlayStateCount)
                            {
                                mainID = IDE_PlayState;
                                index = eventID - PlayStateBase;
                            }
                            else
                                bRet = false;
                            break;
                    }
                    break;
            }
            return bRet;
        }

        /// <summary>
        /// Picks the localized name table by category; unknown IDs give an empty string.
        /// </summary>
        string IPerformer.getEventNameByID(int eventID)
        {
            int index = -1, mainID = -1;
            if (GetEventIndexByID(eventID, ref mainID, ref index))
            {
                switch(mainID)
                {
                    case 0:
                        return clsAppGlobals.objUIText.GetText(objUIEvent, (ushort)index);
                    case IDE_OpenState:
                        return clsAppGlobals.objUIText.GetText(objUIEventOpen, (ushort)index);
                    case IDE_PlayState:
                        return clsAppGlobals.objUIText.GetText(objUIEventPlay, (ushort)index);
                }
            }
            return "";
        }

        /// <summary>
        /// Same lookup as getEventNameByID, but in the description tables.
        /// </summary>
        string IPerformer.getEventDescByID(int eventID)
        {
            int index = -1, mainID = -1;
            if (GetEventIndexByID(eventID, ref mainID, ref index))
            {
                switch (mainID)
                {
                    case 0:
                        return clsAppGlobals.objUIText.GetText(objUIEventDesc, (ushort)index);
                    case IDE_OpenState:
                        return clsAppGlobals.objUIText.GetText(objUIEventOpenDesc, (ushort)index);
                    case IDE_PlayState:
                        return clsAppGlobals.objUIText.GetText(objUIEventPlayDesc, (ushort)index);
                }
            }
            return "";
        }

        /// <summary>
        /// Slot order 0 to 20; the open-state and play-state sub-events are reached only through
        /// getEventByID.
        /// </summary>
        IEvent IPerformer.getEventByIndex(int index)
        {
            if (index >= 0 && index < eventCount)
                return EPevents[index];
            return null;
        }

        /// <summary>
        /// Returns the shared event object for an ID, so assigning tasks through it affects all
        /// places that object is listed, including the EndOfPlay and StartPlay aliases.
        /// </summary>
        IEvent IPerformer.getEventByID(int eventID)
        {
            int index = -1, mainID = -1;
            if (GetEventIndexByID(eventID, ref mainID, ref index))
            {
                switch (mainID)
                {
                    case 0:
                        return EPevents[index];
                    case IDE_OpenState:
                        return EPeventsOpenState[index];
                    case IDE_PlayState:
                        return EPeventsPlayState[index];
                }
            }
            return null;
        }
        /// <summary>
        /// Hooked to Resize, so the player always fills the control's client area.
        /// </summary>
        private void clsEPWinMedia_SizeChanged(object sender, System.EventArgs e)
        {
            axWindowsMediaPlayer1.Width = ClientSize.Width;
            axWindowsMediaPlayer1.Height = ClientSize.Height;
        }
        #endregion

        /// <summary>
        /// No mode-specific work is done, although several paths call this after loading.
        /// </summary>
        void IPerformer.OnModeChange(bool bRun)
        {
        }
        /// <summary>
        /// Exceptions during disposal, including from the ActiveX host, are swallowed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (components != null)
                        components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch
            { }
        }
        /// <summary>
        /// Creates the two timers and the player, restores the player's saved ActiveX state from
        /// the resources, and adds it to this control.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            global::System.Resources.ResourceManager resources = new global::System.Resources.ResourceManager(typeof(clsEPWinMedia9));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
            this.tmWatcher = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).BeginInit();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // axWindowsMediaPlayer1
            // 
            this.axWindowsMediaPlayer1.Enabled = true;
            this.axWindowsMediaPlayer1.Location = new System.Drawing.Point(0, 0);
            this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
            this.axWindowsMediaPlayer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer1.OcxState")));
            this.axWindowsMediaPlayer1.Size = new System.Drawing.Size(160, 152);
            this.axWindowsMediaPlayer1.TabIndex = 0;
            // 
            // tmWatcher
            // 
            this.tmWatcher.Interval = 1000;
            this.tmWatcher.Tick += new System.EventHandler(this.tmWatcher_Tick);
            // 
            // clsEPWinMedia9
            // 
            this.Controls.Add(this.axWindowsMediaPlayer1);
            this.Name = "clsEPWinMedia9";
            this.Resize += new System.EventHandler(this.clsEPWinMedia_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).EndInit();
            this.ResumeLayout(false);

        }

        #region IUIResource Members

        /// <summary>
        /// Returns the 11 shared text tables in a fixed order: type, property names and
        /// descriptions, event names and descriptions, method names and descriptions, then the
        /// open-state and play-state names and descriptions.
        /// </summary>
        public IUIText[] GetUITexts()
        {
            IUIText[] objTexts = new IUIText[11];
            objTexts[0] = objUIType;
            objTexts[1] = objUIProperty;
            objTexts[2] = objUIPropertyDesc;
            objTexts[3] = objUIEvent;
            objTexts[4] = objUIEventDesc;
            objTexts[5] = objUIMethod;
            objTexts[6] = objUIMethodDesc;
            objTexts[7] = objUIEventOpen;
            objTexts[8] = objUIEventOpenDesc;
            objTexts[9] = objUIEventPlay;
            objTexts[10] = objUIEventPlayDesc;
            return objTexts;
        }

        #endregion
        /// <summary>
        /// Adds a play state to the replay queue, reusing a slot marked -1 or growing the array by
        /// one. For example, [3] after replay becomes [-1], and the next state fills it; two states
        /// before a replay give [3, 8].
        /// </summary>
        private void addPlayState(int n)
        {
            if (nPlayStates == null)
            {
                nPlayStates = new int[1];
                nPlayStates[0] = n;
            }
            else
            {
                bool bAdded;
                // The lock is taken on the array captured before any growth, so Exit releases the
                // same object even though nPlayStates may be replaced inside.
                int[] lockStates = nPlayStates;
                Monitor.Enter(lockStates);
                try
                {
                    bAdded = false;
                    // Searches from the end for a free slot and reuses the first one found.
                    for (int i = nPlayStates.Length - 1; i >= 0; i--)
                        if (nPlayStates[i] == -1)
                        {
                            nPlayStates[i] = n;
                            bAdded = true;
                            break;
                        }
                    // With no free slot, the array is copied into one that is one element longer,
                    // and the new state goes last.
                    if (bAdded == false)
                    {
                        int nLen1 = nPlayStates.Length;
                        int[] newPlayStates = new int[nLen1 + 1];
                        for (int i = 0; i < nLen1; i++)
                            newPlayStates[i] = nPlayStates[i];
                        nPlayStates = newPlayStates;
                        nPlayStates[nLen1] = n;
                    }
                }
                finally
                {
                    Monitor.Exit(lockStates);
                }
            }
        }

        /// <summary>
        /// Replays every queued play state in array order, then marks each slot free.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Disabled first so that each OnEPPlayStateChange schedules exactly one replay.
            timer1.Enabled = false;
            if (nPlayStates != null)
            {
                int i;
                int[] lockStates = nPlayStates;
                Monitor.Enter(lockStates);
                try
                {
                    for (i = 0; i < nPlayStates.Length; i++)
                    {
                        if (nPlayStates[i] >= 0)
                        {
                            // A replayed media-ended state also stops the watcher, so it cannot
                            // report the same end again.
                            if (nPlayStates[i] == PLAYEVENT_MEDIAEND)
                            {
                                bPlaying = false;
                                tmWatcher.Enabled = false;
                            }
                            EPeventsPlayState[nPlayStates[i]].epHandler(this, null);
                            // Once the end handlers have read EndMedia, the pending name from a
                            // newer open takes its place, or EndMedia is cleared when nothing
                            // newer opened.
                            if (nPlayStates[i] == PLAYEVENT_MEDIAEND)
                            {
                                if (sNewEndMedia.Length > 0)
                                {
                                    sEndMedia = sNewEndMedia;
                                    sNewEndMedia = "";
                                }
                                else
                                    sEndMedia = "";
                            }
                            nPlayStates[i] = -1;
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(lockStates);
                }
            }
        }
        /// <summary>
        /// Writes the Filename value into the bound column of the bound table. This does nothing
        /// before a row change has set nDataFieldIndex, or without a binding or a table.
        /// </summary>
        private void saveToDatabase()
        {
            DataBind objBind = (DataBind)propDescs[ID_DataBind].objProperty.getCoreValue();
            if (objBind != null && nDataFieldIndex >= 0)
            {
                EPTable objTable = objBind.Table;
                if (objTable != null)
                {
                    String sPath = propDescs[ID_Filename].objProperty.getCoreValue().ToString();
                    objTable.SaveField(nDataFieldIndex, sPath);
                }
            }
        }
        /// <summary>
        /// Called by the data binding on a row change. It stops playback, then loads the media
        /// named in the row's bound field; in run mode it starts playing and starts the watcher.
        /// </summary>
        private void onRowIndexChange(object sender, System.Data.DataRow row, BLOBRow blobRow)
        {
            try
            {
                WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                if (controller != null)
                    controller.stop();
            }
            catch { }
            DataBind objBind = propDescs[ID_DataBind].objProperty.getCoreValue() as DataBind;
            if (objBind != null && row != null && row.ItemArray != null)
            {
                string sField = objBind.BoundField;
                if (sField.Length > 0)
                {
                    // Remembers the column so that saveToDatabase can later write the file name
                    // back to it.
                    nDataFieldIndex = row.Table.Columns.IndexOf(sField);
                    string sMediaFile = clsProperty.ToString(row[sField]);
                    // Stored directly, not through OnPropertyChange, so loading from a row does
                    // not write the same name back to the table.
                    propDescs[ID_Filename].objProperty.setProperty(sMediaFile);
                    if (sMediaFile.IndexOf("://") < 0)
                    {
                        sMediaFile = clsPropFile.GetFilePath(sMediaFile);
                        sMediaFile = "file://" + sMediaFile;
                    }
                    try
                    {
                        WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                        controller.stop();
                        axWindowsMediaPlayer1.URL = sMediaFile;
                        controller.currentPosition = 0;
                        // Outside run mode, the media is only loaded and rewound, not played.
                        // Player errors here are swallowed.
                        if (clsAppGlobals.RunMode)
                        {
                            controller.play();
                            startWatcher();
                        }
                    }
                    catch { }
                }
            }
        }

        private void axWindowsMediaPlayer1_StatusChange(object sender, System.EventArgs e)
        {

        }
        /// <summary>
        /// Arms the one-second end-of-playback check.
        /// </summary>
        private void startWatcher()
        {
            bPlaying = true;
            tmWatcher.Enabled = true;
        }
        /// <summary>
        /// While playback is expected, this polls the player state each second. Undefined, Stopped,
        /// MediaEnded or Ready, or a failed read, counts as finished, and the media-ended event
        /// then fires directly, without going through the queue.
        /// </summary>
        private void tmWatcher_Tick(object sender, System.EventArgs e)
        {
            if (bPlaying)
            {
                bool bRet = false;
                try
                {
                    WMPLib.WMPPlayState state = axWindowsMediaPlayer1.playState;
                    bRet = state != WMPLib.WMPPlayState.wmppsUndefined && state != WMPLib.WMPPlayState.wmppsStopped &&
                        state != WMPLib.WMPPlayState.wmppsMediaEnded && state != WMPLib.WMPPlayState.wmppsReady;
                }
                catch { bRet = false; }
                if (!bRet)
                {
                    bPlaying = false;
                    tmWatcher.Enabled = false;
                    EPeventsPlayState[PLAYEVENT_MEDIAEND].epHandler(this, null);
                }
            }
        }
        #region IControlAttributes Members

        /// <summary>
        /// Stacking value used by the form; it is only stored here, and OnPropertyChange sets it
        /// from the ZOrder property.
        /// </summary>
        public int ZOrder
        {
            get
            {
                return zorder;
            }
            set
            {
                zorder = value;
            }
        }

        private int zorder = 0;

        #endregion

        #region IDependency Members

        /// <summary>
        /// Comma-separated names of the interop assemblies this control needs next to the
        /// application.
        /// </summary>
        public string DistributionFiles()
        {
            return "AxInterop.WMPLib.dll,Interop.WMPLib.dll,stdole.dll";
        }

        #endregion

        #region IDeserialize2 Members

        /// <summary>
        /// No first-stage work is needed after deserialization.
        /// </summary>
        public void OnDeserializeFirst0()
        {
        }

        public void ResetDeserialize()
        {
        }

        /// <summary>
        /// Second deserialization stage: in run mode, this loads the stored Filename, if there is
        /// one, with the same URL conversion, rewind and autoStart watcher check as the Filename
        /// property.
        /// </summary>
        public void OnDeserialize2()
        {
            if (clsAppGlobals.RunMode)
            {
                string sFile = clsProperty.ToString(propDescs[ID_Filename].objProperty.getCoreValue());
                if (sFile.Length > 0)
                {
                    if (sFile.IndexOf("://") < 0)
                        sFile = "file://" + clsPropFile.GetFilePath(sFile);
                    WMPLib.IWMPControls controller = (WMPLib.IWMPControls)axWindowsMediaPlayer1.GetOcx();
                    controller.stop();
                    axWindowsMediaPlayer1.URL = sFile;
                    controller.currentPosition = 0;
                    WMPLib.IWMPSettings setting = (WMPLib.IWMPSettings)axWindowsMediaPlayer1.GetOcx();
                    if (setting.autoStart)
                        startWatcher();
                }
            }
        }

        #endregion

    }
}
