/*
 * Sends errors and events to Microsoft App Center and starts its Analytics and Crashes services on
 * construction, so an instance must exist before any tracking call. Each error is tagged with the
 * registered user's full name when one is known, and is also written to the local log.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using ValneRio.AndroidNative;
using ValneRio.Core.NetStandard;
using ValneRio.Core.NetStandard.Interfaces;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using System;
using System.Collections.Generic;

namespace ValneRio.AndroidNative.Utils
{
    public class AppCenterFactory : IAppCenterFactory
    {
        public AppCenterFactory(string key)
        {
            AppCenter.Start(key, typeof(Analytics), typeof(Crashes));
        }

        public void TrackError(Exception exception)
        {
            // Passes a new dictionary so the name tag can still be added.
            TrackError(exception, new Dictionary<string, string>());
        }

        public void TrackError(Exception exception, Dictionary<string, string> additionalInfo)
        {
            if (additionalInfo == null)
            {
                additionalInfo = new Dictionary<string, string>();
            }

            // Adds the name without replacing a value the caller supplied, and changes the
            // caller's dictionary in place.
            if (ContextService.Instance.Registration != null && !additionalInfo.ContainsKey("**FullName"))
            {
                additionalInfo.Add("**FullName", ContextService.Instance.Registration.FullName);
            }

            Crashes.TrackError(exception, additionalInfo);
            // The same exception text also goes to the app's own log.
            LogService.Instance.LogWrite(exception.ToString());
        }

        public void TrackEvent(string eventName)
        {
            Analytics.TrackEvent(eventName);
        }
    }
}
