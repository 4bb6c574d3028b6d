// Stand-in for the game's score web server, which can't be had here: it listens on 127.0.0.1 at the
// port it is given, takes SubmitDeviceInfo.php and SubmitGameScore.php GETs (also in the absolute
// form a proxy receives), appends each decoded Data record with its endpoint to a file, prints it,
// and answers 200 with an empty body.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class ScoreServer {
    //usage: ScoreServer.exe PORT [FILE]
    public static void Main(string[] args) {
        Serve(int.Parse(args[0]), args.Length > 1 ? args[1] : "scores.txt");
    }

    public static void Serve(int port, string file) {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("score server on 127.0.0.1:" + port + ", records in " + file);
        while(true) {
            using(var client = listener.AcceptTcpClient())
            using(var stream = client.GetStream()) {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var request = reader.ReadLine() ?? "";
                while(!string.IsNullOrEmpty(reader.ReadLine())) {
                }
                var words = request.Split(' ');
                if(words.Length > 1 && words[0] == "GET") {
                    Record(new Uri(new Uri("http://localhost"), words[1]), file);
                }
                var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                stream.Write(answer, 0, answer.Length);
            }
        }
    }

    static void Record(Uri uri, string file) {
        var endpoint = uri.Segments.Last();
        var data = uri.Query.TrimStart('?').Split('&').Where(p => p.StartsWith("Data=")).Select(p => WebUtility.UrlDecode(p.Substring(5))).FirstOrDefault();
        if((endpoint == "SubmitDeviceInfo.php" || endpoint == "SubmitGameScore.php") && data != null) {
            var record = endpoint + " " + data;
            File.AppendAllText(file, record + Environment.NewLine);
            Console.WriteLine(record);
        }
    }
}
