/*
 * Extends a chat message with a subject line; every other field comes from ChatMessage.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model;

public class StoryMessage : ChatMessage
{
    public string Subject { get; set; }
}
