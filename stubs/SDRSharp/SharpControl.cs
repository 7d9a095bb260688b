// Stand-in for the SDR receiver: its audio stream is a generated tone, run through the
// processors that plug-ins hook into it.
using System;
using System.Collections.Generic;
using System.Linq;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp
{
    public class SharpControl : ISharpControl
    {
        private readonly List<IRealProcessor> m_audioHooks = new List<IRealProcessor>();
        private long m_sampleIndex;

        public double AudioSampleRate { get; } = 44100;

        public double ToneFrequency { get; set; } = 1000;

        public IRealProcessor[] AudioHooks
        {
            get
            {
                lock (m_audioHooks)
                    return m_audioHooks.ToArray();
            }
        }

        public void RegisterStreamHook(object streamHook, ProcessorType processorType)
        {
            if (processorType == ProcessorType.FilteredAudioOutput && streamHook is IRealProcessor processor)
            {
                processor.SampleRate = AudioSampleRate;
                lock (m_audioHooks)
                    m_audioHooks.Add(processor);
            }
        }

        public void UnregisterStreamHook(object streamHook)
        {
            lock (m_audioHooks)
                m_audioHooks.Remove(streamHook as IRealProcessor);
        }

        /// <summary>
        /// Generates the next block of the tone and runs it through each enabled audio hook.
        /// </summary>
        public unsafe float[] ProcessAudioBlock(int length)
        {
            float[] block = new float[length];

            for (int i = 0; i < length; i++, m_sampleIndex++)
                block[i] = (float)Math.Sin(2 * Math.PI * ToneFrequency * m_sampleIndex / AudioSampleRate);

            foreach (IRealProcessor processor in AudioHooks.Where(processor => processor.Enabled))
            {
                float[] buffer = (float[])block.Clone();
                fixed (float* audio = buffer)
                    processor.Process(audio, length);
            }

            return block;
        }
    }
}
