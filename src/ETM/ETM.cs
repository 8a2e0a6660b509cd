// Namespace that ButtonDone, PopupItemUse and PopupItemUsed import (using ETM;); the project keeps no types in it.
namespace ETM
{
}
