/*
 * Registers bindings on the shared kernel so that resolved IAPI and ApiLink instances have their
 * calls routed through LogInterceptor.
 */
using System.Threading.Tasks;
using Obrolia.Tools.Api;
using Obrolia.Tools.Log;
using Obrolia.Tools.Log.Interceptors;
using Ninject.Extensions.Interception.Infrastructure.Language;

namespace Obrolia.Tools.Heartbeat.Core;

public class Ninject {
    public static void Setup() {
        Kernel.Instance.Rebind<LogInterceptor>().ToSelf();
        // Rebind replaces any earlier IAPI binding, so resolving IAPI yields API.
        Kernel.Instance.Rebind<IAPI>().To<API>().Intercept().With<LogInterceptor>();
        Kernel.Instance.Bind<ApiLink>().ToSelf().Intercept().With<LogInterceptor>();
        Kernel.Instance.Rebind<TaskFactory>().ToSelf();
    }
}
