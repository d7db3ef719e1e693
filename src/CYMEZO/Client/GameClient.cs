/*
 * The client's connection to the game server: one TCP connection carrying frames of a 4-byte
 * big-endian length followed by a protobuf body (RequestData upward, Message downward).
 * Replies are read on a background thread and queued; ProcessMessage runs them on the main thread
 * through the route table (GameLogType number -> handler; the last registration of a type wins).
 * Connect runs its callback on the main thread once the connection is open. A reliable request
 * made while the connection is closed waits and goes out after Reconnect (when the server has
 * confirmed the reconnect); an unreliable one is dropped. A request that needs an answer starts
 * the timeout clock, and any reply stops it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using DrasaNia.Framework;
using ProtoBuf;
using UnityEngine;

namespace CYMEZO.Client
{
	public class GameClient
	{
		private const double TimeoutSeconds = 15;
		private static readonly object instanceLock = new object();
		private static GameClient instance;

		private readonly Dictionary<int, Action<Message>> routeTable = new Dictionary<int, Action<Message>>();
		private readonly ConcurrentQueue<Action> mainThreadQueue = new ConcurrentQueue<Action>();
		private readonly List<RequestData> waitingRequests = new List<RequestData>();
		private Connection connection;
		private bool paused;
		private bool awaitingReply;
		private DateTime timeoutStart = DateTime.UtcNow;

		public static GameClient Instance()
		{
			lock (instanceLock)
			{
				if (instance == null)
				{
					instance = new GameClient();
				}
				return instance;
			}
		}

		public string ServerIP { get; private set; }
		public int ServerPort { get; private set; }
		public int SourceVersion { get; set; } = 1;
		public bool IsReconnecting { get; set; }
		public bool ShowReconnectingDialog { get; set; }
		public int ReconnectTimes { get; set; }

		public bool IsClosed
		{
			get
			{
				Connection c = connection;
				return c == null || !c.Open;
			}
		}

		public bool HasTimeout
		{
			get { return awaitingReply && (DateTime.UtcNow - timeoutStart).TotalSeconds > TimeoutSeconds; }
		}

		/// <summary>Starts a fresh session: closes any connection and forgets queued work; routes stay.</summary>
		public void Initialize(Dictionary<string, string> param)
		{
			Disconnect();
			Action ignored;
			while (mainThreadQueue.TryDequeue(out ignored))
			{
			}
			IsReconnecting = false;
			ShowReconnectingDialog = false;
			ReconnectTimes = 0;
			paused = false;
		}

		public void RenewRoute(int logType, Action<Message> handler)
		{
			routeTable[logType] = handler;
		}

		/// <summary>
		/// Opens a connection to ip:port (closing the current one) and runs onConnected on the main
		/// thread once it is open. With reuseConnection, an open connection to the same address is
		/// kept and onConnected runs on it.
		/// </summary>
		public void Connect(string ip, int port, bool reuseConnection, Action onConnected)
		{
			if (reuseConnection && !IsClosed && ip == ServerIP && port == ServerPort)
			{
				mainThreadQueue.Enqueue(onConnected ?? delegate { });
				return;
			}
			ServerIP = ip;
			ServerPort = port;
			CloseConnection();
			Connection c = new Connection();
			connection = c;
			ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					c.Tcp = new TcpClient();
					c.Tcp.NoDelay = true;
					c.Tcp.Connect(ip, port);
					c.Stream = c.Tcp.GetStream();
					c.Open = true;
					if (connection != c)
					{
						c.Close();
						return;
					}
				}
				catch (Exception e)
				{
					c.Close();
					Debug.LogWarning(string.Format("connect to {0}:{1} failed: {2}", ip, port, e.Message));
					return;
				}
				Thread reader = new Thread(() => ReadLoop(c));
				reader.IsBackground = true;
				reader.Name = "GameClient reader";
				reader.Start();
				mainThreadQueue.Enqueue(delegate
				{
					if (connection == c && onConnected != null)
					{
						onConnected();
					}
				});
			});
		}

		public void RequestData(RequestData data, bool reliable, bool needAck)
		{
			if (needAck)
			{
				awaitingReply = true;
				timeoutStart = DateTime.UtcNow;
			}
			// While reconnecting, a reliable request waits for Reconnect(): the new connection is not
			// yet the gamer's until the server has confirmed it.
			Connection c = connection;
			if (c != null && c.Open && !(reliable && IsReconnecting) && c.Send(data))
			{
				return;
			}
			if (reliable)
			{
				waitingRequests.Add(data);
			}
		}

		/// <summary>Runs the queued callbacks and replies on the calling (main) thread.</summary>
		public void ProcessMessage()
		{
			Action action;
			while (!paused && mainThreadQueue.TryDequeue(out action))
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		/// <summary>The server has confirmed the reconnect: requests that waited for it go out.</summary>
		public void Reconnect()
		{
			IsReconnecting = false;
			ReconnectTimes = 0;
			List<RequestData> pending = new List<RequestData>(waitingRequests);
			waitingRequests.Clear();
			foreach (RequestData data in pending)
			{
				RequestData(data, true, false);
			}
		}

		public void Disconnect()
		{
			CloseConnection();
			waitingRequests.Clear();
			awaitingReply = false;
		}

		public void Pause()
		{
			paused = true;
		}

		public void Resume()
		{
			paused = false;
		}

		public void RefreshTimeoutTime()
		{
			timeoutStart = DateTime.UtcNow;
		}

		private void CloseConnection()
		{
			Connection c = connection;
			connection = null;
			if (c != null)
			{
				c.Close();
			}
		}

		private void ReadLoop(Connection c)
		{
			try
			{
				byte[] header = new byte[4];
				while (c.Open)
				{
					ReadExactly(c.Stream, header);
					int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
					byte[] body = new byte[length];
					ReadExactly(c.Stream, body);
					Message msg = Serializer.Deserialize<Message>(new MemoryStream(body));
					mainThreadQueue.Enqueue(delegate { Dispatch(msg); });
				}
			}
			catch (Exception)
			{
			}
			c.Close();
		}

		private void Dispatch(Message msg)
		{
			awaitingReply = false;
			Action<Message> handler;
			if (routeTable.TryGetValue(msg.Type, out handler))
			{
				handler(msg);
			}
			else
			{
				Debug.LogWarning("no route for message type " + msg.Type);
			}
		}

		private static void ReadExactly(Stream stream, byte[] buffer)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int n = stream.Read(buffer, read, buffer.Length - read);
				if (n <= 0)
				{
					throw new EndOfStreamException();
				}
				read += n;
			}
		}

		private class Connection
		{
			public TcpClient Tcp;
			public NetworkStream Stream;
			public volatile bool Open;

			public bool Send(RequestData data)
			{
				try
				{
					MemoryStream body = new MemoryStream();
					Serializer.Serialize(body, data);
					int length = (int)body.Length;
					byte[] frame = new byte[4 + length];
					frame[0] = (byte)(length >> 24);
					frame[1] = (byte)(length >> 16);
					frame[2] = (byte)(length >> 8);
					frame[3] = (byte)length;
					body.Position = 0;
					body.Read(frame, 4, length);
					lock (this)
					{
						Stream.Write(frame, 0, frame.Length);
					}
					return true;
				}
				catch (Exception)
				{
					Close();
					return false;
				}
			}

			public void Close()
			{
				Open = false;
				try
				{
					if (Tcp != null)
					{
						Tcp.Close();
					}
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
