/*
 * Sends start-up to setup, to a timed smoke test or to the main window, and packs an MP3 and a CDG
 * file into a new ZIP. The archive is built in a partial file, then reread and checked by length
 * and SHA-256 before it is moved into place. The partial file is deleted on every exit path.
 */
using System.Security.Cryptography;
using System.Windows.Forms;
namespace ElraLio;
public static class ArchiveEngine{
 /// <summary>
 /// Returns the archive size in bytes, and cancellation can stop it at any checkpoint.
 /// </summary>
 public static long Create(string mp3,string cdg,string destination,CancellationToken token){
  token.ThrowIfCancellationRequested();
  Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destination))!);
  // An existing ZIP is an error, not a replacement, and the later move also refuses to overwrite.
  if(File.Exists(destination))throw new IOException("Destination ZIP already exists; preserved without overwriting.");
  // A GUID suffix keeps the partial file name unique beside the destination.
  string temp=destination+"."+Guid.NewGuid().ToString("N")+".partial";
  try{
   using var mp3Source=new FileStream(mp3,FileMode.Open,FileAccess.Read,FileShare.Read);
   using var cdgSource=new FileStream(cdg,FileMode.Open,FileAccess.Read,FileShare.Read);
   (string Path,FileStream Stream)[] sources=[(mp3,mp3Source),(cdg,cdgSource)];
   // Hashing reads each stream to its end, so the position is reset to zero before the same bytes
   // are copied.
   var hashes=new List<byte[]>(); using(var zip=System.IO.Compression.ZipFile.Open(temp,System.IO.Compression.ZipArchiveMode.Create))foreach(var s in sources){token.ThrowIfCancellationRequested();hashes.Add(SHA256.HashData(s.Stream));s.Stream.Position=0;using var output=zip.CreateEntry(Path.GetFileName(s.Path),System.IO.Compression.CompressionLevel.Optimal).Open();Copy(s.Stream,output,token);}
   // This runs after the writing archive is disposed, so the finished file is read, and each entry
   // is matched to its source by file name.
   using(var readBack=System.IO.Compression.ZipFile.OpenRead(temp)){ if(readBack.Entries.Count!=2)throw new InvalidDataException("Expected exactly two ZIP entries."); for(int i=0;i<sources.Length;i++){token.ThrowIfCancellationRequested();var entry=readBack.GetEntry(Path.GetFileName(sources[i].Path))??throw new InvalidDataException("Missing ZIP entry.");using var entryStream=entry.Open();if(entry.Length!=sources[i].Stream.Length||!SHA256.HashData(entryStream).SequenceEqual(hashes[i]))throw new InvalidDataException("ZIP contents do not match the original file.");} }
   token.ThrowIfCancellationRequested(); File.Move(temp,destination,overwrite:false); return new FileInfo(destination).Length;
  }finally{if(File.Exists(temp))File.Delete(temp);}
 }
 /// <summary>
 /// Cancellation is checked after each read, and an empty source stops at the first read.
 /// </summary>
 private static void Copy(Stream source,Stream destination,CancellationToken token){byte[] buffer=new byte[81920];int read;while((read=source.Read(buffer))>0){token.ThrowIfCancellationRequested();destination.Write(buffer,0,read);}}
}
static class Program{[STAThread]static void Main(string[] args){ApplicationConfiguration.Initialize(); if(Path.GetFileNameWithoutExtension(Environment.ProcessPath!).Equals("CDG-Zipper-Pro-Setup",StringComparison.OrdinalIgnoreCase)||args.Length>0&&(args[0]=="--install-to"||args[0]=="--verify-payload")){SetupRunner.Run(args);return;}
// With --smoke-test and a path, the window title is written there about 500 ms after the form is
// shown, and the form then closes.
using var form=new MainForm(null);if(args.Length==2&&args[0]=="--smoke-test"){using var timer=new System.Windows.Forms.Timer{Interval=500};form.Shown+=(_,_)=>timer.Start();timer.Tick+=(_,_)=>{timer.Stop();File.WriteAllText(args[1],form.Text);form.Close();};Application.Run(form);return;}Application.Run(form);} }
