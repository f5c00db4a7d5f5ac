// Stand-in for RalridexEmailTools.exe, the suite's worker program (AI drafting and polishing,
// settings, licence activation), which is not in this repository. It only appends the arguments it
// was started with, tab-separated, as one line to worker.log in its working directory. It drafts
// nothing, shows no settings and never reports a licence as active.
using System.IO;

static class Program
{
    static void Main(string[] args) { File.AppendAllText("worker.log", string.Join("\t", args) + "\n"); }
}
