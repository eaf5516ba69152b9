using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.FoundationApi.Model
{
    /// <summary>Represents the throttle configuration in the system</summary>
    public sealed class ThrottleConfiguration : AbstractConfiguration, IComparable<ThrottleConfiguration>, IEquatable<ThrottleConfiguration>
    {
        /// <summary>The type of the Throttle</summary>
        public ProvisionedThrottleType ThrottleType { get; }

        /// <summary>The threshold of the Throttle</summary>
        public int Threshold { get; }

        /// <summary>The list of agents</summary>
        public IEnumerable<string> Agents { get; }

        /// <summary>Creates a new instance of the <see cref="ThrottleConfiguration" /> class.</summary>
        /// <param name="id">The ID of the throttle configuration.</param>
        /// <param name="throttleType">The type of the Throttle.</param>
        /// <param name="threshold">The threshold of the Throttle.</param>
        /// <param name="agents">The agents of the Throttle.</param>
        public ThrottleConfiguration(string id, ProvisionedThrottleType throttleType, int threshold, IEnumerable<string> agents) : base(id)
        {
            Agents = agents;
            Threshold = threshold;
            ThrottleType = throttleType;
        }

        /// <summary>
        /// Leaves Agents null, and Equals and GetHashCode would then throw; GetThrottlesForAgent
        /// matches such a throttle to no agent.
        /// </summary>
        public ThrottleConfiguration(string id) : base(id)
        {
        }

        public static bool operator >(ThrottleConfiguration x, ThrottleConfiguration y)
        {
            if (y == null)
            {
                return false;
            }

            // Ordering looks only at Threshold, so two throttles with different IDs but equal
            // thresholds compare as 0 while Equals is false.
            return x.CompareTo(y) > 0;
        }

        public static bool operator <(ThrottleConfiguration x, ThrottleConfiguration y)
        {
            if (x == null)
            {
                // A null counts as less than anything, even another null.
                return true;
            }

            return x.CompareTo(y) < 0;
        }

        public static bool operator !=(ThrottleConfiguration x, ThrottleConfiguration y)
        {
            return !(x == y);
        }

        public static bool operator ==(ThrottleConfiguration x, ThrottleConfiguration y)
        {
            if (x is null)
            {
                return y is null;
            }

            return x.Equals(y);
        }

        public static bool operator <=(ThrottleConfiguration left, ThrottleConfiguration right)
        {
            // A null left side counts as less than or equal to anything.
            return left is null || left.CompareTo(right) <= 0;
        }

        public static bool operator >=(ThrottleConfiguration left, ThrottleConfiguration right)
        {
            // A null left side is greater than or equal to a null right side only.
            return left is object ? left.CompareTo(right) >= 0 : right is null;
        }

        public int CompareTo(ThrottleConfiguration other)
        {
            return Threshold.CompareTo(other.Threshold);
        }

        public override string ToString()
        {
            return string.Format("[Throttle Configuration: ID='{0}', Type='{1}', Threshold='{2}', Agent Count='{3}']", Id, ThrottleType, Threshold, Agents?.Count() ?? 0);
        }

        public bool Equals(ThrottleConfiguration other)
        {
            if (other != null)
            {
                if (Id.Equals(other.Id, StringComparison.Ordinal))
                {
                    if (ThrottleType.Equals(other.ThrottleType))
                    {
                        if (Threshold.Equals(other.Threshold))
                        {
                            // Equal counts and each agent found in the other mean equal sets, so
                            // order is ignored. Example: {"a","b"} equals {"b","a"}.
                            if (Agents.Count().Equals(other.Agents.Count()))
                            {
                                return Agents.All(agent => other.Agents.Contains(agent));
                            }
                        }
                    }
                }
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            var throttle = obj as ThrottleConfiguration;
            return Equals(throttle);
        }

        /// <summary>
        /// Id is left out of the hash, which is allowed, since equal objects still hash alike.
        /// Agents is hashed in sorted order, since Equals ignores order.
        /// </summary>
        public override int GetHashCode()
        {
            HashCodeBuilder hashCodeBuilder = new HashCodeBuilder();
            hashCodeBuilder.AddItems(Threshold, ThrottleType);

            foreach (string agent in Agents.OrderBy(agent => agent, StringComparer.Ordinal))
            {
                hashCodeBuilder.AddItem(agent);
            }

            return hashCodeBuilder.Result;
        }
    }
}
