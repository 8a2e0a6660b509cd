// Namespace that Field imports (using mySQLOOBridge;); the project keeps no types in it.
namespace mySQLOOBridge
{
}
