/*
 * Describes a toast notification: its text plus view type, style, duration and line height. The
 * constructor sets all of these, and line height defaults to Normal when not given. Every property
 * also has a public setter, so values can be changed after construction.
 */
using System;

namespace ValneRio.Core.NetStandard.Models
{
    public class ToastMessage
    {
        public ToastMessage(string message, ToastMessageViewType type, ToastMessageViewStyle style, ToastMessageViewDuration duration, 
                            ToastMessageViewLineHeight lineHeight = ToastMessageViewLineHeight.Normal)
        {
            Message = message;
            Type = type;
            Style = style;
            Duration = duration;
            LineHeight = lineHeight;
        }
            
        public string Message { get; set; }
        public ToastMessageViewType Type { get; set; }
        public ToastMessageViewStyle Style { get; set; }
        public ToastMessageViewDuration Duration { get; set; }
        public ToastMessageViewLineHeight LineHeight { get; set; }
    }
}
