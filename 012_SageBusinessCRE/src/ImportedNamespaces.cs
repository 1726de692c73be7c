// Namespaces the files import without using a type of them.
namespace Sage.Data.AOF
{
}

namespace VelraZo.Services
{
}
