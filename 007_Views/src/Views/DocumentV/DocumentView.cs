/*
 * Partial Xamarin.Forms view classes hold disposal and reveal state. TitledAndFramed releases its
 * collected disposables on Dispose, while ProofDEV and RevealingView each invert their own mutable
 * boolean.
 */
using System;
using Xamarin.Forms;
using Gjallarhorn;

namespace Views.DocumentV
{
    [Serializable]
    partial class TitledAndFramed : ContentView,IDisposable
    {
        internal FSUtils.SimpleCD Disposables;
        void IDisposable.Dispose()
        {
            ((IDisposable)Disposables).Dispose();
        }
    }
    [Serializable]
    partial class ProofDEV:Frame
    {
        internal IMutatable<bool> revealed;
        internal void toggle()
        {
            // Reads and then writes the same mutable, so each call inverts the current state.
            revealed.Value=!revealed.Value;
        }
    }
    [Serializable]
    partial class RevealingView:Grid
    {
        internal IMutatable<bool> revealed;
        internal void toggle()
        {
            this.revealed.Value=!this.revealed.Value;
        }
    }
}
