/*
 * Payload for RefreshService: an Id that starts as Guid.Empty, a ContextGuid that Publish fills
 * when empty, the changed item type, an operation and an untyped context object.
 */
using System;

namespace ValneRio.Core.NetStandard.Services
{
    public class RefreshServiceMessage
    {
        public Guid Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        private Guid _Id = Guid.Empty;

        public Guid ContextGuid;

        public RefreshServiceItemType ChangedItemType { get; set; }

        public RefreshServiceOperation Operation;

        public object ContextObject;
    }
}
