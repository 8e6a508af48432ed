namespace Obex.Contracts {
    /// <summary>
    /// Event data of ObexNotificationHandler.
    /// </summary>
    public class ObexEventArgs : System.EventArgs {
    }
}
