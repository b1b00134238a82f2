/*
 * Builds an editable union of intervals and reads it back as an answer. The constructor picks the
 * display type from the input type and creates one keypad that all rows share. It then fills rows
 * from the previous answer and pads them with unbounded rows up to the required count. addRow
 * builds each row's two pickers and two formula inputs, lays them out, and records them in rows.
 * GetAns later walks that list to parse bounds and check for overlap. The keypad and every formula
 * input are registered in Disposables, so disposing the view releases them together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using FSUtils;
using Questions;
using Intervals;
using ViewModel.Question;
using Views.BasicViewsAndStyling;
using Views.FormulaInput;

namespace Views.InequalityAndIntervals
{
    /// <summary>
    /// Input of a union of intervals: a row an interval, each with a picker for the kind of each end
    /// (unbounded, open, closed) and a formula input for each bounded end. Written as intervals,
    /// or as inequalities in the range's variable. The rows start from the previous answer. With
    /// revealNumber the number of rows is the number of intervals of the answer; otherwise rows
    /// can be added.
    /// </summary>
    [Serializable]
    internal class EditableIneqIntervalView : StackLayout, IDisposable
    {
        internal SimpleCD Disposables = new SimpleCD();
        internal TeX.ParsingContext settings;
        /// <summary>
        /// Inequality when the input type allows inequalities, otherwise Interval; addRow uses it
        /// to choose picker items and layout, and GetAns puts it into both the answer and the
        /// overlap error.
        /// </summary>
        internal RangeDisplayType displayType;
        internal ManagedFormulaInputKeypad Keypad;
        internal StackLayout rowsS = new StackLayout();
        /// <summary>
        /// Each row as (start picker, start input, end input, end picker); GetAns reads these tuple
        /// slots, whatever order addRow places the views on screen.
        /// </summary>
        internal List<Tuple<Picker, FormulaInputV, FormulaInputV, Picker>> rows = new List<Tuple<Picker, FormulaInputV, FormulaInputV, Picker>>();

        internal EditableIneqIntervalView(RangeInputType rangeInputType, bool revealNumber, int nIntervals, FSharpOption<QPAns> prevAns, TeX.ParsingContext settings)
        {
            this.settings = settings;
            // Both Inequality and IntervalOrInequality are shown as inequalities in their
            // variable; any other input type falls back to interval notation.
            this.displayType = rangeInputType is RangeInputType.Inequality ineq ? RangeDisplayType.NewInequality(ineq.var)
                : rangeInputType is RangeInputType.IntervalOrInequality either ? RangeDisplayType.NewInequality(either.var)
                : RangeDisplayType.Interval;
            this.Keypad = ManagedFormulaInputKeypad.Create(settings);
            this.Disposables.Add(this.Keypad);
            // A previous answer of another kind is ignored. With revealNumber, intervals past
            // nIntervals are dropped: three previous intervals and nIntervals 2 give two prefilled
            // rows.
            if (prevAns != null && prevAns.Value is QPAns.Intervals prev)
                foreach (var i in prev.Item1) if (!revealNumber || rows.Count < nIntervals) addRow(i.StartBound, i.EndBound);
            while (rows.Count < (revealNumber ? nIntervals : 1)) addRow(IntervalBound.Infinite, IntervalBound.Infinite);
            this.Children.Add(rowsS);
            // Rows can be added only when the count is not revealed; no path here removes a row.
            if (!revealNumber)
            {
                var addL = new AddRemoveLabel { HorizontalOptions = LayoutOptions.Start };
                XamarinHelpers.AddTapGesture(addL, FuncConvert.FromAction(() => addRow(IntervalBound.Infinite, IntervalBound.Infinite)));
                this.Children.Add(addL);
            }
            // The shared keypad sits below the rows and the add label, so one keypad serves every
            // row's inputs.
            this.Children.Add(this.Keypad.contentHost);
        }

        internal void addRow(IntervalBound start, IntervalBound end)
        {
            bool inequality = displayType is RangeDisplayType.Inequality;
            Picker picker(bool isStart, IntervalBound b)
            {
                var p = new Pickers.Standard { WidthRequest = 70.0 * DevicePlatform.scaleFactor };
                p.ItemsSource = inequality ? IntervalsAndInequalitiesVM.inequalityItems : IntervalsAndInequalitiesVM.intervalItems(isStart);
                // The picker index is the bound kind's position in allIntervalBoundEnums, the same
                // table GetAns indexes back into, so the picker items are taken to follow that
                // table's order.
                p.SelectedIndex = Array.IndexOf(IntervalsAndInequalitiesVM.allIntervalBoundEnums, b.ToEnum);
                return p;
            }
            FormulaInputV input(IntervalBound b)
            {
                // An unbounded end has no formula and starts empty.
                string tex = b.Formula != null ? TeX.Display.formulaDefault.Invoke(b.Formula.Value) : "";
                var fiv = FormulaInputV.CreateDisallowingEquals(60.0 * DevicePlatform.scaleFactor, tex, Keypad, FSharpOption<double>.Some(90.0 * DevicePlatform.scaleFactor), null);
                Disposables.Add(fiv);
                return fiv;
            }
            // The tuple order is fixed here as start picker, start input, end input, end picker;
            // isStart lets intervalItems give the start and end pickers their own item sets.
            var row = Tuple.Create(picker(true, start), input(start), input(end), picker(false, end));
            rows.Add(row);
            var layout = new StackLayout { Orientation = StackOrientation.Horizontal };
            if (inequality)
            {
                var v = new Labels.MediumLarge { Text = ((RangeDisplayType.Inequality)displayType).var.ToString(), FontAttributes = FontAttributes.Italic };
                // As an inequality the row reads start input, start picker, the italic variable,
                // end picker, end input, in the form a ≤ x < b.
                XamarinHelpers.AddChildren(layout, new View[] { row.Item2, row.Item1, v, row.Item4, row.Item3 });
            }
            else
                XamarinHelpers.AddChildren(layout, new View[] { row.Item1, row.Item2, new Labels.MediumLarge { Text = "," }, row.Item3, row.Item4 });
            // Each row scrolls sideways on its own, so a wide formula does not widen the whole
            // view.
            rowsS.Children.Add(new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = layout });
        }

        /// <summary>
        /// The intervals typed, in row order. A bounded end that is empty or does not parse makes the
        /// answer unparseable; intervals that overlap are reported as such.
        /// </summary>
        internal FSharpResult<QPAns, QPAnsError> GetAns()
        {
            var intervals = new List<Interval>();
            foreach (var row in rows)
            {
                FSharpResult<IntervalBound, string> bound(Picker p, FormulaInputV fiv)
                {
                    // Math.Max maps a SelectedIndex of -1 (nothing chosen) to the first table
                    // entry.
                    var kind = IntervalsAndInequalitiesVM.allIntervalBoundEnums[Math.Max(0, p.SelectedIndex)];
                    string tex = fiv.GetLaTeX();
                    // An empty input is passed as no formula; getIntervalBound then decides, from
                    // the chosen kind, whether that is acceptable.
                    return IntervalsAndInequalitiesVM.getIntervalBound(kind, string.IsNullOrEmpty(tex) ? null : FSharpOption<string>.Some(tex), settings);
                }
                var s = bound(row.Item1, row.Item2);
                // The end bound comes from the last picker and the third input, following the
                // tuple order rather than the on-screen order.
                var e = bound(row.Item4, row.Item3);
                // The first row that fails to parse ends reading, and no partial list is returned.
                if (s.IsError || e.IsError) return FSharpResult<QPAns, QPAnsError>.NewError(QPAnsError.CouldNotParse);
                intervals.Add(new Interval(s.ResultValue, e.ResultValue));
            }
            // Every pair is compared once, n(n−1)/2 checks for n rows; the first overlapping pair
            // ends the search, and the error carries the display type.
            for (int i = 0; i < intervals.Count; i++)
                for (int j = i + 1; j < intervals.Count; j++)
                    if (Interval.IntervalsOverlap(intervals[i], intervals[j]))
                        return FSharpResult<QPAns, QPAnsError>.NewError(QPAnsError.NewIntervalsOverlap(displayType));
            // Intervals keep row order; nothing here sorts or merges them.
            return FSharpResult<QPAns, QPAnsError>.NewOk(QPAns.NewIntervals(ListModule.OfSeq(intervals), displayType));
        }

        void IDisposable.Dispose() => Disposables.Dispose();
    }
}
