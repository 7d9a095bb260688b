using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.GEPPublisher
{
    /// <summary>
    /// Plugin class
    /// </summary>
    public class GEPPlugin : ISharpPlugin
    {
        private const string DefaultDisplayName = "GEP Publisher";

        /// <summary>
        /// The SDRSharp control.
        /// </summary>
        private ISharpControl _control;

        /// <summary>
        /// Plugin GUI
        /// </summary>
        private GEPPublisherPanel _guiControl;

        /// <summary>
        /// Gets a value indicating whether this plugin has a GUI.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [has GUI]; otherwise, <c>false</c>.
        /// </value>
        public bool HasGui => true;

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        /// <value>
        /// The name of the display.
        /// </value>
        public string DisplayName => DefaultDisplayName;

        /// <summary>
        /// Initializes this plugin.
        /// </summary>
        /// <param name="control">The control.</param>
        public void Initialize(ISharpControl control)
        {
            _control = control;
            // The panel is built here rather than in the constructor because it needs the host
            // control; until Initialize runs, Gui returns null.
            _guiControl = new GEPPublisherPanel(_control);
        }

        /// <summary>
        /// Closes the plugin and stops publishing.
        /// </summary>
        public void Close()
        {
            // _guiControl is null if Close runs before Initialize, so the call is skipped;
            // otherwise publishing is stopped through the panel.
            _guiControl?.AbortPublishing();
        }

        /// <summary>
        /// Gets the GUI control.
        /// </summary>
        /// <value>
        /// The GUI control.
        /// </value>
        public UserControl Gui => _guiControl;
    }
}
