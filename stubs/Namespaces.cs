// Stand-ins for plug-in namespaces that scripts import and from which nothing is called: Facebook's SDK
// (Facebook.Unity) and the stores package (Stores).
namespace Facebook.Unity
{
}

namespace Stores
{
}
