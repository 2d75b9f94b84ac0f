// Stand-in for UnityEngine.Events: UnityEvent calls its persistent listeners (a target object and
// a method name, as an inspector would set them; copied and re-pointed by Instantiate).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
        public bool hasArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Host-facing: a listener set as in the inspector, with no argument (or the event's own).
        public void AddPersistentListener(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        // Host-facing: a listener set as in the inspector, with a fixed argument.
        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });
        }

        protected void InvokePersistent(object eventArg, bool hasEventArg)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (!call.target)
                    continue;
                // The overload whose parameter takes the argument, as the inspector binds it.
                object given = call.hasArgument ? call.argument : eventArg;
                MethodInfo[] methods = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public);
                MethodInfo m = methods.FirstOrDefault(x => x.Name == call.methodName && x.GetParameters().Length == 1 && given != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(given))
                    ?? methods.FirstOrDefault(x => x.Name == call.methodName && x.GetParameters().Length == (call.hasArgument || hasEventArg ? 1 : 0))
                    ?? methods.FirstOrDefault(x => x.Name == call.methodName && x.GetParameters().Length <= 1);
                if (m == null)
                    throw new MissingMethodException(call.target.GetType().Name, call.methodName);
                object[] args = new object[0];
                if (m.GetParameters().Length == 1)
                {
                    object a = given;
                    Type pt = m.GetParameters()[0].ParameterType;
                    if (a != null && pt.IsEnum && !(a.GetType().IsEnum))
                        a = Enum.ToObject(pt, a);
                    args = new[] { a };
                }
                try
                {
                    m.Invoke(call.target, args);
                }
                catch (TargetInvocationException e)
                {
                    Engine.Report(e.InnerException);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            InvokePersistent(null, false);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
        }
    }
}
