/*
 * Test HTTP server on a free loopback port: a background thread answers every request with the
 * same UTF-8 body until Dispose closes the listener, which makes GetContext throw and ends the
 * thread in the empty catch.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace iCon.Tests
{
	/// <summary>
	/// Serves one fixed body on 127.0.0.1 for the tests' own requests.
	/// </summary>
	public sealed class LocalServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();

		public string Url { get; private set; }

		public LocalServer(string body)
		{
			Url = "http://127.0.0.1:" + FreePort() + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(() =>
			{
				try
				{
					while (listener.IsListening)
					{
						HttpListenerContext context = listener.GetContext();
						byte[] data = Encoding.UTF8.GetBytes(body);
						context.Response.ContentType = "text/html; charset=utf-8";
						context.Response.OutputStream.Write(data, 0, data.Length);
						context.Response.Close();
					}
				}
				catch (Exception)
				{
				}
			}) { IsBackground = true }.Start();
		}

		public static int FreePort()
		{
			// Port 0 lets the system pick a free port; the probe is stopped so the listener can
			// take it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
