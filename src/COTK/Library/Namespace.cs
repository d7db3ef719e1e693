/*
 * Namespace that LocalCache and LanguageCache import; it holds no type.
 */
namespace COTK.Library
{
}
