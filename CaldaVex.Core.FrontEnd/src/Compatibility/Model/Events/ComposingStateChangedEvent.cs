/*
 * Reports a user's ComposingState within a chat. It has no parameterless constructor, so every
 * instance is created with a chat ID, a user ID and a state.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class ComposingStateChangedEvent : ChatEvent
    {
        public ComposingStateChangedEvent(string chatId, string userId, ComposingState composingState)
        {
            this.ChatId = chatId;
            this.UserId = userId;
            // The constructor parameter composingState is stored in the property named State.
            this.State = composingState;
        }

        public string ChatId
        {
            get;
            set;
        }

        public string UserId
        {
            get;
            set;
        }

        public ComposingState State
        {
            get;
            set;
        }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
