/*
 * Contract for any class that can build a Query object.
 */
namespace VelraZo.DMServiceExtensions
{
  using VelraZo.DMQuery;

  internal interface IQueryProvider
  {
    Query BuildQuery();
  }
}
