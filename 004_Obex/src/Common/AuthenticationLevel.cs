/*
 * Internal integer levels of authentication progress, numbered zero through three.
 */
namespace Obex.Common {
    internal enum AuthenticationLevel : int
    {
        None = 0,
        
        Challenge = 1,
        
        Response = 2,
        
        Verified = 3,
    }
}
