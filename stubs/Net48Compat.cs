// Stand-in: the members of newer .NET that this program calls and .NET Framework 4.8 lacks, added
// with C# 14 extension blocks so that the program builds and runs for net48 under Mono.
using System.Reflection; using System.Security.Cryptography; using System.Windows.Forms;
/// <summary>.NET Framework has no DPI mode call; only the value that ApplicationConfiguration passes.</summary>
enum HighDpiMode{PerMonitorV2}
static class Net48Compat{
 /// <summary>The running executable is the entry assembly: under Mono the process's main module is the runtime.</summary>
 extension(Environment){public static string? ProcessPath=>Assembly.GetEntryAssembly()?.Location;}
 /// <summary>Hashes the stream from its position to its end.</summary>
 extension(SHA256){public static byte[] HashData(Stream source){using var sha=SHA256.Create();return sha.ComputeHash(source);}}
 /// <summary>Without overwrite the move fails when the destination exists; with it, that file is replaced.</summary>
 extension(File){public static void Move(string source,string destination,bool overwrite){if(overwrite&&File.Exists(destination))File.Delete(destination);File.Move(source,destination);}}
 /// <summary>Reads up to the buffer's length and returns the count read, 0 at the end.</summary>
 extension(Stream stream){public int Read(byte[] buffer)=>stream.Read(buffer,0,buffer.Length);}
 /// <summary>No DPI mode can be set, so this returns false.</summary>
 extension(Application){public static bool SetHighDpiMode(HighDpiMode mode)=>false;}
 /// <summary>There is no dialog-title option: the value is taken and has no effect.</summary>
 extension(FolderBrowserDialog dialog){public bool UseDescriptionForTitle{get=>false;set{}}}
}
