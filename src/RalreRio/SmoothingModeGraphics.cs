/*
 * Switches a Graphics object's smoothing mode and puts the earlier mode back on Dispose, so it
 * fits a using block around drawing. AntiAlias is the default.
 */
using System;
using System.Drawing.Drawing2D;

namespace RalreRio
{
    public class SmoothingModeGraphics : IDisposable
    {
        System.Drawing.Graphics _graphics;
        SmoothingMode _oldMode;

        public SmoothingModeGraphics(System.Drawing.Graphics graphics) : this(graphics,
            System.Drawing.Drawing2D.SmoothingMode.AntiAlias)
        {
        }
        public SmoothingModeGraphics(System.Drawing.Graphics graphics, System.Drawing.Drawing2D.SmoothingMode newMode)
        {
            _graphics = graphics;
            // Saved before the change, so Dispose can restore the caller's setting.
            _oldMode = graphics.SmoothingMode;
            graphics.SmoothingMode = newMode;
        }

        public void Dispose()
        {
            _graphics.SmoothingMode = _oldMode;
        }
    }
}
