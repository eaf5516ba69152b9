/*
 * Event data carrying the metadata dictionaries after and before a change, as passed to the
 * constructor.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using System.Collections.Generic;

    public sealed class MetaDataChangedEventArgs : EventArgs
    {
        public MetaDataChangedEventArgs(IDictionary<String, String> newMetaData, IDictionary<String, String> oldMetaData)
        {
            this.NewMetaData = newMetaData;
            this.OldMetaData = oldMetaData;
        }

        public IDictionary<String, String> NewMetaData { get; }

        public IDictionary<String, String> OldMetaData { get; }
    }
}
