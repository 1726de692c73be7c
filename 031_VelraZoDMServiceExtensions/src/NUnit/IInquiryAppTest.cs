/*
 * Common entry point that lets each inquiry test launch its query.
 */
namespace VelraZo.DMServiceExtensions.NUnit
{
  internal interface IInquiryAppTest
  {
    void LaunchQuery(string dataFolder, string userId, string pwd);
  }
}
