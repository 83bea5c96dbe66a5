/*
 * Stand-ins for the maker's packages Obrolia.Tools.Cron (the shape of a task that its cron host runs)
 * and Obrolia.Tools.Utils (BaseConstants and a clock that really waits), which no registry serves.
 */
using System.Threading;
using System.Threading.Tasks;
using Obrolia.Tools.Utils.Interfaces;

namespace Obrolia.Tools.Cron.Scheduling
{
    public interface IScheduledTask
    {
        string Schedule { get; }
        Task ExecuteAsync(CancellationToken cancellationToken);
    }
}

namespace Obrolia.Tools.Utils.GlobalConstants
{
    public class BaseConstants
    {
    }
}

namespace Obrolia.Tools.Utils.Interfaces
{
    public interface IClock
    {
        void Delay(int milliseconds);
    }
}

namespace Obrolia.Tools.Utils
{
    public class Clock : IClock
    {
        public void Delay(int milliseconds) => Thread.Sleep(milliseconds);
    }
}
