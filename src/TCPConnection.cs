using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// TCP client of the game server, one line per message. Lines are read on a background thread and
/// handed to the main thread through MoveQueuedEventsToExecuting. A lost connection is reported as
/// a CMD_RECONNECT_FAILED line and connecting is tried again until closeSocket.
/// </summary>
public class TCPConnection : MonoBehaviour
{
	/// <summary>Where new connections go; the start sets them.</summary>
	public static string serverHost = "localhost";
	public static int serverPort = 9933;

	public const float RETRY_SECONDS = 3f;
	public const float HEARTBIT_SECONDS = 30f;

	/// <summary>Commands are sent as plain lines.</summary>
	public static bool encryptMsg = false;

	public delegate void connectStablishedEvent();
	private static connectStablishedEvent _onConnectStablished;
	/// <summary>Raised on the main thread once connected; a handler is held once however often it is added.</summary>
	public static event connectStablishedEvent onConnectStablished
	{
		add { _onConnectStablished -= value; _onConnectStablished += value; }
		remove { _onConnectStablished -= value; }
	}

	public string conHost = serverHost;
	public int conPort = serverPort;

	public List<string> m_executingEvents = new List<string>();
	private ConcurrentQueue<string> m_queuedEvents = new ConcurrentQueue<string>();

	private TcpClient _client;
	private StreamWriter _writer;
	private volatile bool _socketReady;
	private volatile bool _connected;
	private int _generation;
	private DateTime _lastWrite = DateTime.Now;

	public bool socketReady
	{
		get { return _socketReady; }
	}

	/// <summary>Starts connecting in the background; it keeps trying until connected or closed.</summary>
	public void setupSocket()
	{
		int generation = Interlocked.Increment(ref _generation);
		Thread thread = new Thread(() => run(generation));
		thread.IsBackground = true;
		thread.Start();
	}

	private void run(int generation)
	{
		while (generation == _generation)
		{
			TcpClient client = new TcpClient();
			try
			{
				client.Connect(conHost, conPort);
				StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
				lock (this)
				{
					if (generation != _generation)
					{
						client.Close();
						return;
					}
					_client = client;
					_writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
					_writer.AutoFlush = true;
					_socketReady = true;
				}
				_connected = true;
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					m_queuedEvents.Enqueue(line);
				}
			}
			catch (Exception err)
			{
				Debug.Log("TCPConnection: " + err.Message);
			}
			lock (this)
			{
				client.Close();
				if (generation != _generation)
				{
					return;
				}
				_socketReady = false;
			}
			m_queuedEvents.Enqueue("cmd=" + ConstantUtils.CMD_RECONNECT_FAILED);
			Thread.Sleep(TimeSpan.FromSeconds(RETRY_SECONDS));
		}
	}

	/// <summary>Moves the lines read so far to m_executingEvents; raises onConnectStablished first after a connect.</summary>
	public void MoveQueuedEventsToExecuting()
	{
		if (_connected)
		{
			_connected = false;
			if (_onConnectStablished != null)
			{
				_onConnectStablished();
			}
		}
		string line;
		while (m_queuedEvents.TryDequeue(out line))
		{
			m_executingEvents.Add(line);
		}
	}

	public void writeSocket(string line)
	{
		lock (this)
		{
			if (!_socketReady)
			{
				return;
			}
			try
			{
				_writer.WriteLine(line);
				_lastWrite = DateTime.Now;
			}
			catch (Exception err)
			{
				Debug.Log("TCPConnection write: " + err.Message);
			}
		}
	}

	public bool needsToSendHeartBit()
	{
		return _socketReady && (DateTime.Now - _lastWrite).TotalSeconds >= HEARTBIT_SECONDS;
	}

	/// <summary>Closes the connection and stops reconnecting; setupSocket starts again.</summary>
	public void closeSocket()
	{
		lock (this)
		{
			Interlocked.Increment(ref _generation);
			_socketReady = false;
			_connected = false;
			if (_client != null)
			{
				_client.Close();
				_client = null;
			}
		}
	}

	void OnDestroy()
	{
		closeSocket();
	}
}
