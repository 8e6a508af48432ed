/*
 * Public event delegate taking a sender and OBEX event arguments.
 */
namespace Obex.Handlers
{
    public delegate void ObexNotificationHandler(object sender, Obex.Contracts.ObexEventArgs e);
}
