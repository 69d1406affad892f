// Stand-in for the .NET Framework's regasm, the COM registration tool, which Mono lacks.
// There is no COM here: it only prints which assembly it was asked to register, or with /u
// to unregister, and exits 0.
using System;

class Regasm
{
    static void Main(string[] args)
    {
        bool unregister = Array.IndexOf(args, "/u") >= 0;
        Console.WriteLine("regasm stand-in: " + (unregister ? "unregister " : "register ") + args[args.Length - 1]);
    }
}
