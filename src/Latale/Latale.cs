// Namespace that Field imports (using Latale;); the project keeps no types in it.
namespace Latale
{
}
