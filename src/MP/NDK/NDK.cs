// Namespace that MerShopEff imports (using MP.NDK;); the project keeps no types in it.
namespace MP.NDK
{
}
