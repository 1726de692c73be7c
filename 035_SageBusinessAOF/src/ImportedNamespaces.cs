// Namespace the rule units import without using a type of it.
namespace Sage.LS1.Core
{
}
