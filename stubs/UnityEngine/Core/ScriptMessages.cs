// Stand-in for the Unity engine (UnityEngine): finds and calls the scripts' message methods (Awake, Update, ...) by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ScriptMessages
    {
        private const BindingFlags k_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The method a script of this type has for the message, with at most maxParameters (0 or 1)
        /// parameters, a parameterless one first, searched up its base classes.</summary>
        internal static MethodInfo Find(Type type, string message, int maxParameters = 1)
        {
            MethodInfo method;
            if (s_Cache.TryGetValue((type, message, maxParameters), out method))
            {
                return method;
            }
            for (Type t = type; t != null && method == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(k_Flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && m.GetParameters().Length <= maxParameters && !m.IsGenericMethodDefinition)
                    {
                        method = m;
                        if (m.GetParameters().Length == 0)
                        {
                            break;
                        }
                    }
                }
            }
            s_Cache[(type, message, maxParameters)] = method;
            return method;
        }

        /// <summary>Sends an engine message (Awake, Update, ...) to its parameterless method, if the script has one.</summary>
        internal static bool Send(MonoBehaviour target, string message)
        {
            return Send(target, Find(target.GetType(), message, 0), null);
        }

        /// <summary>Sends a message with an argument (SendMessage, Invoke, OnApplicationPause...) to a method taking
        /// it or none. An exception is logged, as Unity does. Returns whether the script had the method.</summary>
        internal static bool Send(MonoBehaviour target, string message, object arg)
        {
            return Send(target, Find(target.GetType(), message), arg);
        }

        private static bool Send(MonoBehaviour target, MethodInfo method, object arg)
        {
            if (method == null)
            {
                return false;
            }
            Call(target, method, arg);
            return true;
        }

        private static void Call(MonoBehaviour target, MethodInfo method, object arg)
        {
            try
            {
                object[] args = method.GetParameters().Length == 0 ? null : new object[] { arg };
                object result = method.Invoke(target, args);
                // a message written as a coroutine (IEnumerator Start) runs as one
                if (result is System.Collections.IEnumerator routine && target)
                {
                    target.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
