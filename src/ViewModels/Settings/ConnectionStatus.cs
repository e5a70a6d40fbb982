/*
 * Connection result states, with Unknown as the zero default.
 */
namespace JalvoTo.ViewModels.Settings
{
    public enum ConnectionStatus
    {
        Unknown = 0,
        Success = 1,
        Failure = 2,
    }
}
