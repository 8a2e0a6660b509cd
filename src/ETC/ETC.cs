// Namespace that FieldFieldSlot and FieldStageSlot import (using ETC;); the project keeps no types in it.
namespace ETC
{
}
