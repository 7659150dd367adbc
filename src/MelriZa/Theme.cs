using System;
using System.Drawing;

namespace MelriZa
{
    /// <summary>
    /// Images and fonts are shared references copied with the struct, so disposing one copy's Image
    /// or Font affects every copy.
    /// </summary>
    public struct Theme
    {
        public Image ProductImage;		// Product large image
        public Image Background;		// Main background image
        public Image ButtonImage;		// Button background image
        public Font DefaultFont;		// Default font
        public Color ProgressBarColor;	// Progress bar ball color
        public Color ProgressBorderColor;	// Progress bar border color
        public Color ProgressBackColor;	// Progress bar background color
        public Color ButtonForeColor;	// Button font color
        /// <summary>
        /// Pixel positions on the update screens; the Theme does not set them relative to any form
        /// size.
        /// </summary>
        public int ButtonLocationX;    // Button location of X
        public int ButtonLocationY;    // Button location of Y
        public int HeaderX;             // Header window location X
        public int HeaderY;             // header window location Y
    }

    /// <summary>
    /// Order gives the wizard sequence; code that advances by adding 1 depends on it, with Close as
    /// the last value.
    /// </summary>
    public enum PageIndex
    {
        FormGuide = 0,
        FormRetry,
        FormUpdater,
        FormCongratulation,
        Close
    }
}
