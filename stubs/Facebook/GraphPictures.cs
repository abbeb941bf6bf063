// Stand-in for Facebook's Graph picture addresses (/ID/picture), which the game fetches with WWW rather than through FB.API:
// a plain HTTP server on 127.0.0.1, started with the SDK (FB.Init), that sets FACEBOOK_GRAPH to its base address. With
// redirect=false a picture is answered with the JSON that names the image ({"data": {"is_silhouette": false, "url": ...}});
// the image itself is empty (nothing is drawn).
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Facebook
{
	public static class GraphPictures
	{
		private static HttpListener listener;

		public static void Start()
		{
			if (listener != null)
			{
				return;
			}
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			listener.BeginGetContext(Answer, null);
			Environment.SetEnvironmentVariable("FACEBOOK_GRAPH", url);
		}

		private static void Answer(IAsyncResult result)
		{
			HttpListenerContext context = listener.EndGetContext(result);
			listener.BeginGetContext(Answer, null);
			Uri asked = context.Request.Url;
			string body = asked.Query.Contains("redirect=false")
				? "{\"data\": {\"is_silhouette\": false, \"url\": \"" + asked.GetLeftPart(UriPartial.Path) + ".png\"}}"
				: "";
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
