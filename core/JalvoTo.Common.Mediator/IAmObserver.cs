namespace JalvoTo.Common.Mediator
{
    /// <summary>
    /// Receives the events of type T that are raised through an <see cref="IMediator"/>.
    /// </summary>
    public interface IAmObserver<T>
    {
        void Handle(T eventArgs);
    }
}
