// Stand-in for UnityHTTP's Request, over HttpClient: only this machine is reachable, any other host fails at once as with no network.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading;
using UnityEngine;

namespace HTTP
{
	public partial class Request
	{
		static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		public string method;
		public Uri uri;
		// Milliseconds; 0 waits without limit.
		public int timeout;
		public Response response;
		public Exception exception;
		public RequestState state;
		CancellationTokenSource cancel;

		public Request(string method, string uri)
		{
			this.method = method;
			this.uri = new Uri(uri);
		}

		public bool isDone
		{
			get { return state == RequestState.Done; }
		}

		// The callback runs on the main thread, in a frame after the answer came.
		public void Send(Action<Request> completedCallback)
		{
			ResponseCallbackDispatcher.Init();
			state = RequestState.Reading;
			if (!uri.IsLoopback)
			{
				Done(new HttpRequestException("No network: " + uri.Host + " is not reachable"), completedCallback);
				return;
			}
			cancel = timeout > 0 ? new CancellationTokenSource(timeout) : new CancellationTokenSource();
			Receive(completedCallback);
		}

		async void Receive(Action<Request> completedCallback)
		{
			try
			{
				using (var answer = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), uri), cancel.Token))
				{
					response = new Response((int)answer.StatusCode, await answer.Content.ReadAsByteArrayAsync(cancel.Token));
				}
				Done(null, completedCallback);
			}
			catch (OperationCanceledException)
			{
				Done(new TimeoutException("Request to " + uri + " timed out"), completedCallback);
			}
			catch (HttpRequestException e)
			{
				Done(e, completedCallback);
			}
		}

		void Done(Exception error, Action<Request> completedCallback)
		{
			exception = error;
			ResponseCallbackDispatcher.requests.Enqueue(() => {
				state = RequestState.Done;
				completedCallback(this);
			});
		}

		public void Abort()
		{
			if (cancel != null)
				cancel.Cancel();
		}
	}

	// Runs the answered requests' callbacks on the main thread, from its Update.
	public class ResponseCallbackDispatcher : MonoBehaviour
	{
		static ResponseCallbackDispatcher singleton;
		internal static readonly ConcurrentQueue<Action> requests = new ConcurrentQueue<Action>();

		internal static void Init()
		{
			if (singleton != null)
				return;
			var go = new GameObject("__Response Callback Dispatcher");
			singleton = go.AddComponent<ResponseCallbackDispatcher>();
			DontDestroyOnLoad(go);
		}

		void Update()
		{
			Action callback;
			while (requests.TryDequeue(out callback))
				callback();
		}
	}
}
