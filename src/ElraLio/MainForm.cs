using System.Windows.Forms;
namespace ElraLio;
/// <summary>
/// The MP3, its CDG and the ZIP to create are typed or chosen with file dialogs that open in the given
/// folder (null keeps their default). Create runs ArchiveEngine.Create off the UI thread until Cancel;
/// the status line then shows the ZIP and its size in bytes, that it was cancelled, or the error's message.
/// </summary>
public class MainForm:Form{
 readonly string? folder; readonly Label status=new(){Name="status",Location=new(10,135),Size=new(520,40)}; CancellationTokenSource? cancel;
 public MainForm(string? folder){this.folder=folder;Text="CDG Zipper Pro by Welsabex v0.2";ClientSize=new(540,180);
  var mp3=Field("MP3",0,new OpenFileDialog{Filter="MP3 files|*.mp3|All files|*.*"});var cdg=Field("CDG",1,new OpenFileDialog{Filter="CDG files|*.cdg|All files|*.*"});var zip=Field("ZIP",2,new SaveFileDialog{Filter="ZIP files|*.zip",OverwritePrompt=false});
  var create=new Button{Name="create",Text="Create ZIP",Location=new(60,100),Width=100};var stop=new Button{Name="cancel",Text="Cancel",Location=new(170,100),Width=100};
  create.Click+=async(_,_)=>{create.Enabled=false;cancel=new();string mp3Path=mp3.Text,cdgPath=cdg.Text,zipPath=zip.Text;status.Text="Creating "+zipPath+"...";
   try{long size=await Task.Run(()=>ArchiveEngine.Create(mp3Path,cdgPath,zipPath,cancel.Token));status.Text="Created "+zipPath+": "+size+" bytes.";}catch(OperationCanceledException){status.Text="Cancelled.";}catch(Exception e){status.Text=e.Message;}finally{create.Enabled=true;}};
  stop.Click+=(_,_)=>cancel?.Cancel();Controls.AddRange([create,stop,status]);}
 /// <summary>Adds a labelled text field in the given row whose button fills it from the dialog.</summary>
 TextBox Field(string name,int row,FileDialog dialog){var box=new TextBox{Name=name.ToLowerInvariant(),Location=new(60,12+row*30),Width=380};var browse=new Button{Text="Browse...",Location=new(445,10+row*30),Width=85};
  browse.Click+=(_,_)=>{if(folder!=null)dialog.InitialDirectory=folder;if(dialog.ShowDialog(this)==DialogResult.OK)box.Text=dialog.FileName;};Controls.AddRange([new Label{Text=name,Location=new(10,15+row*30),Width=45},box,browse]);return box;}
}
