/*
 * Public session states numbered 0 to 18, pairing an in-progress state with its completed state
 * for connect, authenticate, put, get, set-path, abort and disconnect.
 */
namespace Obex.Server {
    public enum ObexSessionState : int
    {
        Initial = 0,
        
        Connecting = 1,
        
        Connected = 2,
        
        Authenticating = 3,
        
        Authenticated = 4,
        
        Idle = 5,
        
        Putting = 6,
        
        PutComplete = 7,
        
        Getting = 8,
        
        GetComplete = 9,
        
        SettingPath = 10,
        
        PathSet = 11,
        
        Aborting = 12,
        
        Aborted = 13,
        
        Disconnecting = 14,
        
        Disconnected = 15,
        
        /// <summary>
        /// Failed, Closed and Shutdown come after all the paired states.
        /// </summary>
        Failed = 16,
        
        Closed = 17,
        
        Shutdown = 18,
    }
}
