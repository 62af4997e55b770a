// Stand-in for Steamworks.NET: only the namespace is used.
namespace Steamworks {
	internal class Namespace {
	}
}
