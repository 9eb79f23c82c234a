// Stands in for the game's remote log service (Logstash): takes JSON Lines reports over TCP and prints each one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace logservice
{
	/// <summary>
	/// Run in process: <c>new LogService(port).Start()</c>, then <c>Stop()</c>. It listens on
	/// 127.0.0.1; each report is one JSON object on a line, its text under "@message" and its
	/// fields under "@fields". Each report is printed as it arrives and kept in Reports.
	/// </summary>
	public class LogService
	{
		private readonly int port;
		private readonly List<TcpClient> clients = new List<TcpClient>();
		private TcpListener listener;
		private Thread acceptThread;

		/// <summary>
		/// The reports received, as sent. Lock on it while reading.
		/// </summary>
		public readonly List<string> Reports = new List<string>();

		public LogService(int port)
		{
			this.port = port;
		}

		/// <summary>
		/// The port it listens on (the one chosen by the system when constructed with 0).
		/// </summary>
		public int Port
		{
			get { return listener == null ? port : ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		public void Start()
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			acceptThread = new Thread(Accept);
			acceptThread.IsBackground = true;
			acceptThread.Name = "LogService accept";
			acceptThread.Start();
		}

		public void Stop()
		{
			if (listener == null)
			{
				return;
			}
			listener.Stop();
			lock (clients)
			{
				foreach (TcpClient client in clients)
				{
					client.Close();
				}
				clients.Clear();
			}
			acceptThread.Join();
			listener = null;
		}

		private void Accept()
		{
			TcpListener l = listener;
			while (true)
			{
				TcpClient client;
				try
				{
					client = l.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				lock (clients)
				{
					clients.Add(client);
				}
				Thread reader = new Thread(() => Read(client));
				reader.IsBackground = true;
				reader.Name = "LogService client";
				reader.Start();
			}
		}

		/// <summary>
		/// Reads the client's reports until it closes the connection.
		/// </summary>
		private void Read(TcpClient client)
		{
			try
			{
				using (StreamReader reader = new StreamReader(client.GetStream()))
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						lock (Reports)
						{
							Reports.Add(line);
						}
						Console.WriteLine(Describe(line));
					}
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			lock (clients)
			{
				clients.Remove(client);
			}
			client.Close();
		}

		/// <summary>
		/// One line: the report's channel and error code, the player it came from, and the first
		/// line of its text (the rest is the client's recent log).
		/// </summary>
		private static string Describe(string line)
		{
			using (JsonDocument report = JsonDocument.Parse(line))
			{
				JsonElement fields = report.RootElement.GetProperty("@fields");
				string message = report.RootElement.GetProperty("@message").GetString();
				return "Log report [" + Field(fields, "channel") + "][" + Field(fields, "errorCode") + "] from " + Field(fields, "clide") + ": " + message.Split('\n')[0];
			}
		}

		private static string Field(JsonElement fields, string name)
		{
			JsonElement value;
			return fields.TryGetProperty(name, out value) ? value.GetString() : "-";
		}
	}
}
