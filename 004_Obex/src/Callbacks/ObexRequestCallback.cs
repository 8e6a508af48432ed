/*
 * Delegate for callbacks that receive a sender and path event arguments.
 */
namespace Obex.Callbacks {
    using Brecham.Obex.Pdus;
    
    
    public delegate void ObexRequestCallback(object sender, Obex.Contracts.PathEventArgs e);
}
