/*
 * Event arguments that hand a list of DuplicateFileInfo results to event handlers.
 */
using System;
using System.Collections.Generic;
using was.duplicatefilefinder;

internal sealed class DuplicateFilesEventArgs : EventArgs
{
    public DuplicateFilesEventArgs(List<DuplicateFileInfo> duplicateFiles)
    {
        // Keeps the caller's list itself, not a copy.
        DuplicateFiles = duplicateFiles;
    }

    public List<DuplicateFileInfo> DuplicateFiles { get; set; }
}
