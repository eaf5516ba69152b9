/*
 * Describes a saved filter shown as a dock leaf, with its chat, contact and text criteria and its
 * mode flags.
 */
using CaldaVex.Core.FrontEnd.Compatibility.Model.Filter;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;

public class FilterNode : LeafNode
{
    /// <summary>
    /// Leaves every member at its default, that is null or false.
    /// </summary>
    public FilterNode()
    {
    }

    public FilterNode(string name, string id) : base(name, id)
    {
    }

    /// <summary>
    /// Each richer constructor first calls the next smaller one, so name and id are set first, then
    /// the criteria, then the flags and finally UserDefined.
    /// </summary>
    public FilterNode(string name, string id, ChatMatchCriteria chatMatchCriteria,
        ContactMatchCriteria contactMatchCriteria, TextMatchCriteria textMatchCriteria) : this(name, id)
    {
        ChatMatchCriteria = chatMatchCriteria;
        ContactMatchCriteria = contactMatchCriteria;
        TextMatchCriteria = textMatchCriteria;
    }

    /// <summary>
    /// Every flag that is not passed to a constructor stays false.
    /// </summary>
    public FilterNode(string name, string id, bool disabled, bool expertMode, bool markChatsAsRead, bool reverseMode,
        ChatMatchCriteria chatMatchCriteria, ContactMatchCriteria contactMatchCriteria,
        TextMatchCriteria textMatchCriteria) : this(name, id, chatMatchCriteria, contactMatchCriteria,
        textMatchCriteria)
    {
        Disabled = disabled;
        ExpertMode = expertMode;
        MarkChatsAsRead = markChatsAsRead;
        ReverseMode = reverseMode;
    }

    /// <summary>
    /// Takes the id before the name, the reverse of the other constructors, and adds UserDefined;
    /// positional callers must keep to this order.
    /// </summary>
    public FilterNode(string id, bool userDefined, string name, bool disabled, bool expertMode,
        bool markChatsAsRead, bool reverseMode, ChatMatchCriteria chatMatchCriteria,
        ContactMatchCriteria contactMatchCriteria, TextMatchCriteria textMatchCriteria) : this(name, id, disabled,
        expertMode, markChatsAsRead, reverseMode, chatMatchCriteria, contactMatchCriteria, textMatchCriteria)
    {
        UserDefined = userDefined;
    }

    public ChatMatchCriteria ChatMatchCriteria { get; set; }

    public ContactMatchCriteria ContactMatchCriteria { get; set; }

    public bool Disabled { get; set; }

    public bool ExpertMode { get; set; }

    public bool MarkChatsAsRead { get; set; }

    public bool ReverseMode { get; set; }

    public TextMatchCriteria TextMatchCriteria { get; set; }

    public bool UserDefined { get; set; }
}
