// Stand-in for GSF's DataPublisher: a plain publishing server on 127.0.0.1, not GSF's wire
// protocol. A subscriber connects to Port; a line "METADATA" (optionally followed by tab-separated
// "table;filter;sort;take" expressions) is answered with the DataSet from AquireMetadata as XML
// lines between "METADATA" and "END METADATA"; each queued measurement goes to every subscriber as
// a line "signalID timestamp value".
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GSF.TimeSeries.Transport
{
    public class ClientConnection
    {
        private readonly TcpClient m_client;
        private readonly StreamWriter m_writer;

        internal ClientConnection(TcpClient client)
        {
            m_client = client;
            m_writer = new StreamWriter(client.GetStream()) { NewLine = "\n", AutoFlush = true };
        }

        public Guid ClientID { get; } = Guid.NewGuid();

        internal TextReader Reader => new StreamReader(m_client.GetStream());

        internal void Send(string lines)
        {
            lock (m_writer)
                m_writer.WriteLine(lines);
        }

        internal void Close() => m_client.Close();
    }

    public class DataPublisher : IDisposable
    {
        private readonly List<ClientConnection> m_clients = new List<ClientConnection>();
        private TcpListener m_listener;

        public int Port { get; set; } = 6165;

        /// <summary>
        /// The publisher's own metadata, filtered for each request by the base AquireMetadata.
        /// </summary>
        public DataSet DataSource { get; set; } = new DataSet();

        public bool IsRunning => m_listener != null;

        public void Start()
        {
            m_listener = new TcpListener(IPAddress.Loopback, Port);
            m_listener.Start();
            new Thread(AcceptClients) { IsBackground = true }.Start(m_listener);
        }

        public void Stop()
        {
            m_listener?.Stop();
            m_listener = null;

            lock (m_clients)
            {
                m_clients.ForEach(client => client.Close());
                m_clients.Clear();
            }
        }

        public void Dispose() => Stop();

        public void QueueMeasurementsForProcessing(IEnumerable<IMeasurement> measurements)
        {
            string lines = string.Join("\n", measurements.Select(measurement => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:R}", measurement.SignalID, measurement.Timestamp, measurement.Value)));

            if (lines.Length == 0)
                return;

            // Every subscriber gets every measurement here, whereas GSF's DataPublisher sends each
            // subscriber only the signals it subscribed to.
            foreach (ClientConnection client in Clients)
            {
                try
                {
                    client.Send(lines);
                }
                catch (IOException)
                {
                    Remove(client);
                }
            }
        }

        /// <summary>
        /// Each filter expression names a table of DataSource and gives its row filter, sort and
        /// the number of rows to take (0 for all); a table with no expression is sent whole.
        /// </summary>
        protected virtual DataSet AquireMetadata(ClientConnection connection, Dictionary<string, Tuple<string, string, int>> filterExpressions)
        {
            DataSet metadata = new DataSet(DataSource.DataSetName);

            foreach (DataTable table in DataSource.Tables)
            {
                if (filterExpressions == null || !filterExpressions.TryGetValue(table.TableName, out Tuple<string, string, int> expression))
                {
                    metadata.Tables.Add(table.Copy());
                    continue;
                }

                DataTable filtered = table.Clone();
                IEnumerable<DataRow> rows = table.Select(expression.Item1, expression.Item2);

                foreach (DataRow row in expression.Item3 > 0 ? rows.Take(expression.Item3) : rows)
                    filtered.ImportRow(row);

                metadata.Tables.Add(filtered);
            }

            return metadata;
        }

        private IEnumerable<ClientConnection> Clients
        {
            get
            {
                lock (m_clients)
                    return m_clients.ToArray();
            }
        }

        private void Remove(ClientConnection client)
        {
            lock (m_clients)
                m_clients.Remove(client);

            client.Close();
        }

        private void AcceptClients(object state)
        {
            TcpListener listener = (TcpListener)state;

            while (true)
            {
                ClientConnection client;

                try
                {
                    client = new ClientConnection(listener.AcceptTcpClient());
                }
                catch (Exception)
                {
                    return;
                }

                lock (m_clients)
                    m_clients.Add(client);

                new Thread(ServeClient) { IsBackground = true }.Start(client);
            }
        }

        private void ServeClient(object state)
        {
            ClientConnection client = (ClientConnection)state;

            try
            {
                TextReader reader = client.Reader;
                string request;

                while ((request = reader.ReadLine()) != null)
                {
                    string[] parts = request.Split('\t');

                    if (parts[0] != "METADATA")
                        continue;

                    Dictionary<string, Tuple<string, string, int>> filterExpressions = parts.Skip(1)
                        .Select(part => part.Split(';'))
                        .ToDictionary(fields => fields[0], fields => Tuple.Create(fields[1], fields[2], int.Parse(fields[3])));

                    StringWriter xml = new StringWriter { NewLine = "\n" };
                    AquireMetadata(client, filterExpressions).WriteXml(xml, XmlWriteMode.WriteSchema);
                    client.Send("METADATA\n" + xml + "\nEND METADATA");
                }
            }
            catch (Exception)
            {
                // The subscriber left, or sent what cannot be read.
            }

            Remove(client);
        }
    }
}
