// Stand-in for the JsonFx.Json, ZalsaTo and ED namespaces: the game names them only in `using` lines
// and uses none of their types. A namespace exists for `using` only while it holds a type, so each
// gets one empty class.
namespace JsonFx.Json { internal static class Unused { } }
namespace ZalsaTo { internal static class Unused { } }
namespace ED { internal static class Unused { } }
