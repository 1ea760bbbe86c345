using DuplicateSweeper;
using DuplicateSweeper.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
 namespace was.duplicatefilefinder {
 public class DuplicateFileFinder {
 public event DuplicateFilesFoundEventHandler OnDuplicateFilesFound;
 public event DuplicateFindProgressEventHandler OnDuplicateProgress;
 public event EventHandler OnDuplicateSearchComplete;
 public List<string> ExcludedFileTypes { get; set; }
 public long MaximumFileSize { get; set; }
 public long MinimumFileSize { get; set; }
 public HashSet<string> FileTypesToSearchFor { get; set; }
 public bool IsUsingMaximumFileSize { get; set; }
 public bool IsUsingMinimumFileSize { get; set; }
 public bool SearchForFileTypeOnly { get; set; }
 private Thread FindDuplicatesThread;
 private List<string> m_Paths;
 private volatile bool m_Stop;
 private long m_SizeOfFilesFound;
 private List<FileInfo> m_FoundFiles;
 private System.Timers.Timer m_Timer;
 private int m_Reporting;
 public DuplicateFileFinder() {
 ExcludedFileTypes = new List<string>();
 m_Timer = new System.Timers.Timer( 2000 );
 m_Timer.Elapsed += new System.Timers.ElapsedEventHandler( TimerElapsed );}
 /// <summary>
 /// A tick that comes while a report still runs is skipped, so one report finishes before the next
 /// can start. Only the search and Stop start and stop the timer, so it stays stopped after them.
 /// </summary>
 private void TimerElapsed( object sender, System.Timers.ElapsedEventArgs e ) {
 if(Interlocked.Exchange( ref m_Reporting, 1 ) == 1) {
 return;
 }
 try {
 if(OnDuplicateProgress != null) {
 OnDuplicateProgress(this, new DuplicateFindProgressEventArgs( String.Format( Strings.SizeOfDuplicateFilesFound, FileHelper.FormatFileSize( (ulong)m_SizeOfFilesFound ) ) ));
 }}
 finally {
 m_Reporting = 0;
 }}
 public void SearchForDuplicatesInDirectories( List<string> paths ) {
 if(paths == null) {
 return;
 }
 if(paths.Count == 0) {
 return;
 }
 // A search whose thread is alive blocks a new one, also while it waits in an event handler; a
 // finished or stopped thread is replaced.
 Thread thread = FindDuplicatesThread;
 if(thread != null) {
 if(thread.IsAlive) {
 System.Console.WriteLine( "Thread is Currently Running. Not going to disrupt the currently running threads" );
 return;
 }}
 m_Stop = false;
 m_Paths = paths;
 FindDuplicatesThread = new Thread( new ThreadStart( SearchForDuplicates ) );
 FindDuplicatesThread.Name = "DuplicateSearchThread";
UILanguage.ApplyToThread(FindDuplicatesThread);
 FindDuplicatesThread.Start();}
 public void Stop() {
 m_Stop = true;
 m_Timer.Stop();}
 private string CalculateMD5Hash( FileInfo file ) {
 try {
 int maxNumberOfBytes = 500; //Making very fast by not calculating hash for whole file.
 using (FileStream fs = file.OpenRead())
using (BinaryReader reader = new BinaryReader(fs)) {
 // Files in a group have equal size, so for files under 500 bytes this reads the whole file.
 byte[] firstBytes = reader.ReadBytes( maxNumberOfBytes );
 System.Text.StringBuilder hash = new System.Text.StringBuilder();
 using (MD5 md5 = new MD5CryptoServiceProvider()) {
 byte[] hashResult = md5.ComputeHash( firstBytes );
 for(int index = 0; index < hashResult.Length; index++) {
 hash.Append( hashResult[index].ToString( "X2" ) );
 }}
 reader.Close();
 return hash.ToString();
}}
 catch(Exception) {
 // The current ticks make this key unlikely to match any other file's hash, so a file that can't
 // be read tends to drop out of its group.
 return "READERROR" + DateTime.Now.Ticks.ToString();
}}
 private string CalculateSHA1Hash( FileInfo file ) {
 try {
 using (SHA1 sha1 = new SHA1CryptoServiceProvider())
 using (FileStream fs = file.OpenRead()) {
 byte[] hashResult = sha1.ComputeHash( fs );
 System.Text.StringBuilder hash = new System.Text.StringBuilder();
 for(int index = 0; index < hashResult.Length; index++) {
 hash.Append( hashResult[index].ToString( "X2" ) );
 }
 return hash.ToString();
}}
 catch(Exception) {
 return "READERROR" + DateTime.Now.Ticks.ToString();
}}
 private bool AreFilesTheSame( IGrouping<string, FileInfo> fileGroup ) {
 List<System.IO.FileStream> fsList = new List<System.IO.FileStream>();
 List<byte[]> blocks = new List<byte[]>();
 List<int> readResults = new List<int>();
 int offset;
 try {
 // Open FileStream for each File in group
 foreach(var file in fileGroup)
 {
 // Open each file stream
 fsList.Add(file.OpenRead());
 // Creat a byte block to store bytes from each file
 blocks.Add(new byte[4096]);
 }
 // Loop till return
 while(true)
 {
 // Clear previous read result
 readResults.Clear();

 // Reset block offset
 offset = 0;
 // Loop
 foreach (var fs in fsList)
 {
 // Read from stream
 readResults.Add(fs.Read(blocks[offset++], 0, 4096));
 }
 // If any file getting read is 0 it has reach the end of the file, so compare till that point
 if (readResults.Any(v => v.Equals(0)))
 {
 // Every file in a group has the same length and the blocks so far were equal, so one stream
 // ending means all have ended with identical content.
 return true;
 }
 // If any of the file is still having character (not read reached end point) while other has reached end, return file is not exact duplicates.
 else if (readResults.Any(v => !v.Equals(readResults[0])))
{
 // Streams of equal length should return equal counts; a different count is treated as a mismatch.
 return false;
}
 // Compare the blocks of each file eight bytes at a time, as Int64 values.
 for (int comparisonOffset = 0, numberOfComparison = (int)Math.Ceiling(readResults[0] / 8.0); comparisonOffset < numberOfComparison; comparisonOffset++ )
 {
 // Compare block of each file
 if (blocks.Any(d => BitConverter.ToInt64(d, comparisonOffset * 8) != BitConverter.ToInt64(blocks[0], comparisonOffset * 8)))
 {
 return false;
 }
 }
}}
 catch(Exception) {
 // File Read error
 return false;
}
 finally {
 // Runs on every return path, so each opened stream is released even when a read throws.
 foreach (var fs in fsList) {
 fs.Dispose();
 }}}
 private void RecurseFilesInDirectories( DirectoryInfo directory ) {
 if(m_Stop) {
 return;
 }
 IEnumerable<System.IO.FileInfo> files;
 try {
 if((directory.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden) {
 return;
 } // Recursing into hidden folders will be avoided.

 files = directory.GetFiles( "*", System.IO.SearchOption.TopDirectoryOnly );
 }
 catch(UnauthorizedAccessException) {
 return;
 }
 catch(PathTooLongException) {
 return;
 }
 catch(DirectoryNotFoundException) {
 return;
 }
 catch(ArgumentException) {
 return;
 }
 catch(NotSupportedException) {
 return;
 }
 catch(System.IO.IOException) {
 return;
 }

 // Filter Files

 var filteredFiles = files;

 // FileInfo.Extension is compared without its leading dot and lowercased, so entries in
 // ExcludedFileTypes are lowercase without a dot, such as "tmp".
 filteredFiles = filteredFiles.Where( file => (file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && !ExcludedFileTypes.Contains(file.Extension.TrimStart('.').ToLower()) );

 if (IsUsingMinimumFileSize)
 {
 // The bound is strict: a file of exactly MinimumFileSize bytes is skipped.
 filteredFiles = filteredFiles.Where(fileInfo => fileInfo.Length > MinimumFileSize);
 }

 if (IsUsingMaximumFileSize)
 {
 // The bound is strict: a file of exactly MaximumFileSize bytes is skipped.
 filteredFiles = filteredFiles.Where(fileInfo => fileInfo.Length < MaximumFileSize);
 }

 if(SearchForFileTypeOnly && FileTypesToSearchFor != null && FileTypesToSearchFor.Count > 0) {
 filteredFiles = filteredFiles.Where( fileInfo => FileTypesToSearchFor.Contains( fileInfo.Extension.ToLower() ) );
 }

 // Empty files are dropped; otherwise every empty file would match every other.
 filteredFiles = filteredFiles.Where(fileInfo => fileInfo.Length != 0);


 try {
 if(filteredFiles != null && m_FoundFiles != null) {
 foreach(FileInfo file in filteredFiles) {
 if(file != null) {
 m_FoundFiles.Add( file );
 }}
}}
 catch(Exception) {
}
 if(OnDuplicateProgress != null && !m_Stop) {
 OnDuplicateProgress(this, new DuplicateFindProgressEventArgs( String.Format( Strings.FoundFilesFormat, m_FoundFiles.Count ) ));
}
 foreach(DirectoryInfo child in directory.GetDirectories()) {
 if(m_Stop) {
 return;
}
 RecurseFilesInDirectories( child );
}}
 private void SearchForDuplicates() {
 m_SizeOfFilesFound = 0;
 m_FoundFiles = new List<FileInfo>();
 // The file filter calls ExcludedFileTypes.Contains, so it must not be null.
 if(ExcludedFileTypes == null) {
 ExcludedFileTypes = new List<string>();
}
 foreach(string value in m_Paths) {
 RecurseFilesInDirectories( new DirectoryInfo( value ) );
}
 if(m_FoundFiles != null && m_FoundFiles.Count > 0) {
 if(OnDuplicateProgress != null) {
 OnDuplicateProgress(this, new DuplicateFindProgressEventArgs( Strings.LookingForDuplicates ));
} // looking for duplicates
 m_Timer.Start();
 switch (Preferences.DuplicateSearchType)
 {
 case EDuplicateSearchType.Content:
 SearchForDuplicatesByContent(m_FoundFiles);
 break;
 case EDuplicateSearchType.FileName:
 SearchForDuplicatesByName(m_FoundFiles);
 break;
}
m_Timer.Stop();
}
 if(OnDuplicateSearchComplete != null) {
 // No completion event is raised after a stop.
 if(!m_Stop) {
 OnDuplicateSearchComplete(this, EventArgs.Empty);
}}}
 private void SearchForDuplicatesByContent(List<FileInfo> files) {
 Random rand = new Random();
 // Null entries get a random negative size key; a real length is never negative, so a null cannot
 // share a group with a real file. Grouping runs in stages (size, MD5 of the first 500 bytes, full
 // SHA1, then a byte check), and only groups with more than one file go on, so the costly full
 // reads happen only for likely matches.
 var probableDuplicates = files.GroupBy(file => new SizeKey<long>(file == null ? rand.Next(int.MinValue, 0) : file.Length)).Where(group => group.Count() > 1)
.SelectMany(groupBySize => groupBySize.GroupBy(file => this.CalculateMD5Hash(file)).Where(group => group.Count() > 1)) //Fast MD5 for files of exact same size
.SelectMany(groupByMD5 => groupByMD5.GroupBy(file => CalculateSHA1Hash(file)).Where(group => group.Count() > 1))
.Where(groupBySHA1 => AreFilesTheSame(groupBySHA1)) //if sha1 and md5 is same, it is very unliky that they wont be the same content
;
 try {
 // The query is lazy, so hashing and comparing happen while this loop runs, and the stop check
 // takes effect between groups.
 foreach(var dupLocation in probableDuplicates) {
 if(m_Stop) { // user requested stop
 break;
}
 // Every file in the group is counted, including the first copy.
 dupLocation.ToList().ForEach(file => m_SizeOfFilesFound += file.Length);
 // return it
 if(OnDuplicateFilesFound != null) {
 DuplicateFilesFoundEventArgs args = new DuplicateFilesFoundEventArgs();
 args.DuplicateFiles.AddRange( dupLocation );
 OnDuplicateFilesFound(this, args);
}}}
 catch(System.InvalidOperationException) {
}}
 private void SearchForDuplicatesByName(List<FileInfo> files) {
 Random rand = new Random();
 var probableDuplicates = files.GroupBy(file => new NameKey<string>(file == null ? rand.Next(int.MinValue, 0).ToString() : file.Name)).Where(group => group.Count() > 1);
 try {
 foreach(var dupLocation in probableDuplicates) {
 if(m_Stop) { // user requested stop
 break;
}
 dupLocation.ToList().ForEach(file => m_SizeOfFilesFound += file.Length);
 // return it
 if(OnDuplicateFilesFound != null) {
 DuplicateFilesFoundEventArgs args = new DuplicateFilesFoundEventArgs();
 args.DuplicateFiles.AddRange( dupLocation );
 OnDuplicateFilesFound(this, args);
}}}
 catch(System.InvalidOperationException) {
}}}
 public class DuplicateFilesFoundEventArgs {
 private List<FileInfo> m_DuplicateFiles;
 public List<FileInfo> DuplicateFiles {
 get { return m_DuplicateFiles; }
 set { m_DuplicateFiles = value; }}
 public DuplicateFilesFoundEventArgs() {
 DuplicateFiles = new List<FileInfo>();}}
}
