/*
 * Shows toast views in the current activity's toast container, at most one toast per type, and
 * removes each when its dismiss time passes. ShowToast stores or updates the view for a type and
 * calls RefreshToasts. On the UI thread, RefreshToasts drops expired or hidden toasts, re-adds the
 * rest to the container and arms the timer for the soonest remaining dismiss time. When the timer
 * fires it stops itself and triggers another refresh, so timed toasts vanish without further
 * calls. HideToast marks a toast for removal and refreshes.
 */
using Plugin.CurrentActivity;
using ValneRio.AndroidNative;
using ValneRio.AndroidNative.UI.Activities;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using System;
using System.Collections.Generic;
using System.Timers;

namespace ValneRio.AndroidNative.Utils
{
    public class ToastMessageBuilder
    {
        #region Singleton

        private ToastMessageBuilder()
        {
            Initialize();
        }

        /// <summary>
        /// Reading Instance first forces NestedSingleton's static initializer, so the single
        /// builder is created lazily on first use; the empty static constructor keeps the runtime
        /// from running that initializer earlier.
        /// </summary>
        public static ToastMessageBuilder Instance { get { return NestedSingleton.singleton; } }

        private class NestedSingleton
        {
            static NestedSingleton()
            {
            }

            internal static readonly ToastMessageBuilder singleton = new ToastMessageBuilder();
        }

        #endregion

        #region Declarations

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why its handler
        /// posts back to the UI thread.
        /// </summary>
        private Timer _ToastTimer = new Timer();

        /// <summary>
        /// Live toasts keyed by type; showing a second toast of the same type reuses the stored
        /// view instead of stacking another one.
        /// </summary>
        private Dictionary<ToastMessageViewType, ToastMessageView> _ToastMessageViewList = new Dictionary<ToastMessageViewType, ToastMessageView>();
        /// <summary>
        /// Types waiting to leave the live list, filled by HideToast and by expiry and emptied at
        /// the end of every refresh.
        /// </summary>
        private Dictionary<ToastMessageViewType, ToastMessageView> _ToastMessageViewDeletedList = new Dictionary<ToastMessageViewType, ToastMessageView>();

        #endregion

        #region Initializations

        private void Initialize()
        {
            _ToastTimer.Elapsed += _ToastTimer_Elapsed;
        }

        #endregion

        #region Public Methods

        public void ShowToast(string message, ToastMessageViewType type, ToastMessageViewStyle style, ToastMessageViewDuration duration, ToastMessageViewLineHeight lineHeight = ToastMessageViewLineHeight.Default, ToastMessageView.UrlTouchedEventHandler urlTouchedAction = null)
        {
            // A fresh view is created first; if the type already exists it is replaced by the
            // stored view, and this one is never added.
            ToastMessageView toastMessageView = new ToastMessageView(CrossCurrentActivity.Current.Activity);

            if (_ToastMessageViewList.ContainsKey(type))
            {
                toastMessageView = _ToastMessageViewList[type];

                // The same style and the same message text mean this toast is already showing, and
                // returning here also leaves its dismiss time unchanged.
                if (toastMessageView.ToastMessageViewStyle == style && toastMessageView.MarkdownView.OriginalHtmlBody == message)
                {
                    return;
                }
            }
            else
            {
                _ToastMessageViewList.Add(type, toastMessageView);
            }

            toastMessageView.LineHeight = lineHeight;
            toastMessageView.Message = message;
            toastMessageView.Type = type;
            toastMessageView.UrlTouchedAction = urlTouchedAction;
            toastMessageView.ToastMessageViewStyle = style;
            toastMessageView.Duration = duration;

            // Short toasts dismiss four seconds from now, and any other duration gets
            // DateTime.MaxValue.
            if (duration == ToastMessageViewDuration.Short)
            {
                toastMessageView.DismissTime = DateTime.Now.AddSeconds(4);
            }
            else
            {
                toastMessageView.DismissTime = DateTime.MaxValue;
            }

            RefreshToasts();
        }

        #endregion

        #region Private Methods

