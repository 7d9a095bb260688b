/*
 * Tests the GEP publisher plugin for the SDR host over a line-based TCP exchange. A subscriber
 * sends a tab-separated METADATA request and reads an XML DataSet framed by marker lines, and
 * measurements then arrive as "signalID ticks value" lines. Starting from the plugin panel hooks
 * the host audio, closing the plugin unhooks it and closes the listener, and a publisher serves
 * either its filtered data source or an explicitly set metadata set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace SDRSharp.GEPPublisher.Tests
{
    public class GEPPluginTests
    {
        private static int FreePort()
        {
            // Binding to port 0 makes the OS choose a free port, and the listener is stopped so
            // the publisher can bind the same port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static GEPPlugin StartPublishing(SharpControl control, int port)
        {
            GEPPlugin plugin = new GEPPlugin();
            plugin.Initialize(control);
            // The panel is expected to hold exactly one port box and one start button, so Single
            // finds them without names.
            plugin.Gui.Controls.OfType<NumericUpDown>().Single().Value = port;
            plugin.Gui.Controls.OfType<Button>().Single().PerformClick();
            return plugin;
        }

        private class Subscriber : IDisposable
        {
            private readonly TcpClient m_client;
            private readonly StreamReader m_reader;
            private readonly StreamWriter m_writer;

            public Subscriber(int port)
            {
                // The receive timeout makes a missing reply fail the test instead of hanging it.
                m_client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 };
                m_reader = new StreamReader(m_client.GetStream());
                // A "\n" newline and AutoFlush send each request line as soon as it is written.
                m_writer = new StreamWriter(m_client.GetStream()) { NewLine = "\n", AutoFlush = true };
            }

            public DataSet RequestMetadata(params string[] filterExpressions)
            {
                m_writer.WriteLine(string.Join("\t", new[] { "METADATA" }.Concat(filterExpressions)));
                List<string> lines = new List<string>();
                string line;

                // Any lines before the opening marker are skipped, and a null line means the
                // connection closed, which fails the test.
                while ((line = m_reader.ReadLine()) != "METADATA")
                    Assert.NotNull(line);

                while ((line = m_reader.ReadLine()) != "END METADATA")
                    lines.Add(line);

                DataSet metadata = new DataSet();
                // ReadSchema takes column types from the schema inside the XML.
                metadata.ReadXml(new StringReader(string.Join("\n", lines)), XmlReadMode.ReadSchema);
                return metadata;
            }

            public string[] ReadValues(int count) => Enumerable.Range(0, count).Select(i => m_reader.ReadLine()).ToArray();

            public void Dispose() => m_client.Close();
        }

        [Fact]
        public void PanelStartPublishesTheHostAudioWithItsMetadata()
        {
            SharpControl control = new SharpControl();
            int port = FreePort();
            GEPPlugin plugin = StartPublishing(control, port);

            try
            {
                Assert.True(Assert.Single(control.AudioHooks).Enabled);

                using (Subscriber subscriber = new Subscriber(port))
                {
                    DataRow signal = subscriber.RequestMetadata().Tables["MeasurementDetail"].Rows.Cast<DataRow>().Single();
                    Assert.Equal("SDRSHARP:AUDIO", signal["PointTag"]);

                    float[] block = control.ProcessAudioBlock(100);
                    string[][] values = subscriber.ReadValues(100).Select(line => line.Split(' ')).ToArray();

                    Assert.All(values, value => Assert.Equal(signal["SignalID"].ToString(), value[0]));
                    Assert.Equal(block.Select(sample => (double)sample), values.Select(value => double.Parse(value[2], CultureInfo.InvariantCulture)));
                    long[] timestamps = values.Select(value => long.Parse(value[1])).ToArray();
                    // The timestamps step at 44100 samples per second, so 99 steps span 99 ×
                    // 10,000,000 / 44100, which is 22448 ticks with integer division.
                    Assert.Equal(TimeSpan.TicksPerSecond * 99 / 44100, timestamps[99] - timestamps[0]);
                }
            }
            finally
            {
                plugin.Close();
            }
        }

        [Fact]
        public void CloseStopsPublishingAndUnhooksTheAudio()
        {
            SharpControl control = new SharpControl();
            int port = FreePort();
            GEPPlugin plugin = StartPublishing(control, port);

            plugin.Close();

            Assert.Empty(control.AudioHooks);
            // Once closed, the port refuses connections, so connecting throws.
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", port));
        }

        [Fact]
        public void MetadataIsTheCustomSetOrElseTheFilteredDataSource()
        {
            DataSet source = new DataSet();
            DataTable table = source.Tables.Add("MeasurementDetail");
            table.Columns.Add("PointTag", typeof(string));
            table.Rows.Add("B:2");
            table.Rows.Add("A:1");
            table.Rows.Add("A:3");
            int port = FreePort();
            GEPPublisher publisher = new GEPPublisher { Port = port, DataSource = source };
            publisher.Start();

            try
            {
                using (Subscriber subscriber = new Subscriber(port))
                {
                    // The filter reads as table; row filter; sort; row limit. 'A%' keeps A:1 and
                    // A:3, the descending sort puts A:3 first, and the limit of 1 leaves only A:3.
                    DataTable filtered = subscriber.RequestMetadata("MeasurementDetail;PointTag LIKE 'A%';PointTag DESC;1").Tables["MeasurementDetail"];
                    Assert.Equal(new object[] { "A:3" }, filtered.Rows.Cast<DataRow>().Select(row => row["PointTag"]));

                    publisher.Metadata = source;
                    // Once Metadata is set, the same filter no longer applies and all three rows
                    // are returned.
                    Assert.Equal(3, subscriber.RequestMetadata("MeasurementDetail;PointTag LIKE 'A%';PointTag DESC;1").Tables["MeasurementDetail"].Rows.Count);
                }
            }
            finally
            {
                publisher.Stop();
            }
        }
    }
}
