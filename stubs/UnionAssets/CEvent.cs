// Stand-in for UnionAssets FLE.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnionAssets.FLE
{
	public partial class CEvent
	{
	}
}
