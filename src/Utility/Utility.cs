// Namespace DBReaderString imports (using Utility;); the project keeps no types in it.
namespace Utility
{
}
