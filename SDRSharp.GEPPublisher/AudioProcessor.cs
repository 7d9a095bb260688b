/*
 * Passes each audio buffer given to Process unchanged to AudioReady subscribers, as the same
 * pointer and length.
 */
using SDRSharp.Radio;

namespace SDRSharp.GEPPublisher
{
    public class AudioProcessor : IRealProcessor
    {
        public event AudioReadyDelegate AudioReady;
        public double SampleRate { get; set; } = 44100;

        public bool Enabled { get; set; }

        public unsafe void Process(float* audio, int length)
        {
            // With no subscribers, the buffer is dropped.
            AudioReady?.Invoke(audio, length);
        }

        public unsafe delegate void AudioReadyDelegate(float* audio, int length);
    }
}
