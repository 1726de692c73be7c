/*
 * Passes one message string from the DMCommon resource class through a static property.
 */
namespace VelraZo.DMCommon
{
  public class StringResources
  {
    public static string msgDvaMessageTargetReturnedNoResults
    {
      get { return Resources.DMCommon.msgDvaMessageTargetReturnedNoResults; }
    }
  }
}
