// UnityHTTP replacement over HttpClient.
using System;
using System.Collections;
using System.Collections.Generic;

namespace HTTP
{
	public partial class Request
	{
	}
}
