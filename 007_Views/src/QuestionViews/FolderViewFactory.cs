/*
 * Builds Xamarin.Forms views for a folder screen: a lazily generated sequence lays out a folder
 * path as views, each followed by a backslash label. Function objects map folder records to their
 * Guid and open a folder page. Two factories create search-result views. FolderViewSequence asks
 * its PathV owner for the views of the path, reverses that list and walks it, keeping its progress
 * in an integer State that GenerateNext, Close and CheckClose all read. NavigateToFolderAction
 * maps its stored path to Guids through FolderGuidSelector before passing a new folder page record
 * to navigation. The search factories build from the folder view model's SearchResultsVM and add
 * each new view to the owning FolderV's Disposables.
 */
namespace QuestionViews
{
    internal static partial class FolderViewFactory
    {
        [System.Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed partial class FolderViewSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Xamarin.Forms.View>
        {
            /// <summary>
            /// Owner whose getViews turns path into views; it is kept alongside path so
            /// GetFreshEnumerator can rebuild the same sequence.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]

            public Views.FolderV.PathV @this;
            /// <summary>
            /// Folder records handed to getViews on the first step only.
            /// </summary>
            public Microsoft.FSharp.Collections.FSharpList<EduTypes.FolderRecord> path;

            /// <summary>
            /// Enumerator over the reversed view list, created on the first GenerateNext and
            /// disposed and cleared once the list runs out or Close runs.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Collections.Generic.IEnumerator<Xamarin.Forms.View> @enum;
            /// <summary>
            /// 0 means not started, 2 means a view was just yielded, 3 means a separator was just
            /// yielded, and 4 means finished; 1 is set only during the first step.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int State;
            /// <summary>
            /// Value exposed through LastGenerated, reset to null when the sequence ends.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Xamarin.Forms.View current;

            /// <summary>
            /// Returns 1 when current holds a new element and 0 when done; next is never assigned.
            /// For getViews giving [A; B], successive calls yield B, "\", A, "\", then 0, so every
            /// view, the last included, is followed by a separator.
            /// </summary>
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<Xamarin.Forms.View> next)
            {
                bool hasNext = false;
                switch (this.State)
                {
                    case 1:
                        break;
                    case 2:
                        this.State = 3;
                        // A fresh label is made for each separator, so no view instance is shared
                        // between positions.
                        Views.BasicViewsAndStyling.Labels.MediumLarge separator = new Views.BasicViewsAndStyling.Labels.MediumLarge();
                        // The C# escape gives a single backslash character.
                        separator.Text = "\\";
                        // Horizontal margin of 3 scaled by the platform factor on each side, none
                        // vertically; a scaleFactor of 2 gives 6 units left and right.
                        separator.Margin = new Xamarin.Forms.Thickness(3d * DevicePlatform.scaleFactor, 0d);
                        this.current = separator;
                        return 1;
                    case 3:
                        // The separator was the last thing yielded, so the next view is fetched
                        // here.
                        hasNext = this.@enum.MoveNext();
                        break;
                    case 4:
                        this.current = null;
                        return 0;
                    default:
                        // Reversing means the list from getViews is shown last element first.
                        this.@enum = ((System.Collections.Generic.IEnumerable<Xamarin.Forms.View>)Microsoft.FSharp.Collections.ListModule.Reverse<Xamarin.Forms.View>(this.@this.getViews(this.path))).GetEnumerator();
                        this.State = 1;
                        hasNext = this.@enum.MoveNext();
                        break;
                }
                if (hasNext)
                {
                    this.State = 2;
                    this.current = this.@enum.Current;
                    return 1;
                }
                // Finishing disposes and drops the enumerator, so any later call lands in case 4
                // and returns 0 again.
                this.State = 4;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Xamarin.Forms.View>>(this.@enum);
                this.@enum = null;
                this.current = null;
                return 0;
            }

            /// <summary>
            /// Disposes the enumerator only if the sequence had started, then marks it finished.
            /// Because State is set to 4 before Dispose, one pass ends the loop even if Dispose
            /// throws; the caught exception is unwrapped from RuntimeWrappedException and rethrown
            /// after the loop.
            /// </summary>
            public override void Close()
            {
                System.Exception error = null;
                while (this.State != 4)
                {
                    try
                    {
                        if (this.State != 0)
                        {
                            this.State = 4;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Xamarin.Forms.View>>(this.@enum);
                        }
                        this.State = 4;
                        this.current = null;
                    }
                    catch (System.Exception exception)
                    {
                        object unwrapped = (exception is System.Runtime.CompilerServices.RuntimeWrappedException) ? ((System.Runtime.CompilerServices.RuntimeWrappedException)exception).WrappedException : exception;
                        error = (System.Exception)unwrapped;
                    }
                }
                if (error != null)
                {
                    throw error;
                }
            }

            /// <summary>
            /// True only in states 1 to 3, when an enumerator may still be held and Close has work
            /// to do.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch (this.State)
                    {
                        case 0:
                        case 4:
                            return false;
                        default:
                            return true;
                    }
                }
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override Xamarin.Forms.View LastGenerated
            {
                get { return this.current; }
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override System.Collections.Generic.IEnumerator<Xamarin.Forms.View> GetFreshEnumerator()
            {
                // Same owner and path, with no enumerator, state 0 and no current value, so
                // enumeration restarts by calling getViews again.
                return new FolderViewFactory.FolderViewSequence(this.@this, this.path, null, 0, null);
            }
        }







