namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// Per-channel agent state; a null IsComposing means the value is not being set.
    /// </summary>
    public sealed class ChannelAgentState
    {
        public bool? IsComposing { get; set; }

        public override string ToString()
        {
            return $"[Agent Channel State = IsComposing='{IsComposing?.ToString() ?? "<none>"}']";
        }
    }
}
