/*
 * Backs a numeric text entry tied to one variable. Update parses the text with validator and
 * offers the number to trySetVars. It then publishes the outcome through the currentValue and
 * isValid signals, which CV and IsValid expose read-only.
 */
using System;
using Microsoft.FSharp.Core;
using Gjallarhorn;
using System.Collections.Immutable;
using GraphTypes;

namespace ViewModel.GraphControls
{
    [Serializable]
    public partial class GCEntryVM
    {
        /// <summary>
        /// Asked to set one (variable, value) pair; returns None when it gives no verdict, or Some
        /// telling whether the value was accepted.
        /// </summary>
        internal FSharpFunc<ImmutableArray<ValueTuple<char, double>>, FSharpOption<bool>> trySetVars;
        internal EntryData entryInfo;
        internal IMutatable<double> currentValue;
        internal IMutatable<bool> isValid;
        internal FSharpFunc<string, FSharpValueOption<double>> validator;

        public ISignal<double> CV { get { return currentValue; } }
        public ISignal<bool> IsValid { get { return isValid; } }

        internal FSharpOption<string> varTexMessage;

        public FSharpOption<string> ShowVarTex { get => varTexMessage; }

        public void Update(string v)
        {
            var parsed = validator.Invoke(v);
            if (parsed.IsSome)
            {
                var d = parsed.Value;
                var r = trySetVars.Invoke(ImmutableArray.Create(ValueTuple.Create(this.entryInfo.Variable, d)));
                // A null FSharpOption is None: the text counts as valid, but currentValue keeps
                // its old value.
                if (r != null)
                {
                    // Only Some true moves currentValue; Some false marks the entry invalid and
                    // leaves the value as it was.
                    if (r.Value == true)
                    {
                        this.currentValue.Value = d;
                        isValid.Value = true;
                    }
                    else
                    {
                        isValid.Value = false;
                    }
                }
                else
                {
                    isValid.Value = true;
                }
            }
            else
            {
                // Unparseable text changes validity only.
                isValid.Value = false;
            }
        }

        public EntryData EntryData { get { return entryInfo; } }
    }
}
