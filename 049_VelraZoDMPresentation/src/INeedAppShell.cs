using Sage.UI.AppShell;
using VelraZo.DMBusiness;


namespace VelraZo.DMPresentation
{
    /// <summary>
    /// INeedAppShell defines the interface for objects that hold a reference to
    /// the application shell.
    /// </summary>
    public interface INeedAppShell
    {
        /// <summary>
        /// Gets or sets the application's shell object.
        /// </summary>
        IAppShell AppShell
        {
            // Implementers may receive the shell after construction, so it can be unset until
            // then.
            get;
            set;
        }
    }
}
