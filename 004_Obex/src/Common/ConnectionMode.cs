/*
 * Internal enum telling outgoing from incoming connections, numbered from zero.
 */
namespace Obex.Common {
    internal enum ConnectionMode {
        
        Outgoing,
        
        Incoming,
    }
}
