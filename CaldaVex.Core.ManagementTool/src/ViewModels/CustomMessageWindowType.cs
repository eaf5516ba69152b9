/*
 * Kinds of message window, from a simple message to a yes/no question.
 */
namespace CaldaVex.Core.ManagementTool.ViewModels
{
    internal enum CustomMessageWindowType
    {
        Simple,
        Info,
        Warning,
        Error,
        YesNoQuery
    }
}
