/*
 * Stand-in for Ninject.Extensions.Interception, which no registry serves: only Intercept().With<T>()
 * and IInterceptor. The proxying is handed on to Castle.Core's DynamicProxy: a service bound as an
 * interface gets an interface proxy, a class a class proxy (whose intercepted members must be virtual).
 */
using Castle.DynamicProxy;
using Ninject.Activation;
using Ninject.Planning.Bindings;
using Ninject.Syntax;

namespace Ninject.Extensions.Interception
{
    /// <summary>
    /// This stub's IInterceptor extends Castle's, so Intercept receives Castle's IInvocation,
    /// unlike Ninject.Extensions.Interception, whose IInterceptor takes its own IInvocation type.
    /// </summary>
    public interface IInterceptor : Castle.DynamicProxy.IInterceptor
    {
    }
}

namespace Ninject.Extensions.Interception.Infrastructure.Language
{
    public static class ExtensionsForIBindingSyntax
    {
        public static InterceptTarget Intercept(this IBindingSyntax syntax) => new InterceptTarget(syntax.BindingConfiguration);
    }

    public class InterceptTarget
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();
        private readonly IBindingConfiguration _binding;

        public InterceptTarget(IBindingConfiguration binding)
        {
            _binding = binding;
        }

        public void With<TInterceptor>() where TInterceptor : IInterceptor
        {
            var providerCallback = _binding.ProviderCallback;
            _binding.ProviderCallback = context => new ProxyProvider(providerCallback(context), typeof(TInterceptor));
        }

        private class ProxyProvider : IProvider
        {
            private readonly IProvider _provider;
            private readonly System.Type _interceptor;

            public ProxyProvider(IProvider provider, System.Type interceptor)
            {
                _provider = provider;
                _interceptor = interceptor;
            }

            public System.Type Type => _provider.Type;

            public object Create(IContext context)
            {
                var target = _provider.Create(context);
                var interceptor = (IInterceptor)context.Kernel.Get(_interceptor);
                var service = context.Request.Service;
                return service.IsInterface
                    ? Generator.CreateInterfaceProxyWithTarget(service, target, interceptor)
                    : Generator.CreateClassProxyWithTarget(service, target, interceptor);
            }
        }
    }
}
