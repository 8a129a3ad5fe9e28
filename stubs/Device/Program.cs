// Stand-in for the phone: starts the app from its launcher and reads typed commands (interactive, or a script
// on stdin), one per line, printing what the screen shows. `--data DIR` (or CALENDARWIDGET_DATA) picks the
// device's data folder.
using System;
using Android.StandIn;

var data = Array.IndexOf(args, "--data") is var i and >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("CALENDARWIDGET_DATA");
Host.Init(data);
var phone = new Device.Phone();
// The phone boots: placed widgets are redrawn, as the system does after a restart.
if (Host.Widgets.Count > 0) Host.SendSystemBroadcast("android.intent.action.BOOT_COMPLETED");
foreach (var widget in Host.Widgets) Host.SendSystemBroadcast("android.appwidget.action.APPWIDGET_UPDATE", widget.Id);
var interactive = !Console.IsInputRedirected;
Console.WriteLine($"Stand-in device, data in {Host.DataDirectory}. Type 'help' for the commands.");
while (true)
{
    if (interactive) Console.Write("> ");
    var line = Console.ReadLine();
    if (line == null || line.Trim() == "quit") break;
    if (line.Trim().Length == 0 || line.TrimStart().StartsWith('#')) continue;
    if (!interactive) Console.WriteLine("> " + line);
    Console.Write(phone.Run(line));
}
