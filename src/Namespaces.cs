// The namespaces Utils and ZALLAVIA: MoveableOpening, PathFinder and SystemManager import them,
// but nothing of theirs is used, so they stay empty.

namespace Utils
{
}

namespace ZALLAVIA
{
}
