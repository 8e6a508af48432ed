/*
 * Internal integer codes for OBEX header fields, declared out of numeric order.
 */
namespace Obex.Server {
    
    
    internal enum ObexFieldCode : int
    {
        
        /// <summary>
        /// ConnectionId is 1; every other member is 48 or above.
        /// </summary>
        ConnectionId = 1,
        
        Body = 66,
        
        EndOfBody = 195,
        
        Target = 70,
        
        Who = 72,
        
        Type = 73,
        
        AuthChallenge = 74,
        
        SessionParameters = 203,
        
        Description = 68,
        
        Count = 48,
        
        Name = 49,
        
        Time = 50,
        
        Size = 51,
        
        Permissions = 52,
    }
}
