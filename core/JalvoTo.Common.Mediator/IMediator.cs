namespace JalvoTo.Common.Mediator
{
    /// <summary>
    /// Hands each raised event to every observer subscribed to exactly its type.
    /// </summary>
    public interface IMediator
    {
        void Subscribe<T>(IAmObserver<T> observer);

        void RaiseEvent<T>(T eventArgs);
    }
}
