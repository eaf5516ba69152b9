/*
 * Describes an error as a visitable chat event. The error type and code are held as enums but
 * exposed as strings, alongside an optional destination, request ID, chat type, message type and
 * free-text messages. Every constructor chains down to the parameterless one, which gives the
 * fields known defaults, and each overload layers its own values on top. ToString renders a
 * bracketed one-line summary that skips an empty destination and request ID.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;

    public sealed class ErrorEvent : ChatEvent
    {
        /// <summary>
        /// Backing enums for the Description and Error string properties.
        /// </summary>
        private ErrorCode errorCode;
        private ErrorType errorType;

        public ErrorEvent()
        {
            this.errorType = ErrorType.Unspecified;
            this.errorCode = ErrorCode.Unspecified;
            this.Destination = string.Empty;
            // Messages is getter-only, so it can be set only here and in the messages overloads.
            // Because of this empty default, ToString prints Messages='' instead of leaving that
            // part out.
            this.Messages = new Collection<string>();
        }

        public ErrorEvent(ErrorType error)
            : this()
        {
            this.errorType = error;
        }

        public ErrorEvent(ErrorType error, ErrorCode description)
            : this(error)
        {
            this.errorCode = description;
        }

        public ErrorEvent(ErrorType error, ErrorCode description, string destination)
            : this(error, description)
        {
            this.Destination = destination;
        }

        public ErrorEvent(ErrorType error, ErrorCode description, string destination, ChatType chatType)
            : this(error, description, destination)
        {
            this.ChatType = chatType;
        }

        /// <summary>
        /// requestId comes before destination in this signature. Both are strings, so swapped
        /// arguments compile silently.
        /// </summary>
        public ErrorEvent(ErrorType error, ErrorCode description, string requestId, string destination, ChatType chatType)
            : this(error, description, destination, chatType)
        {
            this.RequestId = requestId;
        }

        /// <summary>
        /// Wraps the params array in a Collection that replaces the empty default. An explicit null
        /// array makes the Collection constructor throw ArgumentNullException.
        /// </summary>
        public ErrorEvent(ErrorType error, ErrorCode description, string destination, params string[] messages)
            : this(error, description, destination)
        {
            this.Messages = new Collection<string>(messages);
        }

        public ErrorEvent(ErrorType error, ErrorCode description, string destination, IEnumerable<string> messages)
            : this(error, description, destination)
        {
            // Stores the sequence by reference. A null here leaves Messages null, and ToString
            // then omits the Messages part.
            this.Messages = messages;
        }

        /// <summary>
        /// messages is a string array, so this call binds to the params overload rather than the
        /// IEnumerable one, because the identity conversion is the better match. requestId and
        /// chatType are added afterwards.
        /// </summary>
        public ErrorEvent(ErrorType error, ErrorCode description, string requestId, string destination, ChatType chatType, params string[] messages)
            : this(error, description, destination, messages)
        {
            this.RequestId = requestId;
            this.ChatType = chatType;
        }

        /// <summary>
        /// Same as the overload above but without a chat type, so ChatType keeps its enum default.
        /// </summary>
        public ErrorEvent(ErrorType error, ErrorCode description, string requestId, string destination, params string[] messages)
            : this(error, description, destination, messages)
        {
            this.RequestId = requestId;
        }

        public string RequestId
        {
            get;
            set;
        }

        public ChatType ChatType
        {
            get;
            set;
        }

        /// <summary>
        /// Exposes the error code as the enum member's name. The setter parses it back with a
        /// case-sensitive Enum.Parse, which throws ArgumentNullException on null and
        /// ArgumentException on an unknown name. For example, assigning "Unspecified" restores
        /// ErrorCode.Unspecified.
        /// </summary>
        public string Description
        {
            get
            {
                return this.errorCode.ToString();
            }

            set
            {
                this.errorCode = (ErrorCode)Enum.Parse(typeof(ErrorCode), value);
            }
        }

        public string Destination
        {
            get;
            set;
        }

        /// <summary>
        /// Mirrors Description for the error type, with the same parsing rules and exceptions.
        /// </summary>
        public string Error
        {
            get
            {
                return this.errorType.ToString();
            }

            set
            {
                this.errorType = (ErrorType)Enum.Parse(typeof(ErrorType), value);
            }
        }

        public MessageType MessageType
        {
            get;
            set;
        }

        public IEnumerable<string> Messages
        {
            get;
        }

        /// <summary>
        /// ChatType and MessageType are never printed. A default instance renders as [Error Event:
        /// Type='Unspecified', Code='Unspecified', Messages=''], because the empty Destination and
        /// the null RequestId are skipped.
        /// </summary>
        public override string ToString()
        {
            StringBuilder errorBuilder = new StringBuilder();

            errorBuilder.Append("[Error Event: Type='").Append(this.Error).Append("', Code='").Append(this.Description).Append("'");

            if (!string.IsNullOrEmpty(this.Destination))
            {
                errorBuilder.Append(", Destination='").Append(this.Destination).Append("'");
            }

            if (!string.IsNullOrEmpty(this.RequestId))
            {
                errorBuilder.Append(", Request ID='").Append(this.RequestId).Append("'");
            }

            if (this.Messages != null)
            {
                // string.Join places ", " between entries, so messages "a" and "b" render as
                // Messages='a, b'.
                errorBuilder.Append(", Messages='").Append(string.Join(", ", this.Messages.ToArray())).Append("'");
            }

            errorBuilder.Append("]");

            return errorBuilder.ToString();
        }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
