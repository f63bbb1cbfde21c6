// Stand-in for the DRC runtime's WpfMainWindow (DradeZa.Util3): the application's main window and its saved
// position / size (one small file per name under the user's local application data).
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using DradeZa.Drc;

namespace DradeZa.Util3
{
    public static class WpfMainWindow
    {
        public static void SetMainWindow(Window window)
        {
            if (Application.Current != null)
                Application.Current.MainWindow = window;
        }

        /// <summary>The main window goes away: no DRC task or timer may run for it any more.</summary>
        public static void EndMainWindow()
        {
            DrcApp.RemoveAllTasks();
        }

        public static void SaveWindowPosSize(string name, Window window)
        {
            Rect r = window.WindowState == WindowState.Normal ? new Rect(window.Left, window.Top, window.Width, window.Height) : window.RestoreBounds;
            string path = FileOf(name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, string.Join(";", r.Left.ToString(CultureInfo.InvariantCulture), r.Top.ToString(CultureInfo.InvariantCulture),
                r.Width.ToString(CultureInfo.InvariantCulture), r.Height.ToString(CultureInfo.InvariantCulture), window.WindowState == WindowState.Maximized));
        }

        public static void RestoreWindowPosSize(string name, Window window)
        {
            string path = FileOf(name);
            if (!File.Exists(path)) return;
            string[] v = File.ReadAllText(path).Split(';');
            double left, top, width, height;
            bool max;
            if (v.Length != 5 || !double.TryParse(v[0], NumberStyles.Float, CultureInfo.InvariantCulture, out left)
                || !double.TryParse(v[1], NumberStyles.Float, CultureInfo.InvariantCulture, out top)
                || !double.TryParse(v[2], NumberStyles.Float, CultureInfo.InvariantCulture, out width)
                || !double.TryParse(v[3], NumberStyles.Float, CultureInfo.InvariantCulture, out height) || !bool.TryParse(v[4], out max))
                return;
            var screen = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
            if (!screen.IntersectsWith(new Rect(left, top, width, height))) return;
            window.WindowState = WindowState.Normal;
            window.Left = left;
            window.Top = top;
            window.Width = width;
            window.Height = height;
            if (max) window.WindowState = WindowState.Maximized;
        }

        private static string FileOf(string name)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), DrcApp.GetAppName(), name + ".winpos");
        }
    }
}
