/*
 * Returns a new, empty StringMessageBuilder on every call, so callers each get their own builder.
 */
namespace CaldaVex.Core.Collaboration.Formatting
{
    public sealed class StringMessageBuilderFactory: IMessageBuilderFactory<string, string>
    {
        public IMessageBuilder<string, string> GetBuilder()
        {
            return new StringMessageBuilder();
        }
    }
}
