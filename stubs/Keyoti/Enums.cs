// Stand-in for Keyoti RapidSpell Desktop .NET: option enums of the as-you-type checker.
namespace Keyoti.RapidSpell
{
    public enum LanguageType { English, German }
    public enum SuggestionsMethodType { HashingSuggestions }
    public enum UnderlineStyle { DotDash }
}

namespace Keyoti.RapidSpell.Options
{
    public static class UserOptions
    {
        public enum StorageType { Local }
    }
}
