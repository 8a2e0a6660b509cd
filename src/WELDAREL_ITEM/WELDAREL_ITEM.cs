// Namespace that ATManager imports (using WELDAREL_ITEM;); the project keeps no types in it.
namespace WELDAREL_ITEM
{
}
