/*
 * Internal codes that combine OBEX request opcodes, response statuses, low reserved values and an
 * invalid value.
 */
namespace Obex.Status {
    internal enum ObexRequestCode : int
    {
        Connect = 128,
        
        Disconnect = 129,
        
        SetPath = 133,
        
        Get = 131,
        
        /// <summary>
        /// Put and PutAlias share 130, and Get and GetFinal share 131, so converting either value
        /// back into a name may return either member.
        /// </summary>
        Put = 130,
        
        PutStart = 2,
        
        PutAlias = 130,
        
        PutFinal = 3,
        
        GetFinal = 131,
        
        Success = 160,
        
        Continue = 144,
        
        BadRequest = 192,
        
        Unauthorized = 193,
        
        Forbidden = 195,
        
        NotFound = 196,
        
        MethodNotAllowed = 197,
        
        Conflict = 198,
        
        PreconditionFailed = 200,
        
        Gone = 201,
        
        NotImplemented = 204,
        
        ServiceUnavailable = 207,
        
        ServerError = 208,
        
        NotSupported = 209,
        
        Timeout = 211,
        
        Reserved16 = 16,
        
        Reserved17 = 17,
        
        Invalid = 255,
        
        /// <summary>
        /// Abort, at 135, is an opcode listed after the response codes.
        /// </summary>
        Abort = 135,
    }
}
