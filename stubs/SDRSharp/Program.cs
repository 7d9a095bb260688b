// Stand-in for the SDR receiver program: it loads the plug-ins named in its configuration
// (appSettings: display name = "type, assembly"), calls Initialize with its control, shows each
// plug-in's Gui in its window, runs its tone through the hooked processors at 44100 samples a
// second, and calls Close on each plug-in on exit.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            SharpControl control = new SharpControl();
            List<ISharpPlugin> plugins = new List<ISharpPlugin>();
            Form window = new Form { Text = "SDR receiver", Width = 420, Height = 320 };
            FlowLayoutPanel panels = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            window.Controls.Add(panels);

            foreach (string name in ConfigurationManager.AppSettings.AllKeys)
            {
                ISharpPlugin plugin = (ISharpPlugin)Activator.CreateInstance(Type.GetType(ConfigurationManager.AppSettings[name], true));
                plugin.Initialize(control);
                plugins.Add(plugin);

                if (plugin.HasGui)
                {
                    panels.Controls.Add(new Label { Text = plugin.DisplayName, AutoSize = true });
                    panels.Controls.Add(plugin.Gui);
                }
            }

            const int BlocksPerSecond = 10;
            System.Threading.Timer audio = new System.Threading.Timer(state => control.ProcessAudioBlock((int)control.AudioSampleRate / BlocksPerSecond), null, 0, 1000 / BlocksPerSecond);

            Application.Run(window);

            audio.Dispose();
            Thread.Sleep(100);
            plugins.ForEach(plugin => plugin.Close());
        }
    }
}
