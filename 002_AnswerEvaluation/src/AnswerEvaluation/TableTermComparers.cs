/*
 * Gives table terms case-aware structural equality and supplies small F# function objects: one
 * returns a constant 1.0 for any integer, and two apply a single captured Substitutions set to
 * table terms or to formula terms.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

#pragma warning disable IDE1006 // Naming Styles

namespace AnswerEvaluation
{
    internal static class TableTermComparers
    {
        /// <summary>
        /// A null obj, or one that is not a TableTerm, gives false. Cases rank Image 2, Input 1 and
        /// anything else 0, which is read as FromFT, and terms with different ranks are never
        /// equal.
        /// </summary>
        internal static bool AreTableTermsEqual(Table.TableTerm @this, object obj, System.Collections.IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar)
        {
            Table.TableTerm objTemp = obj as Table.TableTerm;
            if (objTemp != null)
            {
                int tag1 = @this is Table.TableTerm.Image ? 2 : (@this is Table.TableTerm.Input ? 1 : 0);
                int tag2 = objTemp is Table.TableTerm.Image ? 2 : (objTemp is Table.TableTerm.Input ? 1 : 0);
                // FromFT compares its item through comp. Input needs item1 equal by == and _init
                // equal through comp. Image needs item1 equal through comp and then the same
                // _width.
                return (tag1 == tag2) && ((!(@this is Table.TableTerm.Input || @this is Table.TableTerm.Image))
                    ? (((Table.TableTerm.FromFT)@this).item.Equals(((Table.TableTerm.FromFT)objTemp).item, comp))
                    : ((@this is Table.TableTerm.Input)
                    ? ((((Table.TableTerm.Input)@this).item1 == ((Table.TableTerm.Input)objTemp).item1) && ((Table.TableTerm.Input)@this)._init.Equals(((Table.TableTerm.Input)objTemp)._init, comp))
                    : (((Table.TableTerm.Image)@this).item1.Equals(((Table.TableTerm.Image)objTemp).item1, comp)
                    ? (((Table.TableTerm.Image)@this)._width == ((Table.TableTerm.Image)objTemp)._width)
                    : (false))));
            }
            return false;
        }

        /// <summary>
        /// Ignores its argument and returns 1.0 for every int, through one shared Instance.
        /// </summary>
        [Serializable]
        internal sealed class ConstantOne : Microsoft.FSharp.Core.FSharpFunc<int, double>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ConstantOne()
            {
            }
            public override double Invoke(int _arg1)
            {
                return 1;
            }
            internal readonly static ConstantOne Instance = new ConstantOne();
        }

        /// <summary>
        /// Keeps the Substitutions passed at construction and applies them through
        /// TableTerm.Replace to each term it is invoked on.
        /// </summary>
        [Serializable]
        internal sealed class ReplaceTableTerm : Microsoft.FSharp.Core.FSharpFunc<Table.TableTerm, Table.TableTerm>
        {
            public Mathematics.SymbolicAlgebra.Substitution.Substitutions subs;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReplaceTableTerm(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
            {
                this.subs = subs;
            }
            public override Table.TableTerm Invoke(Table.TableTerm ft)
            {
                return ft.Replace(subs);
            }
        }

        /// <summary>
        /// The FormulaTerm counterpart of ReplaceTableTerm: it holds one Substitutions set and
        /// calls FormulaTerm.Replace with it.
        /// </summary>
        [Serializable]
        internal sealed class ReplaceFormulaTerm : Microsoft.FSharp.Core.FSharpFunc<EduTypes.FormulaTerm, EduTypes.FormulaTerm>
        {
            public Mathematics.SymbolicAlgebra.Substitution.Substitutions subs;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReplaceFormulaTerm(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
            {
                this.subs = subs;
            }
            public override EduTypes.FormulaTerm Invoke(EduTypes.FormulaTerm ft)
            {
                return ft.Replace(subs);
            }
        }
    }
}

#pragma warning restore IDE1006 // Naming Styles
