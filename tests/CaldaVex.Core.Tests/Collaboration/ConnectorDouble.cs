using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.Tests.Collaboration
{
    /// <summary>
    /// The connector that the decorators wrap: answers the calls a test sets up by method name and
    /// every other call with a completed task (or the default value).
    /// </summary>
    internal sealed class ConnectorDouble : RealProxy
    {
        private readonly Dictionary<string, Func<object[], object>> handlers = new Dictionary<string, Func<object[], object>>();

        public ConnectorDouble() : base(typeof(IShimmableConnector))
        {
        }

        public IShimmableConnector Connector => (IShimmableConnector)GetTransparentProxy();

        public ConnectorDouble On(string methodName, Func<object[], object> handler)
        {
            handlers[methodName] = handler;
            return this;
        }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            var method = (MethodInfo)call.MethodBase;
            object result = handlers.TryGetValue(method.Name, out var handler)
                ? handler(call.Args)
                : DefaultResult(method.ReturnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }

        private static object DefaultResult(Type type)
        {
            if (type == typeof(Task))
            {
                return Task.FromResult<object>(null);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                Type resultType = type.GetGenericArguments()[0];
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(resultType)
                    .Invoke(null, new[] { resultType.IsValueType ? Activator.CreateInstance(resultType) : null });
            }
            return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }
}
