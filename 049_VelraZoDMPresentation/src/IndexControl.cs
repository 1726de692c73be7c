/*
 * Declares an internal event handler delegate taking a sender and EventArgs.
 */
using System;

namespace VelraZo.DMPresentation
{
    internal delegate void ClassificationPaneEventHandlers(object sender, EventArgs e);
}
