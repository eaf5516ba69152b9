using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;

namespace CaldaVex.Core.Tests.FrontEnd
{
    /// <summary>
    /// Stands in for an interface of the part's collaborators. Every call is written to a shared log
    /// ("Method(arg, ...)"); a call without a handler returns an empty sequence, a completed task, a
    /// default value, or another stand-in (the same one for the same method and arguments), so the
    /// code under test can walk a chain such as sessionModel.Groups.AddAndJoinGroup(...).
    /// </summary>
    internal sealed class AutoDouble : RealProxy
    {
        private readonly List<string> log;
        private readonly Dictionary<string, Func<object[], object>> handlers;
        private readonly Dictionary<string, object> results = new Dictionary<string, object>();

        private AutoDouble(Type type, List<string> log, Dictionary<string, Func<object[], object>> handlers) : base(type)
        {
            this.log = log;
            this.handlers = handlers;
        }

        public static T Create<T>(List<string> log, Dictionary<string, Func<object[], object>> handlers = null)
        {
            return (T)new AutoDouble(typeof(T), log, handlers ?? new Dictionary<string, Func<object[], object>>()).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            var method = (MethodInfo)call.MethodBase;
            var key = method.Name + "(" + string.Join(", ", call.Args.Select(a => a?.ToString() ?? "null")) + ")";
            if (!method.Name.StartsWith("get_", StringComparison.Ordinal) && !method.Name.StartsWith("add_", StringComparison.Ordinal))
            {
                log.Add(key);
            }

            try
            {
                object result;
                if (handlers.TryGetValue(method.Name, out var handler))
                {
                    result = handler(call.Args);
                }
                else if (!results.TryGetValue(key, out result))
                {
                    result = DefaultResult(method.ReturnType);
                    results[key] = result;
                }

                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }

        private object DefaultResult(Type type)
        {
            if (type == typeof(void))
            {
                return null;
            }

            if (type == typeof(Task))
            {
                return Task.CompletedTask;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                var resultType = type.GetGenericArguments()[0];
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(resultType).Invoke(null, new[] { DefaultResult(resultType) });
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                return Array.CreateInstance(type.GetGenericArguments()[0], 0);
            }

            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }

            return type.IsInterface ? new AutoDouble(type, log, handlers).GetTransparentProxy() : null;
        }
    }
}
