// Namespace the table readers import (using ABResources;); the project keeps no types in it.
namespace ABResources
{
}
