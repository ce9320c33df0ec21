// Stand-in for UnionAssets FLE's event object (only its type is used).
namespace UnionAssets.FLE
{
	public partial class CEvent
	{
	}
}
