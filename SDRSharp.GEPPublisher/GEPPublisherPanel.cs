/*
 * Publishes the radio host's filtered audio as a time-series stream, one measurement per sample.
 * The button toggles between StartPublishing and AbortPublishing, and a null _publisher means
 * stopped. StartPublishing picks a signal ID, builds metadata describing it, starts the publisher
 * and hooks an AudioProcessor onto the host's audio. Each block of audio then reaches
 * PublishAudio, whose timestamps are derived from the start time and a running sample count, not
 * from the clock.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GSF.TimeSeries;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.GEPPublisher
{
    /// <summary>
    /// Plugin panel: a port and a start/stop button. While publishing, each block of the host's
    /// audio becomes one measurement a sample, timed by the sample rate.
    /// </summary>
    public class GEPPublisherPanel : UserControl
    {
        private readonly ISharpControl _control;
        private readonly NumericUpDown _port = new NumericUpDown { Minimum = 1, Maximum = 65535, Value = 6165, Left = 40, Top = 3, Width = 70 };
        private readonly Button _startStop = new Button { Text = "Start", Left = 120, Width = 70 };
        /// <summary>
        /// Null whenever nothing is being published; the button and AbortPublishing both decide on
        /// it.
        /// </summary>
        private GEPPublisher _publisher;
        private AudioProcessor _audioProcessor;
        private Guid _signalID;
        /// <summary>
        /// Timing state, reset by each StartPublishing: the UTC ticks at start, the rate read then,
        /// and the samples sent since.
        /// </summary>
        private long _startTicks;
        private double _sampleRate;
        private long _sampleCount;

        public GEPPublisherPanel(ISharpControl control)
        {
            _control = control;
            Height = 30;
            Width = 200;
            Controls.Add(new Label { Text = "Port", Left = 3, Top = 6, Width = 35 });
            Controls.Add(_port);
            Controls.Add(_startStop);
            _startStop.Click += (sender, e) =>
            {
                if (_publisher == null)
                    StartPublishing();
                else
                    AbortPublishing();
            };
        }

        public void StartPublishing()
        {
            // A fresh ID each session, set before CreateMetadata reads it, so the metadata row and
            // every measurement share it.
            _signalID = Guid.NewGuid();
            _publisher = new GEPPublisher { Port = (int)_port.Value, Metadata = CreateMetadata() };
            _publisher.Start();

            _startTicks = DateTime.UtcNow.Ticks;
            _sampleCount = 0;
            // Read once, so a rate the host changes mid-session is not reflected in timestamps
            // until the next start.
            _sampleRate = _control.AudioSampleRate;
            _audioProcessor = new AudioProcessor { SampleRate = _sampleRate };
            unsafe
            {
                // The handler takes a float pointer, so subscribing must sit in an unsafe context.
                _audioProcessor.AudioReady += PublishAudio;
            }
            _control.RegisterStreamHook(_audioProcessor, ProcessorType.FilteredAudioOutput);
            _audioProcessor.Enabled = true;

            _port.Enabled = false;
            _startStop.Text = "Stop";
        }

        /// <summary>
        /// Stops publishing and unhooks the audio; does nothing when not publishing.
        /// </summary>
        public void AbortPublishing()
        {
            if (_publisher == null)
                return;

            // Audio is disabled and unhooked before the publisher stops, so no new blocks arrive
            // for a stopped publisher.
            _audioProcessor.Enabled = false;
            _control.UnregisterStreamHook(_audioProcessor);
            _audioProcessor = null;

            _publisher.Stop();
            _publisher = null;

            _port.Enabled = true;
            _startStop.Text = "Start";
        }

        private DataSet CreateMetadata()
        {
            DataSet metadata = new DataSet("Metadata");
            DataTable measurements = metadata.Tables.Add("MeasurementDetail");
            measurements.Columns.Add("SignalID", typeof(Guid));
            measurements.Columns.Add("PointTag", typeof(string));
            measurements.Columns.Add("SignalAcronym", typeof(string));
            measurements.Columns.Add("Description", typeof(string));
            measurements.Columns.Add("FramesPerSecond", typeof(double));
            measurements.Rows.Add(_signalID, "SDRSHARP:AUDIO", "ALOG", "SDR receiver audio output", _control.AudioSampleRate);
            return metadata;
        }

        private unsafe void PublishAudio(float* audio, int length)
        {
            Measurement[] measurements = new Measurement[length];

            // Example at 48000 Hz: sample 24000 is stamped 24000 × 10,000,000 / 48000 = 5,000,000
            // ticks, half a second after start.
            for (int i = 0; i < length; i++, _sampleCount++)
            {
                measurements[i] = new Measurement
                {
                    SignalID = _signalID,
                    Value = audio[i],
                    Timestamp = _startTicks + (long)(_sampleCount * TimeSpan.TicksPerSecond / _sampleRate)
                };
            }

            // Read once into a local, so a block arriving while AbortPublishing clears the field
            // is dropped rather than sent to null.
            GEPPublisher publisher = _publisher;
            publisher?.QueueMeasurementsForProcessing(measurements.Cast<IMeasurement>());
        }
    }
}
