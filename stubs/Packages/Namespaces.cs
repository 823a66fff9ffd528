// Stand-ins for the DG.Tweening (DOTween) and Fungus Asset Store packages: the game's scripts only
// name these namespaces in a using, so each holds one internal marker that the scripts cannot see
// (C# does not know a namespace with no type in it).
namespace DG.Tweening { internal static class Marker { } }
namespace Fungus { internal static class Marker { } }
