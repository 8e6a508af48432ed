namespace Obex.Contracts {
    /// <summary>
    /// Event data of ObexRequestCallback.
    /// </summary>
    public class PathEventArgs : System.EventArgs {
    }
}