        /// <summary>
        /// Shared function object that projects a folder record to its Guid, reached through
        /// Instance.
        /// </summary>
        [System.Serializable]
        internal sealed class FolderGuidSelector : Microsoft.FSharp.Core.FSharpFunc<EduTypes.FolderRecord, System.Guid>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal FolderGuidSelector()
            {

            }

            public override System.Guid Invoke(EduTypes.FolderRecord p)
            {
                return p.Guid;
            }

            internal static readonly FolderViewFactory.FolderGuidSelector Instance = new FolderViewFactory.FolderGuidSelector();
        }








        /// <summary>
        /// Parameterless callback that opens the page for Folder, carrying the folder path it was
        /// reached through.
        /// </summary>
        [System.Serializable]
        internal sealed class NavigateToFolderAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {

            public EduTypes.FolderRecord Folder;
            public Microsoft.FSharp.Collections.FSharpList<EduTypes.FolderRecord> path;



            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal NavigateToFolderAction(
                 EduTypes.FolderRecord f, Microsoft.FSharp.Collections.FSharpList<EduTypes.FolderRecord> path
                )
            {
                this.Folder = f;
                this.path = path;
            }


            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {

                // The page record pairs the target folder's Guid with the path's Guids, kept in
                // the same order as path.
                ViewModel.Navigation.goToNewPage(
                    Model.Navigation.NavPageRecord.NewFolder(
                        this.Folder.Guid,
                        Microsoft.FSharp.Collections.ListModule.Map(FolderViewFactory.FolderGuidSelector.Instance, this.path)
                        )
                    );

                // Null stands for the F# unit result.
                return null;
            }
        }










        /// <summary>
        /// Same projection as FolderGuidSelector, held in its own singleton Instance.
        /// </summary>
        [System.Serializable]
        internal sealed class FolderGuidProjection : Microsoft.FSharp.Core.FSharpFunc<EduTypes.FolderRecord, System.Guid>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal FolderGuidProjection()
            {

            }

            public override System.Guid Invoke(EduTypes.FolderRecord p)
            {
                return p.Guid;
            }

            internal static readonly FolderViewFactory.FolderGuidProjection Instance = new FolderViewFactory.FolderGuidProjection();
        }




        [System.Serializable]
        internal sealed partial class SearchResultsWithoutPreviewFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Xamarin.Forms.View>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]

            public Views.FolderV.FolderV @this;
            public ViewModel.FolderVM.FolderState FolderViewModel;

            /// <summary>
            /// Each call builds a new search-results view from the current SearchResultsVM and
            /// records it in the owner's Disposables before returning it.
            /// </summary>
            public override Xamarin.Forms.View Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {

                var srs = new Views.ContentSearch.SearchResultsWithoutPreview(this.FolderViewModel.SearchResultsVM);

                this.@this.Disposables.Add(srs);

                return srs;
            }
        }





        [System.Serializable]
        internal sealed partial class SearchResultsWithPreviewFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Xamarin.Forms.View>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]

            public Views.FolderV.FolderV @this;
            public ServerComm.ServerComm ServerCommunication;
            public ViewModel.FolderVM.FolderState FolderViewModel;

            /// <summary>
            /// Like the view without preview, but the view also receives the server communication
            /// object; each call creates and registers a new instance.
            /// </summary>
            public override Xamarin.Forms.View Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {

                var srs = new Views.ContentSearch.SearchResultsWithPreview(this.FolderViewModel.SearchResultsVM, this.ServerCommunication);

                this.@this.Disposables.Add(srs);

                return srs;
            }
        }
    }
}
