// Namespaces of the engine's uGUI and event system that IActor imports (using UnityEngine.UI; using UnityEngine.EventSystems;); it uses none of their types.
namespace UnityEngine.UI
{
}

namespace UnityEngine.EventSystems
{
}
