// Stand-in for UnityHTTP's Response: the status and body an HttpClient answer brought.
using System.Text;

namespace HTTP
{
	public partial class Response
	{
		public int status;
		public byte[] bytes;

		internal Response(int status, byte[] bytes)
		{
			this.status = status;
			this.bytes = bytes;
		}

		public string Text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}
	}
}
