// Namespaces that LinksViewModel and the FB/GL login confirm view models import, though nothing
// is taken from them.
namespace briviTec
{
}

namespace WpfpCloud.Utilities
{
}
