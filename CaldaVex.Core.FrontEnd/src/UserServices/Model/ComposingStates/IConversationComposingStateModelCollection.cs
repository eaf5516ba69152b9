namespace CaldaVex.Core.FrontEnd.UserServices.Model.ComposingStates
{
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

    /// <summary>
    /// Contract of <see cref="ConversationComposingStateModelCollection"/>, as its callers use it.
    /// </summary>
    internal interface IConversationComposingStateModelCollection : IModelCollection<IConversationComposingStateModel>
    {
    }
}
