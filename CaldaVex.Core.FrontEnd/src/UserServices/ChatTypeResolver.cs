/*
 * Classifies a chat ID by its prefix. IDs that start with either multiparty prefix from
 * IdProtocols are answered as Multiparty here, and every other ID is passed to the connector.
 */
namespace CaldaVex.Core.FrontEnd.UserServices {

  using CaldaVex.Core.Collaboration.Connectors;
  using CaldaVex.Core.Collaboration.Model;
  using CaldaVex.Core.Common.Runtime;
  using System;

  internal sealed class ChatTypeResolver : IChatTypeResolver {

    /* Private Fields */
    private readonly IConnector connector;

    /* Constructor */
    public ChatTypeResolver(IConnector connector) {
      AssertionHelper.NotNull(connector, nameof(connector));
      this.connector = connector;
    }

    /* GetChatType Method */
    public ChatType GetChatType(String chatId) {
      AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));
      // The prefix test ignores case, so "SERVER-MULTIPARTY:abc" is also Multiparty without any
      // connector call.
      if (chatId.StartsWith(IdProtocols.ServerMultiparty, StringComparison.OrdinalIgnoreCase)
          || chatId.StartsWith(IdProtocols.ClientMultiparty, StringComparison.OrdinalIgnoreCase)) {
        return ChatType.Multiparty;
      } else { 
        return connector.GetChatType(chatId);
      }
    }
  }
}
