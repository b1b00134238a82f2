using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace EduTypes
{
    public partial class Folder
    {
        /// <summary>
        /// The icon is an optional argument: None leaves the folder without an icon of its own.
        /// </summary>
        public Folder(Guid guid, string name, string description, FSharpList<Content> contents, FSharpOption<Icon> icon)
        {
            this.guid = guid;
            this.name = name;
            this.description = description;
            this.contents = contents;
            this.folderIcon = icon == null ? null : icon.Value;
        }
    }
}
