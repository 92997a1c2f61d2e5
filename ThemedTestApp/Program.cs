using System;
using System.Windows.Forms;

namespace ThemedTestApp
{
    static class Program
    {
        /// <summary>
        /// Opens the Tiling window when the first argument is "Tiling", else the colour
        /// correction window.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length > 0 && args[0] == "Tiling")
                Application.Run(new Tiling());
            else
                Application.Run(new Adaptivefiltering());
        }
    }
}
