/*
 * Declares the ui and utils namespaces that the project-wide imports name, so the imports hold
 * while every file of those namespaces is still out of the build.
 */
namespace ui
{
}

namespace utils
{
}
