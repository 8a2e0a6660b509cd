// Namespace that battlePlacement imports (using GameDataEditor;); the project keeps no types in it.
namespace GameDataEditor
{
}
