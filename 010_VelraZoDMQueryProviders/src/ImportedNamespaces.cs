// Namespaces the query providers import without using a type of them.
namespace Sage.LS1.Core
{
}

namespace Sage.Extension.QueryLauncher
{
}
