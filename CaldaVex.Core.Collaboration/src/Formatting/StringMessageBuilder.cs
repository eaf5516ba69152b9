/*
 * Appends string parts in order to a single StringBuilder. Result joins everything appended so
 * far, and it can be read again after more parts are added.
 */
using System.Text;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Messages;


namespace CaldaVex.Core.Collaboration.Formatting
{
    public sealed class StringMessageBuilder : IMessageBuilder<string, string>
    {
        private readonly StringBuilder stringBuilder;

        public StringMessageBuilder()
        {
            this.stringBuilder = new StringBuilder();
        }

        public string Result
        {
            get
            {
                return this.stringBuilder.ToString();
            }
        }

        public IMessagePartAccumulator<string> Add(string messagePart)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");

            this.stringBuilder.Append(messagePart);
            
            // Returning itself lets callers chain Add calls.
            return this;
        }
    }
}
