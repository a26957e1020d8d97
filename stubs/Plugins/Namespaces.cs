// Replaces the SmartLocalization and UnitySocialShare plug-ins, which the scripts name only in `using`
// lines (EnumManager.cs, FacebookScr.cs, ixroRex/EmotionScr.cs): empty namespaces.
namespace SmartLocalization
{
}

namespace UnitySocialShare
{
}
