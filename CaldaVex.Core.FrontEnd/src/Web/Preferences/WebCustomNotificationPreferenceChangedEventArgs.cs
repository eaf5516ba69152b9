/*
 * Event data naming the chat whose custom notification preference changed. The delta's handler
 * asserts that this id is neither null nor empty.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Web.Preferences {
    internal sealed class WebCustomNotificationPreferenceChangedEventArgs : EventArgs {

        public WebCustomNotificationPreferenceChangedEventArgs(string chatId) {
            ChatId = chatId;
        }

        public string ChatId { get; }
    }
}
