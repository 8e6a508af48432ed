using System;
using System.Drawing;

namespace ExtControls {
	/// <summary>
	/// Pens and brushes shared by the controls of the library.
	/// </summary>
	public class ExtGraphics {
		public static readonly Pen blackPen = new Pen(Color.Black);
		public static readonly Pen grayPen = new Pen(Color.Gray);
		public static readonly Brush whiteBrush = new SolidBrush(Color.White);
	}
}
