// Stands in for the Windows Media Player control (WMPLib / AxWMPLib), which is not here: a renderer
// that keeps playlists, the current item and a position that advances while playing, and makes no
// sound. Only the members the program calls are here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace WMPLib
{
    /// <summary>
    /// Differs from the real control in ways a caller can notice: media length comes only from a
    /// RIFF header and is 0 for every other file, playlists live only in memory for the life of the
    /// player, and a position that runs past a known length is held at that length with no
    /// end-of-media or stopped state raised, where the real player reports the media ending.
    /// </summary>
    public class IWMPMedia
    {
        internal IWMPMedia(string url) { sourceURL = url; }

        public string sourceURL { get; }

        // Seconds; known for PCM .wav files (data after the 44-byte header / byte rate), else 0.
        public double duration
        {
            get
            {
                try
                {
                    using (var reader = new BinaryReader(File.OpenRead(sourceURL)))
                    {
                        if (new string(reader.ReadChars(4)) != "RIFF") return 0;
                        reader.BaseStream.Position = 28;
                        return (reader.BaseStream.Length - 44) / (double)reader.ReadInt32();
                    }
                }
                catch (Exception) { return 0; }
            }
        }
    }

    public class IWMPPlaylist
    {
        internal readonly List<IWMPMedia> items = new List<IWMPMedia>();
        internal IWMPPlaylist(string name) { this.name = name; }
        public string name { get; }
        public int count => items.Count;
        public IWMPMedia get_Item(int index) => items[index];
        public void appendItem(IWMPMedia item) => items.Add(item);
        public void clear() => items.Clear();
    }

    public class IWMPPlaylistArray
    {
        private readonly List<IWMPPlaylist> lists;
        internal IWMPPlaylistArray(List<IWMPPlaylist> lists) { this.lists = lists; }
        public int count => lists.Count;
        public IWMPPlaylist Item(int index) => lists[index];
    }

    public class IWMPPlaylistCollection
    {
        private readonly List<IWMPPlaylist> library = new List<IWMPPlaylist>();
        public IWMPPlaylist newPlaylist(string name) { var p = new IWMPPlaylist(name); library.Add(p); return p; }
        public IWMPPlaylistArray getByName(string name) => new IWMPPlaylistArray(library.FindAll(p => p.name == name));
        public void remove(IWMPPlaylist item) => library.Remove(item);
    }

    public class IWMPSettings
    {
        public int volume { get; set; } = 50;
        private double speed = 1.0;
        internal Action RateChanging;
        public double rate { get => speed; set { RateChanging?.Invoke(); speed = value; } }
    }

    public class IWMPControls
    {
        private readonly AxWMPLib.AxWindowsMediaPlayer player;
        private readonly Stopwatch clock = new Stopwatch();
        private double start;
        internal IWMPControls(AxWMPLib.AxWindowsMediaPlayer player) { this.player = player; }

        public double currentPosition
        {
            get
            {
                double position = start + clock.Elapsed.TotalSeconds * player.settings.rate;
                double length = player.currentMedia?.duration ?? 0;
                return length > 0 ? Math.Min(position, length) : position;
            }
            set { start = Math.Max(0, value); if (clock.IsRunning) clock.Restart(); else clock.Reset(); }
        }

        public void play() { if (player.currentMedia != null) { clock.Start(); player.SetState(3); } }
        public void pause() { start = currentPosition; clock.Reset(); player.SetState(2); }
        public void stop() { start = 0; clock.Reset(); player.SetState(1); }
        public void playItem(IWMPMedia item) { player.current = item; currentPosition = 0; play(); }
        public void next() => Step(1);
        public void previous() => Step(-1);

        private void Step(int delta)
        {
            IWMPPlaylist list = player.currentPlaylist;
            if (list == null || list.count == 0) return;
            int index = list.items.IndexOf(player.currentMedia) + delta;
            playItem(list.items[(index + list.count) % list.count]);
        }
    }
}

namespace AxWMPLib
{
    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;
        public _WMPOCXEvents_PlayStateChangeEvent(int newState) { this.newState = newState; }
    }

    public class _WMPOCXEvents_PlaylistChangeEvent
    {
        public object playlist;
        public _WMPOCXEvents_PlaylistChangeEvent(object playlist) { this.playlist = playlist; }
    }

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);
    public delegate void _WMPOCXEvents_PlaylistChangeEventHandler(object sender, _WMPOCXEvents_PlaylistChangeEvent e);

    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        private WMPLib.IWMPPlaylist playlist;
        internal WMPLib.IWMPMedia current;

        public AxWindowsMediaPlayer()
        {
            Ctlcontrols = new WMPLib.IWMPControls(this);
            // A new speed counts from the position reached so far.
            settings.RateChanging = () => Ctlcontrols.currentPosition = Ctlcontrols.currentPosition;
        }

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        public event _WMPOCXEvents_PlaylistChangeEventHandler PlaylistChange;

        public WMPLib.IWMPControls Ctlcontrols { get; }
        public WMPLib.IWMPSettings settings { get; } = new WMPLib.IWMPSettings();
        public WMPLib.IWMPPlaylistCollection playlistCollection { get; } = new WMPLib.IWMPPlaylistCollection();
        public AxHost.State OcxState { get; set; }

        // The first item of the playlist is current until another is chosen.
        public WMPLib.IWMPMedia currentMedia
        {
            get => current ?? (playlist != null && playlist.count > 0 ? playlist.get_Item(0) : null);
            set => current = value;
        }

        public WMPLib.IWMPPlaylist currentPlaylist
        {
            get => playlist;
            set
            {
                playlist = value;
                current = current == null ? null : value?.items.Find(m => m.sourceURL == current.sourceURL);
                PlaylistChange?.Invoke(this, new _WMPOCXEvents_PlaylistChangeEvent(value));
            }
        }

        // Setting URL plays that one file as a playlist of its own.
        public string URL
        {
            get => currentMedia?.sourceURL ?? "";
            // The real control, with autoStart on by default, starts playing when URL is set; this
            // setter only loads the file at position 0 and raises PlaylistChange, so play() must
            // follow for the clock to run.
            set
            {
                var single = new WMPLib.IWMPPlaylist("");
                single.appendItem(newMedia(value));
                currentPlaylist = single;
                current = null;
                Ctlcontrols.currentPosition = 0;
            }
        }

        public WMPLib.IWMPMedia newMedia(string url) => new WMPLib.IWMPMedia(url);

        internal void SetState(int state) => PlayStateChange?.Invoke(this, new _WMPOCXEvents_PlayStateChangeEvent(state));

        public void BeginInit() { }
        public void EndInit() { }
    }
}
