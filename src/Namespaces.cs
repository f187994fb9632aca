// Namespaces the first commit's files import; none of the missing types belongs in them.
namespace MoleMole
{
}

namespace AssetManager
{
}

namespace GameCore.GameData
{
}
