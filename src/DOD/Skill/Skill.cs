// Namespace that the skill effects Additive161-169 and Additive1502 import (using DOD.Skill;); the project keeps no types in it.
namespace DOD.Skill
{
}
