using System.Windows.Forms;

using VelraZo.DMBusiness;

namespace VelraZo.DMPresentation
{
  #region StampDialogManager
  /// <summary>
  /// Concrete class that manages the creation of StampDialog
  /// in this assembly.
  /// </summary>
  public class StampDialogManager
  {
    #region Data objects

    private DocumentManager _dm;
    #endregion

    #region Constructors

    /// <summary>
    /// Concrete constructor of the manager class.  
    /// </summary>
    public StampDialogManager(DocumentManager dm)
    {
      // Every dialog made by this manager shares this DocumentManager.
      _dm = dm;
    }

    #endregion

    #region Methods

    #region Public

    /// <summary>
    /// Factory method to return a new StampDialog for the given stamp.
    /// </summary>
    /// <returns></returns>
    public StampDialog GetInstance(string stampId)
    {
      // Each call creates a new dialog; the caller owns it and disposes of it.
      return new StampDialog(stampId, _dm);
    }
    #endregion
    #endregion
  }
  #endregion
}
