/*
 * Enumerates fourteen languages, with Chinese appearing alone and as separate Simplified and
 * Traditional values.
 */
namespace MisaLin.Language
{
    public enum LanguageType
    {
        English,
        Spanish,
        Portuguese,
        Chinese,
        Italian,
        French,
        German,
        Greek,
        Turkish,
        SimplifiedChinese,
        TraditionalChinese,
        Russian,
        Hindi,
        Arabic,
    }
}
