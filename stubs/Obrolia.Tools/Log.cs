/*
 * Stand-in for the maker's package Obrolia.Tools.Log, which no registry serves: the one shared
 * Ninject kernel, the [Log] marker, and LogInterceptor, which logs each intercepted call's type and
 * method through Serilog, never its arguments.
 */
using System;
using Castle.DynamicProxy;
using Ninject;

namespace Obrolia.Tools.Log
{
    public static class Kernel
    {
        public static IKernel Instance { get; } = new StandardKernel();
    }
}

namespace Obrolia.Tools.Log.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class LogAttribute : Attribute
    {
    }
}

namespace Obrolia.Tools.Log.Interceptors
{
    public class LogInterceptor : Ninject.Extensions.Interception.IInterceptor
    {
        public void Intercept(IInvocation invocation)
        {
            Serilog.Log.Debug("Call {Type}.{Method}", invocation.TargetType.Name, invocation.Method.Name);
            invocation.Proceed();
        }
    }
}
