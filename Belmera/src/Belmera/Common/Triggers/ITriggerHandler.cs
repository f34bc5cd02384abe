/*
 * Declares an owner-driven handle that is started, then later stopped.
 */
namespace Belmera.Common.Triggers
{
    public interface ITriggerHandler
    {
        void Start();

        void Stop();
    }
}
