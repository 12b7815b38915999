/*
 * Describes a dialog message. The constructor sets the title and description. Button texts and the
 * OK and cancel actions stay null unless assigned afterwards.
 */
using System;

namespace ValneRio.Core.NetStandard.Models
{
    public class Message
    {
        public Message(string title, string description)
        {
            Title = title;
            Description = description;
        }

        public string Title { get; set; }
        public string Description { get; set; }
        public string CancelButtonText { get; set; }
        public string OkButtonText { get; set; }
        public Action OkAction { get; set; }
        public Action CancelAction { get; set; }
    }
}
