/*
 * Extends the GEP data publisher so that clients receive a metadata set assigned from outside.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GSF.TimeSeries.Transport;

namespace SDRSharp.GEPPublisher
{
    public class GEPPublisher : DataPublisher
    {
        public DataSet Metadata;

        protected override DataSet AquireMetadata(ClientConnection connection, Dictionary<string, Tuple<string, string, int>> filterExpressions)
        {
            // While Metadata is null, the base lookup is used; once it is set, the connection and
            // filter expressions are ignored.
            if (Metadata == null)
                return base.AquireMetadata(connection, filterExpressions);

            return Metadata;
        }
    }
}
