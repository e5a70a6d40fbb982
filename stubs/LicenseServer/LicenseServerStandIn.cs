using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace JalvoTo.Stubs.LicenseServer
{
	/// <summary>
	/// Stands in for the licence server on localhost (127.0.0.1) and always refuses: GET /ping
	/// answers "pong", GET /activated answers "false" for every key and machine, and POST /apply
	/// answers 403 with Refusal. Usage: LicenseServer [port], 8731 by default.
	/// </summary>
	public static class LicenseServerStandIn
	{
		public const string Refusal = "The licence server stand-in grants no licence.";

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8731;
			Start(port);
			Console.WriteLine("Licence server stand-in on http://localhost:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// Starts answering on port; Stop the listener to end it.
		/// </summary>
		public static HttpListener Start(int port)
		{
			var listener = new HttpListener();
			listener.Prefixes.Add("http://localhost:" + port + "/");
			listener.Start();
			Task.Run(async () =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try
					{
						context = await listener.GetContextAsync();
					}
					catch (Exception)
					{
						return;
					}
					Answer(context);
				}
			});
			return listener;
		}

		private static void Answer(HttpListenerContext context)
		{
			string request = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
			(int status, string body) = request switch
			{
				"GET /ping" => (200, "pong"),
				"GET /activated" => (200, "false"),
				"POST /apply" => (403, Refusal),
				_ => (404, "Not found")
			};
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
