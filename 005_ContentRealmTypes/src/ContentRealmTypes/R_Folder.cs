/*
 * Realm-persisted folder tree node: each folder owns a list of contents and a list of subfolders,
 * and keeps its icon as compressed bytes. The traversal methods walk this tree lazily and
 * depth-first, yielding a folder's own items before descending into its subfolders. The conversion
 * methods turn the stored folder into EduTypes values of increasing detail: a plain record, a
 * previewable record with one search result per content, or a full folder with converted contents.
 * Each conversion decompresses and decodes the icon bytes before building its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Realms;
using EduTypes;
using System.Collections.Immutable;
using Serialization;

namespace ContentRealmTypes
{
    using ContentByCode = EduTypes.ContentByCode;
    public class R_Folder : RealmObject
    {
        [PrimaryKey][Indexed]
        public Guid Guid { get; set; }
        public byte[] Icon { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IList<R_Folder> Subfolders { get; }     
        public IList<R_Content> Contents { get; }
        /// <summary>
        /// Lazy depth-first walk; with includeTestItems, each content that has a test is followed
        /// by one new unmanaged R_Content per test item, carrying only its Question or else its
        /// RQL, and items with neither are skipped.
        /// </summary>
        public IEnumerable<R_Content> AllContents(Realm realm, bool includeTestItems)
        {
            foreach (R_Content c in this.Contents)
            {
                yield return c;
                if (includeTestItems && c.Test != null)
                {
                    foreach (R_TestItem t in c.Test.Items)
                    {
                        if (t.Question != null)                        
                            yield return new R_Content() { Question = t.Question };                                                    
                        else if (t.RQL != null)                        
                            yield return new R_Content() { RQL = t.RQL };                        
                    }
                }
            }
            // Subfolders are handled only after all of this folder's own contents, recursing so
            // that nested contents come out in pre-order.
            foreach (R_Content c in this.Subfolders.SelectMany(
                sf => sf.AllContents(realm, includeTestItems)))
            {
                yield return c;
            }
        }
        public IEnumerable<R_Folder> AllFolders(Realm realm)
        {
            // Pre-order: the folder itself comes first, then every descendant.
            yield return this;
            foreach (R_Folder c in this.Subfolders.SelectMany(sf => sf.AllFolders(realm)))
            {
                yield return c;
            }
        }
        public ImmutableArray<ContentByCode> FolderContents()
        {
            return
                this.Contents.Select(rc => rc.ToContentByCode()).ToImmutableArray();
        }
        public EduTypes.FolderRecord ToFolderRecord()
        {
            var icon = Serialization.EduTypesRecords.δIcon(Compression.DecompressAndDecode(Icon));
            return new FolderRecord(Name, Description, icon, Guid);
        }
        public EduTypes.PreviewableFolderRecord ToPreviewableFolderRecord()
        {
            var srs =
                Contents.Select(rc => rc.ToSearchResult()).ToImmutableArray();
            var icon = Serialization.EduTypesRecords.δIcon(Compression.DecompressAndDecode(Icon));
            return new PreviewableFolderRecord(Name, Description, icon, Guid, srs);
        }
        public EduTypes.Folder ToFolder()
        {            
            var contents =
                this.Contents
                    .Select(rc => rc.ToContent()).ToArray();
            var icon = Serialization.EduTypesRecords.δIcon(Compression.DecompressAndDecode(this.Icon));
            return new EduTypes.Folder(
                    Guid, 
                    Name, 
                    Description, 
                    Microsoft.FSharp.Collections.ListModule.OfSeq(contents),
                    icon);
        }
        /// <summary>
        /// Matches the substring anywhere in Name or Description, ignoring case under the invariant
        /// culture.
        /// </summary>
        public bool Search(string ss)
        {
            var sc = StringComparison.InvariantCultureIgnoreCase;
            return Name.Contains(ss, sc) || Description.Contains(ss, sc);
        }
    }
}
