// Stand-in for the log-collection server: accepts the app's JSON posts on localhost, checks the
// api-key header and prints each body it received.
// Usage: dotnet run --project stubs/LogServer [-- PREFIX [API_KEY]]   (default http://localhost:5080/, <API_KEY>)
using System;
using System.IO;
using System.Net;

var prefix = args.Length > 0 ? args[0] : "http://localhost:5080/";
var apiKey = args.Length > 1 ? args[1] : "<API_KEY>";
var listener = new HttpListener();
listener.Prefixes.Add(prefix);
listener.Start();
Console.WriteLine($"LogServer listening on {prefix}");

while (true)
{
    var context = listener.GetContext();
    var request = context.Request;
    var body = new StreamReader(request.InputStream).ReadToEnd();
    var status = request.Headers["api-key"] == apiKey ? 200 : 401;

    Console.WriteLine($"{request.HttpMethod} {request.Url!.AbsolutePath} -> {status}");
    if (status == 200) Console.WriteLine(body);
    context.Response.StatusCode = status;
    context.Response.Close();
}
