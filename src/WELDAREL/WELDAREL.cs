// Namespace that CoreNormal imports (using WELDAREL;); the project keeps no types in it.
namespace WELDAREL
{
}
