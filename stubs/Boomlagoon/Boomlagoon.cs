// Stand-in for the Boomlagoon JSON library: src names the namespace in `using` lines and uses none of its members.
namespace Boomlagoon.JSON
{
    // An empty namespace is not written into the assembly, so the `using` lines in src need one type in it.
    internal static class NamespaceMarker { }
}
