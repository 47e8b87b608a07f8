// Stand-in for Windows Media Player: it plays nothing and writes a line to standard output when it starts or stops.
using System;

namespace WMPLib
{
    public class WindowsMediaPlayer
    {
        public WindowsMediaPlayer()
        {
            controls = new PlayerControls(this);
        }

        public string URL { get; set; }

        public PlayerControls controls { get; }
    }

    public class PlayerControls
    {
        readonly WindowsMediaPlayer player;

        public PlayerControls(WindowsMediaPlayer player)
        {
            this.player = player;
        }

        public void play()
        {
            Console.WriteLine("audio: playing " + player.URL);
        }

        public void stop()
        {
            Console.WriteLine("audio: stopped " + player.URL);
        }
    }
}