        public void RefreshToasts()
        {
            UiThreadUtil.RunOnUiThread(new Action(() =>
            {
                // Without a BaseActivity in front there is no toast container, so nothing is shown
                // and the timer is left as it was.
                if (!(CrossCurrentActivity.Current.Activity is BaseActivity currentActivity)) { return; }
                currentActivity.ToastLinearLayout.BringToFront();

                var dueTime = double.MaxValue;
                ToastMessageView toastMessageView = null;

                foreach (var toastMessageViewType in _ToastMessageViewList.Keys)
                {
                    try
                    {
                        // Toasts hidden through HideToast are skipped, so they are not re-added
                        // before being pruned below.
                        if (_ToastMessageViewDeletedList.ContainsKey(toastMessageViewType))
                        {
                            continue;
                        }

                        toastMessageView = _ToastMessageViewList[toastMessageViewType];

                        // Forever toasts never expire and never influence the timer.
                        if (toastMessageView.Duration != ToastMessageViewDuration.Forever)
                        {
                            if ((toastMessageView.DismissTime - DateTime.Now).TotalMilliseconds < 0)
                            {
                                _ToastMessageViewDeletedList.Add(toastMessageView.Type, toastMessageView);

                                if (toastMessageView.Parent != null)
                                {
                                    ((global::Android.Views.ViewGroup)toastMessageView.Parent).RemoveView(toastMessageView);
                                }

                                continue;
                            }
                            else
                            {
                                // Keeps the smallest remaining time: toasts with 2500 ms and 3900
                                // ms left give a dueTime of 2500.
                                dueTime = Math.Min(dueTime, (toastMessageView.DismissTime - DateTime.Now).TotalMilliseconds);
                            }
                        }

                        // Detaching and then adding moves every live toast into the current
                        // activity's container, in dictionary order, even if it already sat there.
                        if (toastMessageView.Parent != null)
                        {
                            ((global::Android.Views.ViewGroup)toastMessageView.Parent).RemoveView(toastMessageView);
                        }

                        currentActivity.ToastLinearLayout.AddView(toastMessageView);
                    }
                    catch (Exception ex)
                    {
                        // A failure on one toast is logged with its type and view, and the loop
                        // moves on to the next toast.
                        LogService.Instance.AppCenter?.TrackError(ex, new Dictionary<string, string>
                        {
                            { nameof(ToastMessageViewType), toastMessageViewType.ToString() },
                            { nameof(ToastMessageView), toastMessageView == null ? "null" : toastMessageView.ToString() },
                        });
                    }
                }

                // Pruning happens after the first loop because the live dictionary cannot change
                // while its keys are being enumerated.
                foreach (var toastMessageViewType in _ToastMessageViewDeletedList.Keys)
                {
                    if (_ToastMessageViewList.ContainsKey(toastMessageViewType))
                    {
                        _ToastMessageViewList.Remove(toastMessageViewType);
                    }
                }

                _ToastMessageViewDeletedList.Clear();

                // The timer runs only when a live toast has a positive, finite delay; otherwise it
                // stops, for example when only Forever toasts are left.
                if (_ToastMessageViewList.Count > 0 && dueTime < double.MaxValue && dueTime > 0)
                {
                    _ToastTimer.Interval = Math.Min(dueTime, int.MaxValue);
                    _ToastTimer.Start();
                }
                else
                {
                    _ToastTimer.Stop();
                }
            }));
        }

        public void HideToast(ToastMessageView toastMessageView)
        {
            // Dictionary.Add throws if this type is already pending removal, so a toast must not
            // be hidden twice before a refresh runs.
            _ToastMessageViewDeletedList.Add(toastMessageView.Type, toastMessageView);

            if (toastMessageView.Parent != null)
            {
                ((global::Android.Views.ViewGroup)toastMessageView.Parent).RemoveView(toastMessageView);
            }

            RefreshToasts();
        }

        #endregion

        #region Event Handling

        private void _ToastTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first prevents repeated Elapsed events, and RefreshToasts restarts the
            // timer if another timed toast remains.
            _ToastTimer.Stop();
            UiThreadUtil.RunOnUiThread(new Action(() => { RefreshToasts(); }));
        }

        #endregion
    }
}
