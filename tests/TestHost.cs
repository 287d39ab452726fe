using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BouncePlayer;
using UnityEngine;

/// <summary>
/// Starts a fresh Player host on a new temp prefs file, and captures console output. Every HTTP request
/// goes (as a proxy) to a listener on 127.0.0.1 that answers Answer(request line), or drops the connection
/// when Answer is null or returns null, as a host with no network would.
/// </summary>
public static class TestHost
{
    public static Func<string, string> Answer;
    public static StringWriter Log; // the output captured so far, inside Output

    static TestHost()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        new Thread(() =>
        {
            while (true)
            {
                using var client = listener.AcceptTcpClient();
                var stream = client.GetStream();
                var reader = new StreamReader(stream);
                string request = reader.ReadLine() ?? "";
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                string body = Answer == null ? null : Answer(request);
                if (body != null)
                {
                    var bytes = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\n\r\n" + body);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
        }) { IsBackground = true }.Start();
    }

    public static void Start()
    {
        Answer = null;
        PlayerPrefs.DeleteAll();
        Host.Start(Path.Combine(Path.GetTempPath(), "bounce-test-" + Guid.NewGuid().ToString("N") + ".txt"));
    }

    public static string Output(Action action)
    {
        var old = Console.Out;
        Log = new StringWriter();
        Console.SetOut(Log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return Log.ToString();
    }

    /// <summary>Runs frames (letting real time pass for requests) until done, 5000 at most.</summary>
    public static void FramesUntil(Func<bool> done)
    {
        for (int i = 0; i < 5000 && !done(); i++)
        {
            Engine.Frame();
            Thread.Sleep(2);
        }
    }
}
