namespace Belmera.Common.Events
{
    /// <summary>
    /// An event sent through the EventManager: what happened (subtype) and to what (target).
    /// </summary>
    public abstract class BaseEvent<TSubtype, TTarget>
    {
        public TSubtype EventSubtype { get; protected set; }

        public TTarget Target { get; protected set; }
    }
}
