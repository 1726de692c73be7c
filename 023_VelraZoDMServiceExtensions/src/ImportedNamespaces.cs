// Namespaces the service extensions import without using a type of them.
namespace VelraZo.Core
{
}

namespace Sage.UI.AppShell
{
}
