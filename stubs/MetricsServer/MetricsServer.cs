// Stand-in for the game's metrics server (not in the repository): a small HTTP server on this machine.
// A POST (the form the game's Database sends: fields "action" and "data") is stored as one line
// "action<TAB>data" in a file; any other request is the time request and gets the server's time.
// Start by hand: dotnet run --project stubs/MetricsServer [port] [file]
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class MetricsServer : IDisposable
{
	public const int DefaultPort = 5080;

	readonly HttpListener listener = new HttpListener();
	readonly object fileLock = new object();

	public int Port { get; }
	public string FilePath { get; }
	public string Address { get { return "http://127.0.0.1:" + Port + "/metrics"; } }

	// port 0: a free port of this machine
	public MetricsServer(int port, string filePath)
	{
		Port = port > 0 ? port : FreePort();
		FilePath = filePath;
		listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
		listener.Start();
		Task.Run(Listen);
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	async Task Listen()
	{
		while (listener.IsListening) {
			HttpListenerContext context;
			try {
				context = await listener.GetContextAsync();
			} catch (Exception) {
				return;
			}
			Answer(context);
		}
	}

	void Answer(HttpListenerContext context)
	{
		string answer;
		if (context.Request.HttpMethod == "POST") {
			string body;
			using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			var form = HttpUtility.ParseQueryString(body);
			lock (fileLock)
				File.AppendAllText(FilePath, form["action"] + "\t" + form["data"] + "\n");
			answer = "OK";
		} else {
			answer = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
		byte[] bytes = Encoding.UTF8.GetBytes(answer);
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	// the stored uploads, one "action<TAB>data" line each
	public string[] Uploads()
	{
		lock (fileLock)
			return File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0];
	}

	public void Dispose()
	{
		listener.Close();
	}

	static void Main(string[] args)
	{
		MetricsServer server = new MetricsServer(args.Length > 0 ? int.Parse(args[0]) : DefaultPort, args.Length > 1 ? args[1] : "metrics.txt");
		Console.WriteLine("Metrics server stand-in on " + server.Address + ", uploads go to " + Path.GetFullPath(server.FilePath) + " (Ctrl+C stops it)");
		Thread.Sleep(Timeout.Infinite);
	}
}
