// Part of the stand-in SSMS host: hands out the host's plain objects as the interop interfaces the
// add-in calls, forwarding each call to the member of the same name on the plain object.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace SsmsHost
{
    internal class HostProxy : RealProxy, IRemotingTypeInfo
    {
        private readonly object _target;
        private readonly Type[] _alsoAs;

        private HostProxy(Type type, object target, Type[] alsoAs) : base(type)
        {
            _target = target;
            _alsoAs = alsoAs;
        }

        /// <summary>The target seen as T, and as each of alsoAs when it is cast.</summary>
        public static T Of<T>(object target, params Type[] alsoAs)
        {
            return (T)new HostProxy(typeof(T), target, alsoAs).GetTransparentProxy();
        }

        public static object TargetOf(object proxy)
        {
            return ((HostProxy)RemotingServices.GetRealProxy(proxy))._target;
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsAssignableFrom(GetProxiedType()) || _alsoAs.Any(type => fromType.IsAssignableFrom(type));
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            object[] args = call.Args;
            MethodInfo method = _target.GetType().GetMethods().FirstOrDefault(m => m.Name == call.MethodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                return new ReturnMessage(new NotImplementedException(call.MethodName + " is not in the stand-in host"), call);
            }
            try
            {
                return new ReturnMessage(method.Invoke(_target, args), args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
        }
    }
}
