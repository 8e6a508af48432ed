// Stand-in for OpenNETCF.Windows.Forms.SystemInformationEx, a device framework library: the two
// sizes that DrawGrid reads, taken from System.Windows.Forms.SystemInformation.
using System;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms {
	public class SystemInformationEx {
		public static int VerticalScrollBarWidth {
			get { return SystemInformation.VerticalScrollBarWidth; }
		}

		public static int HorizontalScrollBarHeight {
			get { return SystemInformation.HorizontalScrollBarHeight; }
		}
	}
}
