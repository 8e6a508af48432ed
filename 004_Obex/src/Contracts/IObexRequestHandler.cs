/*
 * Contract for a handler that registers with a server and maps parsed request PDUs to created
 * PDUs.
 */
namespace Obex.Contracts {
    using Brecham.Obex.Pdus;
    
    
    public interface IObexRequestHandler {

        void RegisterServer(Obex.Server.IObexServer server);

        ObexCreatedPdu HandleRequest(ObexParsedRequestPdu request);
    }
}
