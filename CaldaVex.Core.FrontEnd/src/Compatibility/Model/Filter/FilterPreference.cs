/*
 * Holds a named message filter with its match criteria for chats, contacts and text, plus its mode
 * flags. Id and Name are fixed at construction, and every other property can be set later.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Filter;

public sealed class FilterPreference
{
    public FilterPreference(string id, string name)
    {
        Id = id;
        Name = name;
    }

    public string Id { get; }

    public string Name { get; }

    public ChatMatchCriteria ChatMatchCriteria { get; set; }

    public ContactMatchCriteria ContactMatchCriteria { get; set; }

    public TextMatchCriteria TextMatchCriteria { get; set; }

    public bool IsDisabled { get; set; }

    public bool IsExpertMode { get; set; }

    public bool MarkChatsAsRead { get; set; }

    public bool IsReverseMode { get; set; }

    public bool IsUserDefined { get; set; }
}
