/*
 * Holds a folder's name, guid, description, icon and list of content entries, which may include
 * further folders. ToFolderRecord builds a fresh record on each access, carrying name,
 * description, icon and guid but not the contents.
 */
using Microsoft.FSharp.Collections;
using System;

namespace EduTypes
{

    [Serializable]
    public partial class Folder
    {

        internal new string name;
        internal Guid guid;
        internal new string description;
        internal new FSharpList<Content> contents;
        internal Icon folderIcon;

        public new string Name => name;
        public string Description => description;
        public FSharpList<Content> Contents => contents;
        public Icon Icon { get => folderIcon; }

        public override string ToString() => name;

        public Guid Guid => guid;

        public FolderRecord ToFolderRecord => new FolderRecord(name, description, folderIcon, guid);
    }
}
