using System;
using System.IO;
using System.Net;
using System.Text;

namespace JalvoTo.Stubs.ErrorReportServer
{
	/// <summary>
	/// Stands in for the error-report server on localhost (127.0.0.1): POST /api/logs keeps the
	/// report's body as a file in the folder and answers 201 "Created"; anything else gets 404.
	/// Usage: ErrorReportServer [port] [folder], 8733 and a new temporary folder by default.
	/// </summary>
	public static class ErrorReportServerStandIn
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8733;
			string folder = args.Length > 1 ? args[1] : Directory.CreateTempSubdirectory("error-reports").FullName;
			Directory.CreateDirectory(folder);
			var listener = new HttpListener();
			listener.Prefixes.Add("http://localhost:" + port + "/");
			listener.Start();
			Console.WriteLine("Error-report server stand-in on http://localhost:" + port + "/api/logs, reports in " + folder);
			while (true)
			{
				Answer(listener.GetContext(), folder);
			}
		}

		private static void Answer(HttpListenerContext context, string folder)
		{
			(int status, string body) = (404, "Not found");
			if (context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath == "POST /api/logs")
			{
				string file = Path.Combine(folder, DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-") + Guid.NewGuid().ToString("N") + ".json");
				using (var stream = File.Create(file))
				{
					context.Request.InputStream.CopyTo(stream);
				}
				(status, body) = (201, "Created");
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
