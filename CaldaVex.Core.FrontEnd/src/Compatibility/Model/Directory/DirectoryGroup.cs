/*
 * Holds a directory entry for a group chat: its id, display name and topic.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Directory;

public class DirectoryGroup
{
    public string ChatId { get; set; }

    public string ChatName { get; set; }

    public string Topic { get; set; }
}
