/*
 * Registers the app's services on the shared kernel. IAPI maps to API and ApiLink maps to itself,
 * and both are wrapped by LogInterceptor. Rebind replaces any earlier binding, while ApiLink uses
 * Bind.
 */
using Ninject.Extensions.Interception.Infrastructure.Language;
using Obrolia.Tools.Api;
using Obrolia.Tools.Heartbeat;
using Obrolia.Tools.Log;
using Obrolia.Tools.Log.Interceptors;
using System.Threading.Tasks;

namespace Obrolia.My.Api.System
{
    public class Ninject
    {
        public static void Setup()
        {
            Kernel.Instance.Rebind<LogInterceptor>().ToSelf();
            Kernel.Instance.Rebind<IAPI>().To<API>().Intercept().With<LogInterceptor>();
            Kernel.Instance.Bind<ApiLink>().ToSelf().Intercept().With<LogInterceptor>();
            Kernel.Instance.Rebind<TaskFactory>().ToSelf();
        }
    }
}
