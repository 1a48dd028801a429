// Plain stand-in for the tracking service: on the loopback prefix given as its argument, prints a
// line for each request and answers 200, until stopped.
using System.Net;

HttpListener listener = new HttpListener();
listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://127.0.0.1:8080/");
listener.Start();
TrackingServer.Serve(listener, Console.WriteLine);

public static class TrackingServer {

    // Reports each request as its decoded path and arguments: /Controller/method/?key=value&...
    public static void Serve(HttpListener listener, Action<string> report) {
        while (true) {
            HttpListenerContext context = listener.GetContext();
            report(WebUtility.UrlDecode(context.Request.RawUrl));
            context.Response.Close();
        }
    }
}
