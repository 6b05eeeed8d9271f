// Stand-in for Windows Media Player's type library (WMPLib): the ActiveX player cannot run here.
// Its media, playlist, CD and DVD objects do the player's work plainly; see AxWindowsMediaPlayer.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined, wmppsStopped, wmppsPaused, wmppsPlaying, wmppsScanForward, wmppsScanReverse,
        wmppsBuffering, wmppsWaiting, wmppsMediaEnded, wmppsTransitioning, wmppsReady, wmppsReconnecting
    }

    public interface IWMPMedia
    {
        string sourceURL { get; }
        double duration { get; }
    }

    public interface IWMPPlaylist
    {
        int count { get; }
        IWMPMedia this[int index] { get; }
        void clear();
        void appendItem(IWMPMedia item);
        void removeItem(IWMPMedia item);
    }

    public interface IWMPControls
    {
        double currentPosition { get; set; }
        int currentMarker { get; }
        void play();
        void pause();
        void stop();
        void fastForward();
        void fastReverse();
        void next();
        void previous();
    }

    public interface IWMPSettings
    {
        bool autoStart { get; set; }
        bool mute { get; set; }
        int volume { get; set; }
        int playCount { get; set; }
    }

    public interface WindowsMediaPlayer
    {
        IWMPMedia currentMedia { get; }
        IWMPPlaylist currentPlaylist { get; }
        IWMPMedia newMedia(string url);
    }

    public interface IWMPCdrom
    {
        string driveSpecifier { get; }
        void eject();
    }

    public interface IWMPCdromCollection
    {
        int count { get; }
        IWMPCdrom Item(int index);
    }

    public interface IWMPDvd
    {
        bool get_isAvailable(string item);
        void back();
        void resume();
        void titleMenu();
        void topMenu();
    }

    /// <summary>a media named by a URL; a local file's duration is read when it is a RIFF/WAVE file</summary>
    public class WMPMedia : IWMPMedia
    {
        public WMPMedia(string url)
        {
            sourceURL = url;
            duration = ReadDuration(LocalPath);
        }
        public string sourceURL { get; private set; }
        public double duration { get; private set; }
        /// <summary>the file of a file:// URL or a plain path; null for any other URL</summary>
        public string LocalPath
        {
            get
            {
                if (sourceURL.StartsWith("file://"))
                    return sourceURL.Substring(7);
                return sourceURL.Contains("://") ? null : sourceURL;
            }
        }
        /// <summary>
        /// Any format but RIFF/WAVE, an unreadable file or a non-local URL gives 0, where the real
        /// player reports the true length; a 0 duration makes the media end on the first timer tick
        /// of AxWindowsMediaPlayer.
        /// </summary>
        static double ReadDuration(string path)
        {
            try
            {
                using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
                {
                    if (Tag(r) != "RIFF" || r.ReadInt32() < 0 || Tag(r) != "WAVE")
                        return 0;
                    int nByteRate = 0;
                    while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                    {
                        string id = Tag(r);
                        int size = r.ReadInt32();
                        if (id == "data")
                            return nByteRate > 0 ? (double)size / nByteRate : 0;
                        long next = r.BaseStream.Position + size + (size & 1);
                        if (id == "fmt ")
                        {
                            r.ReadBytes(8);
                            nByteRate = r.ReadInt32();
                        }
                        r.BaseStream.Position = next;
                    }
                }
            }
            catch
            {
            }
            return 0;
        }
        static string Tag(BinaryReader r)
        {
            return Encoding.ASCII.GetString(r.ReadBytes(4));
        }
    }

    public class WMPPlaylist : IWMPPlaylist
    {
        List<IWMPMedia> items = new List<IWMPMedia>();

        public int count
        {
            get { return items.Count; }
        }
        public IWMPMedia this[int index]
        {
            get { return items[index]; }
        }
        public void clear()
        {
            items.Clear();
        }
        public void appendItem(IWMPMedia item)
        {
            items.Add(item);
        }
        public void removeItem(IWMPMedia item)
        {
            items.Remove(item);
        }
    }

    /// <summary>the one stand-in drive, D:, with no disc in it</summary>
    public class WMPCdrom : IWMPCdrom
    {
        public string driveSpecifier
        {
            get { return "D:"; }
        }
        /// <summary>
        /// Only writes a line to the error stream; unlike the real eject, no drive tray opens.
        /// </summary>
        public void eject()
        {
            Console.Error.WriteLine("eject " + driveSpecifier);
        }
    }

    public class WMPCdromCollection : IWMPCdromCollection
    {
        IWMPCdrom[] drives = { new WMPCdrom() };

        public int count
        {
            get { return drives.Length; }
        }
        public IWMPCdrom Item(int index)
        {
            return drives[index];
        }
    }

    /// <summary>no DVD decoder and no DVD here: nothing is available, and a menu call is only written down</summary>
    public class WMPDvd : IWMPDvd
    {
        public bool get_isAvailable(string item)
        {
            return false;
        }
        public void back()
        {
            Console.Error.WriteLine("dvd back");
        }
        public void resume()
        {
            Console.Error.WriteLine("dvd resume");
        }
        public void titleMenu()
        {
            Console.Error.WriteLine("dvd titleMenu");
        }
        public void topMenu()
        {
            Console.Error.WriteLine("dvd topMenu");
        }
    }
}
