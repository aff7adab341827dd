using System;
using System.Windows;

namespace Media_Player
{
    /// <summary>
    /// Starts the player: a window that holds the ucMediaPlayer control.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            // The App comes first: the control shuts it down when iWiiBoard.exe is not beside it.
            App app = new App();
            Window window = new Window();
            window.Title = "Media Player";
            ucMediaPlayer player = new ucMediaPlayer();
            // The Exit button closes the window, and with it the player.
            player._exitPlayer += window.Close;
            window.Content = player;
            app.Run(window);
        }
    }
}
