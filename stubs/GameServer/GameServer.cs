// Stand-in for the game's server: answers NetworkController's protobuf-over-HTTP requests on
// 127.0.0.1 only. Login gives a new token and the account's id; AdState with a token it issued is
// printed and answered Ok, with any other token TokenFail; any other request Fail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Google.Protobuf;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, ulong> accounts = new Dictionary<string, ulong>();
        readonly HashSet<string> tokens = new HashSet<string>();
        readonly TextWriter output;

        public Server(int port, TextWriter output)
        {
            this.output = output;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                byte[] answer = Answer(body.ToArray()).ToByteArray();
                context.Response.ContentType = "application/octet-stream";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        S2C_Cmd_Http Answer(byte[] body)
        {
            C2S_Cmd_Http request;
            try { request = C2S_Cmd_Http.Parser.ParseFrom(body); }
            catch (InvalidProtocolBufferException)
            {
                Print("unreadable request -> Fail");
                return new S2C_Cmd_Http { Cmd = ResultCode.Fail };
            }
            lock (tokens)
            {
                if (request.Type == RequestType.Login)
                {
                    C2S_Login login = C2S_Login.Parser.ParseFrom(request.Data);
                    if (!accounts.TryGetValue(login.Account, out ulong id)) accounts[login.Account] = id = 10001 + (ulong)accounts.Count;
                    string token = Guid.NewGuid().ToString("N");
                    tokens.Add(token);
                    Print("Login " + login.Account + " (" + login.PlatformType + ") -> Ok, account " + id);
                    var reply = new S2C_Login { Token = token, PlayInfo = new PlayInfo { AccountId = id } };
                    return new S2C_Cmd_Http { Cmd = ResultCode.Ok, Data = reply.ToByteString() };
                }
                if (request.Type == RequestType.AdState)
                {
                    C2S_AD ad = C2S_AD.Parser.ParseFrom(request.Data);
                    string report = "AdState " + ad.StateType + " type " + ad.Type + " time " + ad.Time + " interval " + ad.Interval + " channel " + ad.Channel;
                    if (!tokens.Contains(request.Token))
                    {
                        Print(report + " -> TokenFail");
                        return new S2C_Cmd_Http { Cmd = ResultCode.TokenFail };
                    }
                    Print(report + " -> Ok");
                    return new S2C_Cmd_Http { Cmd = ResultCode.Ok };
                }
                Print(request.Type + " -> Fail");
                return new S2C_Cmd_Http { Cmd = ResultCode.Fail };
            }
        }

        void Print(string line)
        {
            lock (output) output.WriteLine("[server] " + line);
        }

        public void Dispose() => listener.Close();
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 7770;
            if (args.Length == 2 && args[0] == "--port" && int.TryParse(args[1], out int p)) port = p;
            else if (args.Length != 0)
            {
                Console.Error.WriteLine("usage: GameServer [--port N]");
                return 2;
            }
            using (new Server(port, Console.Out))
            {
                Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/casualgame");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
