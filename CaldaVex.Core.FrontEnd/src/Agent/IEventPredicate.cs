/*
 * Criteria tests, with one Match overload for each subscription event kind.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
	public interface IEventPredicate
	{
		bool Match(ChannelStateEvent channelStateEvent);
		bool Match(MessageEvent messageEvent);
		bool Match(MetaDataEvent metaDataEvent);
	}
}
