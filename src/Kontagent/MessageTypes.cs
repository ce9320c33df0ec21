using UnityEngine;

namespace Kontagent
{
	/// <summary>
	/// Lowercase short names kept as written. Renaming a member changes what ToString returns for
	/// it.
	/// </summary>
	public enum MessageTypes
	{
		apa,	//app add
		cpu,	//content post user creation
		mcpu,	//multi-content post user creation
		pgr,	//page request
		evt,	//event
		mtu,	//multi-to-user
		ucc	//user-change channel
	}
}
