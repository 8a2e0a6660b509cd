// Namespace that EAvatar4Tool, EHugeBoss4Tool and EffectTool import (using NGUI4ECOL;); the project keeps no types in it.
namespace NGUI4ECOL
{
}
