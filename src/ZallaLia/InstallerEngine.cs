/*
 * Copies a payload stream into a new ElraLio.exe in the chosen folder through a uniquely named
 * partial file. Bytes are hashed as they are written, then the flushed file is reread and its
 * SHA-256 compared. The file is moved into place only on a match, and the partial file is deleted
 * in every case.
 */
using System.Security.Cryptography;

namespace ZallaLia;

/// <summary>Installs one independent per-user application file, never overwriting files.</summary>
public static class InstallerEngine
{
    /// <summary>
    /// Reads the payload from its current position to the end and returns the full installed path,
    /// throwing InvalidDataException when the copy's hash differs.
    /// </summary>
    public static string Install(Stream payload,string folder)
    { string destination=Path.Combine(Path.GetFullPath(folder),"ElraLio.exe"); if(File.Exists(destination))throw new IOException("Application already exists here. Choose a new installation folder."); Directory.CreateDirectory(Path.GetDirectoryName(destination)!); string temp=destination+"."+Guid.NewGuid().ToString("N")+".partial"; try
 { using var copyHash=IncrementalHash.CreateHash(HashAlgorithmName.SHA256); using(var output=new FileStream(temp,FileMode.CreateNew,FileAccess.Write,FileShare.None)){ byte[] buffer=new byte[81920]; int read; while((read=payload.Read(buffer))>0){copyHash.AppendData(buffer,0,read);output.Write(buffer,0,read);} output.Flush(true); } using(var copyVerify=File.OpenRead(temp)){ if(!SHA256.HashData(copyVerify).SequenceEqual(copyHash.GetHashAndReset()))throw new InvalidDataException("Installer copy verification failed."); } File.Move(temp,destination,overwrite:false); return destination; } finally{if(File.Exists(temp))File.Delete(temp);} }
}
