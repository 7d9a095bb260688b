using System;
using System.Runtime.InteropServices;
using EnvDTE;
using EnvDTE80;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace Esri.ArcGISRuntime.Design
{
    /// <summary>
    /// Provides design-time load failure logging capability.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Writes a string to the specified pane in the Visual Studio Output window.
        /// </summary>
        /// <param name="message">The string to output</param>
        /// <param name="outputPane">The Visual Studio Output window pane to use-- defaults to "Designer".</param>
        public static void LogMessage(string message, string outputPane = "Designer")
        {
            var applicationObject = (DTE2)Marshal.GetActiveObject("VisualStudio.DTE.11.0");
            if (null == applicationObject) return;

            var windows = applicationObject.ToolWindows;
            var outputWindow = windows.OutputWindow;
            
            // Unhides and focuses the Output window so the message is seen without the user
            // opening it.
            outputWindow.Parent.AutoHides = false;
            outputWindow.Parent.Activate();

            OutputWindowPane outWin = null;
            try
            {
                // Looking up a pane that does not exist throws; the catch then adds it, so the
                // first message to a new name creates that pane.
                outWin = outputWindow.OutputWindowPanes.Item(outputPane);
            }
            catch
            {
                outWin = outputWindow.OutputWindowPanes.Add(outputPane);
            }
            outWin.Activate();
            outWin.OutputString(message);
        }

        /// <summary>
        /// Logs information about an error loading the designer for a given class.
        /// </summary>
        /// <param name="className">The class for which designer loading failed</param>
        /// <param name="ex">The error to log</param>
        /// <param name="caller">The name of the calling member.  Autofilled by compiler.</param>
        public static void LogDesignerLoadFailure(string className, Exception ex, [CallerMemberName] string caller = null)
        {
            // An explicit null for caller is rejected too, even though the compiler normally fills
            // it.
            if (className == null || ex == null || caller == null)
            {
                throw new ArgumentException("className, ex, and caller must be defined");
            }

            // Only the exception message is written, not its stack trace or inner exceptions.
            LogMessage(string.Format(CultureInfo.InvariantCulture, "Failed to load designer metadata for {0} in {1}.  Exception info: \n{2}\n", className, caller, ex.Message));
        }
    }
}
