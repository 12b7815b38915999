/*
 * Contract for reporting exceptions, optionally with extra string key-value details, and for
 * logging named events.
 */
using System;
using System.Collections.Generic;

namespace ValneRio.Core.NetStandard.Interfaces
{
    public interface IAppCenterFactory
    {
        void TrackError(Exception exception);
        void TrackError(Exception exception, Dictionary<string, string> additionalInfo);
        void TrackEvent(string eventName);
    }
}
