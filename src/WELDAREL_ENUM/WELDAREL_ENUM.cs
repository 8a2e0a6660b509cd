// Namespace that ATManager, ATDataMaker, Quest and QuestSlot import (using WELDAREL_ENUM;); the project keeps no types in it.
namespace WELDAREL_ENUM
{
}
