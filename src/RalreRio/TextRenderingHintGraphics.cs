/*
 * Temporarily changes a Graphics object's text rendering hint, to AntiAlias unless another is
 * given, after saving the old hint in the constructor; Dispose puts it back, so a using block
 * scopes the change.
 */
using System;
using System.Drawing.Text;

namespace RalreRio
{
    class TextRenderingHintGraphics : IDisposable
    {
        private System.Drawing.Graphics _graphics;
        private TextRenderingHint _oldTextRenderingHint;

        public TextRenderingHintGraphics(System.Drawing.Graphics graphics)
            : this(graphics, TextRenderingHint.AntiAlias)
        {
        }

        public TextRenderingHintGraphics(System.Drawing.Graphics graphics, TextRenderingHint newTextRenderingHint)
        {
            _graphics = graphics;
            _oldTextRenderingHint = graphics.TextRenderingHint;
            _graphics.TextRenderingHint = newTextRenderingHint;
        }

        public void Dispose()
        {
            // Nested instances must be disposed in reverse order to end with the original hint.
            _graphics.TextRenderingHint = _oldTextRenderingHint;
        }
    }
}
