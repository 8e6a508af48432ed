/*
 * Public server states: lifecycle values 0 to 8, then Timeout and Cancelled at 64 and 65, and
 * Faulted and Rejected at 128 and 129.
 */
namespace Obex.Server {
    
    
    public enum ObexState : int
    {
        
        Idle = 0,
        
        Connecting = 1,
        
        Connected = 2,
        
        Authenticating = 3,
        
        Transferring = 4,
        
        Paused = 5,
        
        Resuming = 6,
        
        Completing = 7,
        
        Closed = 8,
        
        Timeout = 64,
        
        Cancelled = 65,
        
        Faulted = 128,
        
        Rejected = 129,
    }
}
