/*
 * Declares one parameterless security check that answers with a bool.
 */
namespace VelraZo.DMCommon
{
  public interface IDMSecurity
  {
    bool CheckSecurity();
  }
}
