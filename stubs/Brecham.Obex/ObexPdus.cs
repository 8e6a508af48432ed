// Stand-in for the Brecham.Obex library (an outside OBEX protocol library that no registry
// here serves): only the types and members that part 004 and its example call.
using System;

namespace Brecham.Obex {
	/// <summary>
	/// OBEX header identifiers.
	/// </summary>
	public enum ObexHeaderId : byte {
		Name = 0x01,
		Description = 0x05,
	}
}

namespace Brecham.Obex.Pdus {
	/// <summary>
	/// OBEX response codes, with the final bit 0x80 set.
	/// </summary>
	public enum ObexResponseCode : byte {
		Continue = 0x90,
		Success = 0xA0,
		BadRequest = 0xC0,
		NotImplemented = 0xCC,
	}

	/// <summary>
	/// A request as it came from the client: its opcode and its Name header.
	/// </summary>
	public class ObexParsedRequestPdu {
		private byte opcode;
		private string name;

		public ObexParsedRequestPdu(byte opcode, string name) {
			this.opcode = opcode;
			this.name = name;
		}

		public byte Opcode {
			get { return opcode; }
		}

		public string Name {
			get { return name; }
		}
	}

	/// <summary>
	/// A response built by ObexPduFactory.
	/// </summary>
	public class ObexCreatedPdu {
		private ObexResponseCode code;
		private string description;

		internal ObexCreatedPdu(ObexResponseCode code, string description) {
			this.code = code;
			this.description = description;
		}

		public ObexResponseCode Code {
			get { return code; }
		}

		public string Description {
			get { return description; }
		}
	}

	public class ObexPduFactory {
		public ObexCreatedPdu CreateResponse(ObexResponseCode code, string description) {
			return new ObexCreatedPdu(code, description);
		}
	}
}
