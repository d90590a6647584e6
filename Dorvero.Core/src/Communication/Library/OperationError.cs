namespace Dorvero.Core.Communication.Library
{
    /// <summary>
    /// The result of a socket send or receive; anything but Success makes the pipe reconnect.
    /// </summary>
    public enum OperationError
    {
        Success = 0,
        Timeout = 1,
        Other = 2
    }
}
