/*
 * Contract for an OBEX server that takes a request handler, exposes its state, pending count,
 * completion wait handle and PDU factory, builds response PDUs, and has separate entry points for
 * receiving and handling headers.
 */
namespace Obex.Server {
    using Brecham.Obex.Pdus;
    
    
    public interface IObexServer {
        
        void AttachRequestHandler(Obex.Contracts.IObexRequestHandler handler);
        
        void Reset();
        
        /// <summary>
        /// SpecialName marks these methods as special-named for tools, but callers still invoke
        /// them as ordinary methods.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        System.Threading.WaitHandle CompletionSignal();
        
        [System.Runtime.CompilerServices.SpecialName()]
        ObexState CurrentState();
        
        void Close();
        
        [System.Runtime.CompilerServices.SpecialName()]
        int PendingCount();
        
        [System.Runtime.CompilerServices.SpecialName()]
        ObexPduFactory PduFactory();
        
        ObexCreatedPdu CreateDefaultResponsePdu(string description);

        ObexCreatedPdu CreateResponsePdu(ObexResponseCode code, string description);

        void OnHeaderReceived(Brecham.Obex.ObexHeaderId headerId, ObexParsedRequestPdu request);

        void HandleHeader(Brecham.Obex.ObexHeaderId headerId, ObexParsedRequestPdu request);
    }
}
