// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the handheld's soft keyboard, which this
// machine lacks: it only keeps whether the keyboard is asked to show.
namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		public bool Enabled;
	}
}
