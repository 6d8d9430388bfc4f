/*
 * Tests drive the archiver two ways: in-process through MainForm and ArchiveEngine.Create, and by
 * launching the built executable under mono with command-line switches, then checking exit codes
 * and the files written. Every test works in fresh temp folders from NewFolder, so tests share no
 * state. Song seeds a folder with a tiny mp3 and cdg pair, and those bytes are later compared
 * against the zip entries.
 */
using System.Diagnostics; using System.IO.Compression; using System.Windows.Forms; using ElraLio; using Xunit;
public class JobTests{
 /// <summary>
 /// Path of the assembly holding ArchiveEngine, used both as the program Run launches and as the
 /// reference bytes for the install and payload checks.
 /// </summary>
 static readonly string Exe=typeof(ArchiveEngine).Assembly.Location;
 static string NewFolder()=>Directory.CreateDirectory(Path.Combine(Path.GetTempPath(),Guid.NewGuid().ToString("N"))).FullName;
 /// <summary>Runs ElraLio.exe under mono as a user would and returns its exit code.</summary>
 static int Run(params string[] args){using var p=Process.Start(new ProcessStartInfo("mono",string.Join(" ",new[]{Exe}.Concat(args).Select(a=>"\""+a+"\""))){UseShellExecute=false})!;p.WaitForExit();return p.ExitCode;}
 /// <summary>
 /// Distinct small contents (four bytes and three bytes) let the entry comparisons catch swapped or
 /// truncated files.
 /// </summary>
 static (string Mp3,string Cdg) Song(string folder){string mp3=Path.Combine(folder,"song.mp3"),cdg=Path.Combine(folder,"song.cdg");File.WriteAllBytes(mp3,[1,2,3,4]);File.WriteAllBytes(cdg,[5,6,7]);return (mp3,cdg);}

 [Fact] public void MainWindowCreatesTheZipAndShowsItsSize(){
  var (mp3,cdg)=Song(NewFolder());string zip=Path.Combine(NewFolder(),"song.zip");
  // Children are looked up by name, so the form must register controls named mp3, cdg, zip, create
  // and status.
  using var form=new MainForm(null);form.Show();form.Controls["mp3"].Text=mp3;form.Controls["cdg"].Text=cdg;form.Controls["zip"].Text=zip;
  var create=(Button)form.Controls["create"];create.PerformClick();var clock=Stopwatch.StartNew();
  // The button stays disabled while the job runs. DoEvents pumps messages so the completion can
  // re-enable it, and the 30 second cap stops a hung job from blocking the test forever.
  while(!create.Enabled&&clock.Elapsed.TotalSeconds<30){Application.DoEvents();Thread.Sleep(10);}
  using(var archive=ZipFile.OpenRead(zip))Assert.Equal(["song.mp3","song.cdg"],archive.Entries.Select(e=>e.FullName));
  Assert.Contains(new FileInfo(zip).Length+" bytes",form.Controls["status"].Text);
 }

 [Fact] public void SmokeTestWritesTheTitle(){string file=Path.Combine(NewFolder(),"title.txt");Assert.Equal(0,Run("--smoke-test",file));Assert.Equal("CDG Zipper Pro by Welsabex v0.2",File.ReadAllText(file));}

 [Fact] public void InstallToCopiesItselfAndRefusesAnExistingCopy(){
  string folder=NewFolder(),copy=Path.Combine(folder,"ElraLio.exe");
  // The first install must return 0 and produce a byte-identical copy. A second run against the
  // file already there must return 1 and leave it untouched.
  Assert.Equal(0,Run("--install-to",folder));Assert.Equal(File.ReadAllBytes(Exe),File.ReadAllBytes(copy));
  File.WriteAllText(copy,"kept");Assert.Equal(1,Run("--install-to",folder));Assert.Equal("kept",File.ReadAllText(copy));
 }

 /// <summary>
 /// Exit code 0 only for the executable itself, and 1 for another file such as the four-byte mp3.
 /// </summary>
 [Fact] public void VerifyPayloadMatchesOnlyTheExecutable(){var (mp3,_)=Song(NewFolder());Assert.Equal(0,Run("--verify-payload",Exe));Assert.Equal(1,Run("--verify-payload",mp3));}

 [Fact] public void CreateZipsBareNamesAndBytesAndKeepsAnExistingZip(){
  // The target sits under a not-yet-existing out subfolder, so Create has to make the directory
  // itself.
  string folder=NewFolder(),zip=Path.Combine(folder,"out","song.zip");var (mp3,cdg)=Song(folder);
  // Create returns the size of the written zip, and entries are stored under bare file names
  // rather than full paths.
  long size=ArchiveEngine.Create(mp3,cdg,zip,default);Assert.Equal(new FileInfo(zip).Length,size);
  using(var archive=ZipFile.OpenRead(zip))foreach(var file in new[]{mp3,cdg}){using var entry=new MemoryStream();archive.GetEntry(Path.GetFileName(file))!.Open().CopyTo(entry);Assert.Equal(File.ReadAllBytes(file),entry.ToArray());}
  // Creating onto an existing zip must throw IOException and leave its bytes unchanged.
  byte[] before=File.ReadAllBytes(zip);Assert.Throws<IOException>(()=>ArchiveEngine.Create(mp3,cdg,zip,default));Assert.Equal(before,File.ReadAllBytes(zip));
 }

 [Fact] public void CancelledCreateLeavesNeitherZipNorPartial(){
  // 32 MiB (32<<20) of zeros keeps the write busy long enough for cancellation to land while the
  // .partial file exists.
  string folder=NewFolder();var (mp3,cdg)=Song(folder);File.WriteAllBytes(mp3,new byte[32<<20]);using var cancel=new CancellationTokenSource();
  var task=Task.Run(()=>ArchiveEngine.Create(mp3,cdg,Path.Combine(folder,"song.zip"),cancel.Token));
  while(!task.IsCompleted&&Directory.GetFiles(folder,"*.partial").Length==0)Thread.Sleep(1);cancel.Cancel();
  // Only song.mp3 and song.cdg may remain, so a cancelled Create must remove its .partial file and
  // never leave song.zip behind.
  Assert.ThrowsAny<OperationCanceledException>(()=>task.GetAwaiter().GetResult());Assert.Equal(2,Directory.GetFiles(folder).Length);Directory.Delete(folder,true);
 }
}
