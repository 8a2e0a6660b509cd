// Namespace that PopupHeroInfo, PopupItemBuy and PopupItemSell import (using AssemblyCSharp;); the project keeps no types in it.
namespace AssemblyCSharp
{
}
