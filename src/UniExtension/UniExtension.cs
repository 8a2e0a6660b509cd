// Namespace that RewardManager and TalkBoxManager import (using UniExtension;); the project keeps no types in it.
namespace UniExtension
{
}
