using System.Collections.Generic;
using System.Windows.Forms;

namespace Tests {
	/// <summary>
	/// Answers the modal boxes that the next call shows, one answer each, as a user would.
	/// </summary>
	static class DialogAnswers {
		public static void Give(params DialogResult[] answers) {
			Queue<DialogResult> queue = new Queue<DialogResult>(answers);
			Form answered = null;
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate {
				if (Application.OpenForms.Count == 0) return;
				Form last = Application.OpenForms[Application.OpenForms.Count - 1];
				if (!last.Modal || last == answered) return;
				answered = last;
				last.DialogResult = queue.Dequeue();
				if (queue.Count == 0) timer.Stop();
			};
			timer.Start();
		}
	}
}
