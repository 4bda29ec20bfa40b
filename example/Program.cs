// Plays the phone: starts the app, prints the page, and passes on each input line
// ("tap NAME", "type NAME TEXT", "back") until the app closes or input ends.
using System;
using Microsoft.Phone.Shell;

new 短信群发.App();
var frame = PhoneApplicationService.Launch();
Console.WriteLine(string.Join("\n", frame.Lines()));
string line;
while (!frame.Closed && (line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', 3);
    if (words[0] == "tap" && words.Length > 1) frame.Tap(line.Trim()[4..]);
    else if (words[0] == "type" && words.Length > 1) frame.Type(words[1], words.Length > 2 ? words[2] : "");
    else if (words[0] == "back") frame.Back();
    else continue;
    if (!frame.Closed) Console.WriteLine(string.Join("\n", frame.Lines()));
}
