// Stand-in for the FaceSdk library: src/ keeps Image<T> objects in ImageCache (nothing in them is
// called) and only imports Microsoft.FaceSdk.Core.
namespace Microsoft.FaceSdk.Image
{
    /// <summary>
    /// An image of pixels of type T.
    /// </summary>
    public class Image<T>
    {
    }
}

namespace Microsoft.FaceSdk.Core
{
    /// <summary>Lets src/'s using of this namespace compile.</summary>
    internal class NamespacePlaceholder
    {
    }
}
