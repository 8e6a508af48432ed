/*
 * Builds an OBEX server with no transport, attaches a handler, feeds it one hand-made Put request
 * and prints the response. AttachRequestHandler calls RegisterServer, so the handler holds the
 * server it needs to create responses. Process sets the state to Transferring, asks the handler,
 * then sets it to Completing; Close sets Closed and signals the completion handle.
 */
namespace ObexExample {
    using System;
    using System.Threading;
    using Brecham.Obex;
    using Brecham.Obex.Pdus;
    using Obex.Contracts;
    using Obex.Server;
    
    
    /// <summary>
    /// Accepts a final Put (130) and answers every other request with BadRequest.
    /// </summary>
    class PutRequestHandler : IObexRequestHandler {
        /// <summary>
        /// Set by RegisterServer; HandleRequest throws a NullReferenceException if it runs before a
        /// server is registered.
        /// </summary>
        private IObexServer server;
        
        public void RegisterServer(IObexServer server) {
            this.server = server;
        }
        
        public ObexCreatedPdu HandleRequest(ObexParsedRequestPdu request) {
            // 130 is 0x82: Put (0x02) with the final bit 0x80 set; any other opcode, including a
            // non-final Put, gets BadRequest.
            if (request.Opcode == 130) {
                return server.CreateResponsePdu(ObexResponseCode.Success, "Stored " + request.Name);
            }
            return server.CreateResponsePdu(ObexResponseCode.BadRequest, "Request " + request.Opcode + " is not supported");
        }
    }
    
    
    /// <summary>
    /// A server with no transport: Process hands one request to the attached handler.
    /// </summary>
    class ExampleServer : IObexServer {
        private IObexRequestHandler handler;
        private ObexPduFactory factory = new ObexPduFactory();
        private ObexState state = ObexState.Idle;
        /// <summary>
        /// Manual-reset, so once Close sets it every wait on CompletionSignal returns at once until
        /// Reset clears it.
        /// </summary>
        private ManualResetEvent completed = new ManualResetEvent(false);
        
        public void AttachRequestHandler(IObexRequestHandler handler) {
            this.handler = handler;
            handler.RegisterServer(this);
        }
        
        public void Reset() {
            state = ObexState.Idle;
            completed.Reset();
        }
        
        public WaitHandle CompletionSignal() {
            return completed;
        }
        
        public ObexState CurrentState() {
            return state;
        }
        
        public void Close() {
            state = ObexState.Closed;
            completed.Set();
        }
        
        /// <summary>
        /// Nothing is ever queued, because Process handles each request at once.
        /// </summary>
        public int PendingCount() {
            return 0;
        }
        
        public ObexPduFactory PduFactory() {
            return factory;
        }
        
        public ObexCreatedPdu CreateDefaultResponsePdu(string description) {
            return CreateResponsePdu(ObexResponseCode.Success, description);
        }
        
        public ObexCreatedPdu CreateResponsePdu(ObexResponseCode code, string description) {
            return PduFactory().CreateResponse(code, description);
        }
        
        public void OnHeaderReceived(ObexHeaderId headerId, ObexParsedRequestPdu request) {
        }
        
        public void HandleHeader(ObexHeaderId headerId, ObexParsedRequestPdu request) {
        }
        
        /// <summary>
        /// Runs the handler on the caller's thread; if the handler throws, the state stays
        /// Transferring.
        /// </summary>
        public ObexCreatedPdu Process(ObexParsedRequestPdu request) {
            state = ObexState.Transferring;
            ObexCreatedPdu response = handler.HandleRequest(request);
            state = ObexState.Completing;
            return response;
        }
    }
    
    
    class Program {
        static void Main(string[] args) {
            ExampleServer server = new ExampleServer();
            server.AttachRequestHandler(new PutRequestHandler());
            
            // The first command-line argument names the file; without one, hello.txt is used.
            string name = (args.Length > 0) ? args[0] : "hello.txt";
            ObexCreatedPdu response = server.Process(new ObexParsedRequestPdu(130, name));
            // The code is printed first by its enum name, then as a number: Success gives 160
            // (0xA0).
            Console.WriteLine("Response: " + response.Code + " (" + (int) response.Code + "): " + response.Description);
            server.Close();
        }
    }
}
