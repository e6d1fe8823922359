using System.Runtime.CompilerServices;

namespace PdfSharpCore.Drawing
{
    /// <summary>
    /// Represents a PDF form XObject.
    /// </summary>
    public class XForm : XImage
    {
        /// <summary>
        /// NoInlining stops the JIT from inlining this call, so it stays a separate stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Finish()
        {
        }
    }
}
