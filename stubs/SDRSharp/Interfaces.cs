// Stand-in for the SDR receiver program's plug-in interfaces (SDRSharp.Common, SDRSharp.Radio):
// what a plug-in implements, and the control through which it reaches the receiver.
using System.Windows.Forms;

namespace SDRSharp.Radio
{
    public enum ProcessorType
    {
        RawIQ,
        DemodulatorOutput,
        FilteredAudioOutput
    }

    public interface IBaseProcessor
    {
        bool Enabled { get; set; }
    }

    public interface IStreamProcessor : IBaseProcessor
    {
        double SampleRate { set; }
    }

    public unsafe interface IRealProcessor : IStreamProcessor
    {
        void Process(float* buffer, int length);
    }
}

namespace SDRSharp.Common
{
    public interface ISharpControl
    {
        double AudioSampleRate { get; }

        void RegisterStreamHook(object streamHook, Radio.ProcessorType processorType);

        void UnregisterStreamHook(object streamHook);
    }

    public interface ISharpPlugin
    {
        UserControl Gui { get; }

        string DisplayName { get; }

        bool HasGui { get; }

        void Initialize(ISharpControl control);

        void Close();
    }
}
