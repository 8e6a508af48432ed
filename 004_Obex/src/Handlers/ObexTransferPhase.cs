/*
 * Integer-valued phases of a transfer, including pause, resume, complete and abort.
 */
namespace Obex.Handlers {
    
    
    public enum ObexTransferPhase : int
    {
        
        Idle = 0,
        
        Connect = 1,
        
        Transfer = 2,
        
        Pause = 3,
        
        Resume = 4,
        
        Complete = 5,
        
        Abort = 6,
    }
}
